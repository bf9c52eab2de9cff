using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pool for the world (sub areas loaded by AreaController) and the war field (vision
/// spheres). poolingItems lists what to pool; Init makes the copies, so pooledItems[i] holds the
/// inactive copies of poolingItems[i], in the same order. InstantiateAPS hands out an inactive
/// copy by prefab name (case ignored) and DestroyAPS puts one back by deactivating it.
/// </summary>
public class PoolingSystem : MonoBehaviour
{
    public static PoolingSystem Instance;

    [System.Serializable]
    public class PoolingItems
    {
        public GameObject prefab;
        /// <summary>The copies are placed under it; under the pool when not set.</summary>
        public GameObject parent;
        /// <summary>How many copies Init makes; zero or less uses defaultPoolAmount.</summary>
        public int amount;
    }

    public PoolingItems[] poolingItems = new PoolingItems[0];
    public List<GameObject>[] pooledItems;
    public int defaultPoolAmount = 10;
    /// <summary>When every copy is in use, InstantiateAPS makes one more instead of failing.</summary>
    public bool poolExpand = true;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Makes the inactive copies for every entry of poolingItems. An empty entry gets an empty
    /// list, so the indices still match.
    /// </summary>
    public void Init()
    {
        pooledItems = new List<GameObject>[poolingItems.Length];
        for (int i = 0; i < poolingItems.Length; i++)
        {
            pooledItems[i] = new List<GameObject>();
            PoolingItems item = poolingItems[i];
            if (item == null || item.prefab == null)
            {
                continue;
            }
            int amount = item.amount > 0 ? item.amount : defaultPoolAmount;
            for (int j = 0; j < amount; j++)
            {
                pooledItems[i].Add(MakeCopy(item));
            }
        }
    }

    private GameObject MakeCopy(PoolingItems item)
    {
        GameObject copy = Instantiate(item.prefab);
        copy.name = item.prefab.name;
        copy.SetActive(false);
        copy.transform.SetParent(item.parent != null ? item.parent.transform : transform);
        return copy;
    }

    private int IndexOf(string itemType)
    {
        if (poolingItems == null || pooledItems == null)
        {
            return -1;
        }
        for (int i = 0; i < poolingItems.Length && i < pooledItems.Length; i++)
        {
            if (poolingItems[i] != null && poolingItems[i].prefab != null
                && string.Equals(poolingItems[i].prefab.name, itemType, System.StringComparison.OrdinalIgnoreCase))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// A free (inactive) copy of the named prefab, or null when the prefab is not pooled or every
    /// copy is in use and the pool may not grow.
    /// </summary>
    public GameObject GetPooledItem(string itemType)
    {
        int index = IndexOf(itemType);
        if (index < 0)
        {
            return null;
        }
        List<GameObject> copies = pooledItems[index];
        for (int i = 0; i < copies.Count; i++)
        {
            if (copies[i] != null && !copies[i].activeSelf)
            {
                return copies[i];
            }
        }
        if (poolExpand)
        {
            GameObject copy = MakeCopy(poolingItems[index]);
            copies.Add(copy);
            return copy;
        }
        return null;
    }

    public GameObject InstantiateAPS(string itemType)
    {
        GameObject item = GetPooledItem(itemType);
        if (item == null)
        {
            Debug.LogError(itemType + " Not Found in Pool");
            return null;
        }
        item.SetActive(true);
        return item;
    }

    public GameObject InstantiateAPS(string itemType, Vector3 itemPosition, Quaternion itemRotation)
    {
        GameObject item = GetPooledItem(itemType);
        if (item == null)
        {
            Debug.LogError(itemType + " Not Found in Pool");
            return null;
        }
        item.transform.position = itemPosition;
        item.transform.rotation = itemRotation;
        item.SetActive(true);
        return item;
    }

    /// <summary>
    /// Gives a copy back to the pool.
    /// </summary>
    public static void DestroyAPS(GameObject myObject)
    {
        myObject.SetActive(false);
    }
}
