/*
 * Plays the MovieTexture on this object's RawImage and sends its audio clip through the object's
 * AudioSource. Both are paused and resumed on the game's pause events. Listeners are added in
 * Awake and removed in OnDestroy, which also stops the movie and the audio.
 */
using UnityEngine;
using Calberix.events;

public class PlayVideoAutomatic : MonoBehaviour
{
    MovieTexture _Movie;

	private void Awake ()
    {
        EventManager.Instance.AddListener<PauseEvent>(Pause);
        EventManager.Instance.AddListener<UnPauseEvent>(Resume);
    }

    void Start()
    {
        _Movie = (MovieTexture)GetComponent<UnityEngine.UI.RawImage>().mainTexture;
        _Movie.Play();
        AudioSource audio = GetComponent<AudioSource>();
        audio.clip = _Movie.audioClip;
        audio.Play();
    }
    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener<PauseEvent>(Pause);
        EventManager.Instance.RemoveListener<UnPauseEvent>(Resume);

        GetComponent<AudioSource>().Stop();
        _Movie.Stop();
    }
    void Pause(PauseEvent e)
    {
        GetComponent<AudioSource>().Pause();
        _Movie.Pause();
    }

    void Resume(UnPauseEvent e)
    {
        GetComponent<AudioSource>().UnPause();
        _Movie.Play();
    }
}
