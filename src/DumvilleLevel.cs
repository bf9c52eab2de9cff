/*
 * Records newFact in the world info. It then shows only the entry of go whose index is the value
 * of the latest fact named checkName, and hides the rest.
 */
using UnityEngine;
using Calberix.core;

public class DumvilleLevel : MonoBehaviour {
    public string checkName;
    private int level;
    public GameObject[] go;
    public Memory newFact;

    // Use this for initialization
    void Start () {
       
        PartyManager.Instance.WorldInfo.NewFact(newFact.Name, newFact.Value);
        Memory fact = PartyManager.Instance.WorldInfo.LatestFacts.Find(x => x.Name == checkName);

        // Without that fact, level stays 0 and go[0] is shown.
        if(fact != null)
        {
            // The cast truncates, so a value of 2.0 selects go[2].
            level = (int)fact.Value;
        }

        for (int i = 0; i < go.Length; i++)
        {
            go[i].SetActive(false);
        }
        go[level].SetActive(true);
    }
}
