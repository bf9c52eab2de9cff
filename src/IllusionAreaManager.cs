/*
 * On enable, reads the fact named AreaName followed by "PathTo", hides all Areas and shows the one
 * at that index. If the fact is missing, it only logs a message.
 */
using UnityEngine;
using System.Collections.Generic;

using Calberix.core;

public class IllusionAreaManager : MonoBehaviour
{
    public string AreaName;
    public List<GameObject> Areas;

    void OnEnable()
    {
        AreaActivated();
    }

    private void AreaActivated()
    {
        Fact fact = FindFact(AreaName+"PathTo");

        if(fact != null)
        {
            foreach (GameObject ia in Areas)
            {
                ia.SetActive(false);
            }
            // The value is turned into text and parsed, so 2 selects Areas[2]. A fractional value
            // such as 2.5 makes int.Parse throw a FormatException.
            Areas[int.Parse(fact.Value.ToString())].SetActive(true);
        }
        else
        {
            Debug.Log("No fact for this area");
        }
    }

    private Fact FindFact(string name)
    {
        Fact fact = PartyManager.Instance.WorldInfo.GetFact(name);
        return fact;
    }
}
