/*
 * Instantiates prefabs under this object once their fact rules hold. On Start, OnEnable and each
 * RefreshRoomEvent, Check tests every RulesInstantiator whose Instantiated flag is false against
 * the world's latest facts. A rule passes when all its criteria pass. In testing mode its Prefabs
 * are instantiated directly; otherwise its PrefabNames are loaded from one asset bundle, fetched
 * at most once per call. Rules that have spawned are skipped from then on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RulesPrefabInstantiator : MonoBehaviour
{
    public string BundleVariant;
    public AssetBundleManager.AssetBundleType Bundle = AssetBundleManager.AssetBundleType.Cities;

    public RulesInstantiator[] Validators;

    void Awake()
    {
        // Without an event manager no refresh listener is added, but Start and OnEnable still run
        // Check.
        if (EventManager.Instance != null)
        {
            EventManager.Instance.AddListener<RefreshRoomEvent>(Check);
        }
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
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        var latestFacts = new List<Fact>(PartyManager.Instance.WorldInfo.LatestFacts);

        AssetBundle assetBundle = null;

        for (int i = 0; i < Validators.Length; i++)
        {
            RulesInstantiator validator = Validators[i];

            // Rules that already spawned are never checked again, even if their facts later fail,
            // and their spawned objects stay.
            if (validator.Instantiated) continue;

            bool criterionFailed = false;
            for (int j = 0; j < validator.Criterion.Length && !criterionFailed; j++)
            {
                double criterionValue = 0;
                // A missing fact is compared as value 0, and Find returns the first fact with the
                // name.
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
                if (GlobalGameStatus.Instance.IsTesting)
                {
                    foreach (GameObject go in validator.Prefabs)
                    {
                        var data = Instantiate(go);
                        // SetParent with true keeps each instance's world position, rotation and
                        // scale.
                        data.transform.SetParent(this.transform, true);
                        // The flag is set inside the loop, so a rule with an empty prefab list
                        // stays unspawned and is tested again on the next call.
                        validator.Instantiated = true;
                    }
                }
                else
                {
                    if(assetBundle == null)
                    {
                        // The bundle is fetched on the first passing rule only, so calls where no
                        // rule passes load nothing; BundleVariant selects a variant only when it
                        // is non-empty.
                        assetBundle = string.IsNullOrEmpty(BundleVariant) ?
                            AssetBundleManager.GetBundle(Bundle) :
                            AssetBundleManager.GetBundle(Bundle, BundleVariant);
                    }

                    foreach (string strPrefab in validator.PrefabNames)
                    {
                        var data = Instantiate(assetBundle.LoadAsset<GameObject>(strPrefab));
                        data.transform.SetParent(this.transform, true);
                        validator.Instantiated = true;
                    }
                }
            }
        }

        if (assetBundle != null)
        {
            // Unload(false) frees the bundle but keeps the instances and assets already loaded
            // from it.
            assetBundle.Unload(false);
        }
    }

    [System.Serializable]
    public class RulesInstantiator
    {
        public CriterionStatic[] Criterion;
        /// <summary>
        /// Set by Check after spawning; a true value from serialized data also makes Check skip the
        /// rule.
        /// </summary>
        public bool Instantiated;

        /// <summary>
        /// Prefabs is used in testing mode, and PrefabNames otherwise.
        /// </summary>
        public GameObject[] Prefabs;
        public string[] PrefabNames;
    }
}
