/*
 * Flux counterpart of SequencePlayer. It activates the listed objects and, when an AreaController
 * exists, the current player and background. It then instantiates the Sequencer prefab and plays
 * its FSequence after delay seconds. A FluxResume on the same GameObject is pointed at the spawned
 * sequence so that cutscene events can resume it.
 */
using System.Collections;
using Flux;
using UnityEngine;

public class SequencePlayerFlux : MonoBehaviour
{
    public GameObject Sequencer;

    public float delay = 0;
    public string CutsceneID;
    /// <summary>
    /// When set, OnDestroy also destroys the spawned sequence instance; otherwise the instance
    /// outlives this player.
    /// </summary>
    public bool DestroySequenceOnDestroy = false;
    public bool ActivatePartyLeader = false;
    public bool ActivateCurrentBG = false;

    public string[] ActivateObjectPathsAtStart;

    FSequence SequencerScript;

    float _StartTime;
    GameObject _SequencerGameObject;

    void Start()
    {
        foreach (string path in ActivateObjectPathsAtStart)
        {
            GameObject Activator = SequencePlayer.FindIncludingInactive(path);

            Activator.SetActive(true);
        }


        if (ActivatePartyLeader && AreaController.Instance != null)
        {
            AreaController.Instance.CurrPlayer.SetActive(true);
        }

        if (ActivateCurrentBG && AreaController.Instance != null)
        {
            AreaController.Instance.CurrPrefab.SetActive(true);
        }

        FluxResume resumeScript = GetComponent<FluxResume>();

        _SequencerGameObject = Instantiate(Sequencer);
        SequencerScript = _SequencerGameObject.GetComponent<FSequence>();

        // Unity's bool conversion skips this wiring when either component is missing.
        if (resumeScript && SequencerScript)
        {
            resumeScript.CurrentSequence = SequencerScript;
        }
        
        StartCoroutine(PlayScene(SequencerScript));
    }

    private void OnDestroy()
    {
        if (DestroySequenceOnDestroy && _SequencerGameObject)
        {
            Destroy(_SequencerGameObject);
        }
    }

    IEnumerator PlayScene(FSequence SequenceToPlay)
    {
        yield return new WaitForSeconds(delay);

        _StartTime = Time.unscaledTime;

        SequenceToPlay.Play();
    }
}
