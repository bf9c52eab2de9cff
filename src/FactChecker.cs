/*
 * Shows or hides all direct children of this object based on world facts. On Start, OnEnable and
 * each RefreshRoomEvent, Check gathers the world's latest facts and, when the flags are set,
 * inventory facts for consumables, materials and keys. The first validator whose criteria all pass
 * sets the children to its SetActiveIfSuccess; if none pass, the children get DefaultActive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FactChecker : MonoBehaviour
{
    public FactCheckerValidator[] Validators;
    public bool CheckConsumable;
    public bool CheckMaterial;
    public bool CheckKey;
    public bool DefaultActive;

    private List<GameObject> _Childs;

    void Awake()
    {
        EventManager.Instance.AddListener<RefreshRoomEvent>(Check);
        RefreshChild();
    }

    void Start()
    {
        Check(null);
    }

    void OnEnable()
    {
        Check(null);
    }

    void OnDestroy()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<RefreshRoomEvent>(Check);
        }
    }

    public void Check(RefreshRoomEvent e)
    {
        // Inactive objects skip the check, and OnEnable runs it again when they become active.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Children added since the last scan are picked up, but removals are not, since only a
        // larger count triggers a rescan.
        if (transform.childCount > _Childs.Count)
        {
            RefreshChild();
        }
        bool isSuccess = false;
        var latestFacts = new List<Fact>(PartyManager.Instance.WorldInfo.LatestFacts);
        if (CheckConsumable)
            latestFacts.AddRange(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Consumable));
        if (CheckMaterial)
            latestFacts.AddRange(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.CraftingMaterial));
        if (CheckKey)
            latestFacts.AddRange(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Key));

        PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Key);
        // Validators are tried in array order, and the loop stops at the first one that succeeds.
        for (int i = 0; i < Validators.Length && !isSuccess; i++)
        {
            FactCheckerValidator validator = Validators[i];
            bool criterionFailed = false;
            // A validator with no criteria passes at once.
            for (int j = 0; j < validator.Criterion.Length && !criterionFailed; j++)
            {
                double criterionValue = 0;
                // A missing fact is compared as value 0. Find returns the first match, so a world
                // fact wins over an inventory fact with the same name.
                Fact Criterion = latestFacts.Find(x => x.Name == validator.Criterion[j].Criterion);
                if (Criterion != null)
                {
                    criterionValue = Criterion.Value;
                }
                if (!validator.Criterion[j].Compare(criterionValue))
                {
                    criterionFailed = true;
                }
            }

            if (!criterionFailed)
            {
                SetActiveChild(validator.SetActiveIfSuccess);
                isSuccess = true;
            }
        }
        if (!isSuccess)
        {
            // With no validators, or none passing, DefaultActive applies.
            SetActiveChild(DefaultActive);
        }
    }

    public void SetActiveChild(bool active)
    {
        foreach (GameObject child in _Childs)
        {
            child.SetActive(active);
        }
    }

    private void RefreshChild()
    {
        _Childs = new List<GameObject>();
        foreach (Transform child in transform)
        {
            // Only direct children are collected; deeper descendants follow their parent's active
            // state.
            if (child.parent == transform)
                _Childs.Add(child.gameObject);
        }
    }

}
