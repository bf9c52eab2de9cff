/*
 * Starts a WellFired uSequencer cutscene. On Start it activates the objects listed in
 * ActivateObjectPathsAtStart and, if the flags are set, the area's current player and background.
 * It then instantiates the Sequencer prefab and plays its USSequencer after delay seconds.
 * SequencePlayerFlux also uses FindIncludingInactive.
 */
using UnityEngine;
using System.Collections;
using WellFired;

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
            // GameObject.Find only finds active objects, so inactive ones are looked up from the
            // loaded scenes' root objects.
            GameObject Activator = FindIncludingInactive(path);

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

        GameObject tempObj = Instantiate(Sequencer);
        SequencerScript = tempObj.GetComponent<USSequencer>();

        StartCoroutine(PlayScene(SequencerScript));
    }

    IEnumerator PlayScene(USSequencer SequenceToPlay)
    {
        // WaitForSeconds counts scaled time, so a zero timeScale holds back the start.
        yield return new WaitForSeconds(delay);

        SequenceToPlay.Play();
    }

    /// <summary>
    /// Resolves a hierarchy path even when the object or its parents are inactive, and returns null
    /// when nothing matches.
    /// </summary>
    internal static GameObject FindIncludingInactive(string path)
    {
        GameObject found = GameObject.Find(path);
        if (found != null)
            return found;

        // The first segment names a scene root and the rest is a child path. For example,
        // "/Env/Props/Door" becomes root "Env" and child path "Props/Door".
        string trimmed = path.TrimStart('/');
        int slash = trimmed.IndexOf('/');
        string rootName = slash < 0 ? trimmed : trimmed.Substring(0, slash);
        string rest = slash < 0 ? null : trimmed.Substring(slash + 1);

        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
        {
            UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
            if (!scene.isLoaded)
                continue;
            // Several roots in the loaded scenes may share the name; each is tried in turn until
            // one contains the child path.
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                if (root.name != rootName)
                    continue;
                if (rest == null)
                    return root;
                // Transform.Find also searches inactive children.
                Transform child = root.transform.Find(rest);
                if (child != null)
                    return child.gameObject;
            }
        }
        return null;
    }

}
