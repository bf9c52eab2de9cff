/*
 * Shows one illusion area chosen by the world fact "ResetGwenelleLostPlace" and the current puzzle
 * number, and creates the fact with value 1 if it is missing. When the fact is 1, a positive
 * puzzle number N shows only IllusionAreas[N-1] and hides the wrong-path trigger. Zero or below
 * hides every area and sets the fact to 0. Any other fact value only turns the wrong-path trigger
 * on. Triggers and statues change the puzzle number through CheckArea.
 */
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;

public class IllusionAreaController : MonoBehaviour {
    /// <summary>
    /// Set in Start, so it stays null until this object's Start has run.
    /// </summary>
    public static IllusionAreaController Instance;

    [SerializeField]
    private List<GameObject> IllusionAreas;
    [SerializeField]
    private GameObject TriggerWrongPath;
    [SerializeField]
    private int gPuzzleNum = 1;
    // Use this for initialization
    void Start () {
        Instance = this;
	}
	
    void OnEnable()
    {
        AreaActivated(gPuzzleNum);
    }

    private void AreaActivated(int gpuzzlenum)
    {
        Fact fact = FindFact("ResetGwenelleLostPlace");

        if (fact != null)
        {
            Activate(fact, gpuzzlenum);
        }
        else
        {
            // AddPathFact always returns true, so this branch always reads the new fact back and
            // activates it.
            if(AddPathFact("ResetGwenelleLostPlace", 1))
            {
                fact = FindFact("ResetGwenelleLostPlace");
                Activate(fact, gpuzzlenum);
            }
            
        }
    }

    void Activate(Fact fact,int gpuzzlenum)
    {
        if (fact.Value == 1)
        {
            if(gpuzzlenum > 0)
            {
                for (int i = 0; i < IllusionAreas.Count; i++)
                {
                    IllusionAreas[i].SetActive(false);
                }
                // The puzzle numbers are 1-based: 1 shows IllusionAreas[0].
                IllusionAreas[gpuzzlenum-1].SetActive(true);

                AddPathFact("ResetGwenelleLostPlace", 1);
            }
            else
            {
                foreach (GameObject ia in IllusionAreas)
                {
                    ia.SetActive(false);
                }

                AddPathFact("ResetGwenelleLostPlace", 0);
            }
            
            TriggerWrongPath.SetActive(false);
        }
        else
        {
            TriggerWrongPath.SetActive(true);
        }
    }

    public void CheckArea(int puzzlenum)
    {
        // The number is kept for the next OnEnable even when it is not applied now.
        gPuzzleNum = puzzlenum;

        // Only puzzle 1 is applied at once, after which the fact is written back as 1. Other
        // positive numbers take effect on the next enable.
        if(puzzlenum == 1)
        {
            AreaActivated(gPuzzleNum);
            AddPathFact("ResetGwenelleLostPlace", 1);
           
        }


        // Zero or below only hides the wrong-path trigger here.
        if (puzzlenum <= 0)
        {
            TriggerWrongPath.SetActive(false);
        }
    }

    private Fact FindFact(string name)
    {
        Fact fact = PartyManager.Instance.WorldInfo.GetFact(name);
        return fact;
    }

    public bool AddPathFact(string name,double value)
    {
        PartyManager.Instance.WorldInfo.NewFact(name, value);
        return true;
    }

}
