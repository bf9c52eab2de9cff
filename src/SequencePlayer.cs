using UnityEngine;
using System.Collections;
using WellFired;

/// <summary>
/// Activates the named scene objects, then instantiates the uSequencer prefab and plays it after a
/// delay.
/// </summary>
public class SequencePlayer : MonoBehaviour
{
    public GameObject Sequencer;

    public float delay = 1;
    public bool ActivatePartyLeader = false;
    public bool ActivateCurrentBG = false;

    public string[] ActivateObjectPathsAtStart;

    USSequencer SequencerScript;
    
    void Start()
    {
        foreach(string path in ActivateObjectPathsAtStart)
        {
            // GameObject.Find only finds active objects, so each path must be active at this
            // point.
            GameObject Activator = GameObject.Find(path);

            Activator.SetActive(true);
        }

        if (ActivatePartyLeader)
        {
            AreaController.Instance.CurrPlayer.SetActive(true);
        }

        if (ActivateCurrentBG)
        {
            AreaController.Instance.CurrPrefab.SetActive(true);
        }

        // A copy is played, so the prefab asset is not changed.
        GameObject tempObj = Instantiate(Sequencer);
        SequencerScript = tempObj.GetComponent<USSequencer>();

        StartCoroutine(PlayScene(SequencerScript));
    }

    IEnumerator PlayScene(USSequencer SequenceToPlay)
    {
        yield return new WaitForSeconds(delay);

        SequenceToPlay.Play();
    }

}
