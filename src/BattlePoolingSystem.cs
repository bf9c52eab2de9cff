using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("AdvancedPoolingSystem/BattlePoolingSystem")]


    public sealed class BattlePoolingSystem : MonoBehaviour
    {
        /// <summary>
        /// Set PublicVariable
        /// </summary>
        public static BattlePoolingSystem Instance;
        public List<PoolingItems> poolingItems;//Pooling classes List with prefab, amount, parent.
        /// <summary>
        /// Keys are prefab names in lower case, so lookups ignore case, and prefabs whose names
        /// differ only by case share one list.
        /// </summary>
        public Dictionary<string, List<GameObject>> pooledItem; //Dictionary of pooling system with prefabname.tolower, pooledItem(List<GameObject> of object pooling)
        public List<GameObject>[] pooledItems;
        /// <summary>
        /// Used whenever an entry's amount is zero or negative.
        /// </summary>
        public int defaultPoolAmount = 10; //Default is 10
        /// <summary>
        /// When true, GetPooledItem creates one more copy instead of returning null once every copy
        /// is in use.
        /// </summary>
        public bool poolExpand = true; //Default is true
        public bool LoadBundle = true;

        //Pooling classes with prefab, amount, parent setting
        [System.Serializable]
        public class PoolingItems
        {
            public GameObject prefab; //The Prefab that Pooling system instantiate
            public GameObject parent; //The parent that Pooling System set parent of the Pooled Item
            public int amount; //The amount that Pooling system need to pool prefab
            public string prefabname; //The prefab name without the (Clone)

            /// <summary>
            /// The prefab must not be null, because its name is read here.
            /// </summary>
            public PoolingItems(GameObject prefab, int amount)
            {
                this.prefab = prefab;
                this.amount = amount;
                this.prefabname = prefab.name;
            }
        }

        // Methods

        private void Awake()
        {
            BattlePoolingSystem.Instance = this;
        }

        private void OnDestroy()
        {
            if (LoadBundle)
            {
                AssetBundle theBundle = AssetBundleManager.GetBundle(AssetBundleManager.AssetBundleType.Particle);
                // Unload(true) also unloads every asset already loaded from this bundle, not only
                // the bundle data.
                theBundle.Unload(true);
            }
        }

        //Pooling Initialization, must be called once and at top of Awake()
        public void Init()
        {
            // Replaces the dictionary, so a second call leaves earlier copies in the scene but no
            // longer reachable through the pool.
            pooledItem = new Dictionary<string, List<GameObject>>();//Assigning pooled item dictionary

            for (int i = 0; i < poolingItems.Count; i++)//For each classes...
            {
                int amountPool;
                // Zero or negative means use the default. For example, amount 0 with the default
                // of 10 gives ten copies.
                if (poolingItems[i].amount > 0)//If amount of pooling item per classes above zero
                    amountPool = poolingItems[i].amount; //amount of pool will equals the amount from setting 
                else
                    amountPool = defaultPoolAmount; //Else Default pool amount that setting from Default Pool Amount variable will be used

                for (int j = 0; j < amountPool; j++)
                {
                    var newItem = Instantiate(poolingItems[i].prefab); //Instantiating new GameObject of pooling item
                    newItem.SetActive(false); //False it

                    if (!pooledItem.ContainsKey(poolingItems[i].prefab.name.ToLower())) //If pooledItem dictionary not contain of this new prefab name
                    {
                        pooledItem.Add(poolingItems[i].prefab.name.ToLower(), new List<GameObject>()); //Add pooledItem List with prefab name that already tolowered string
                    }
                    pooledItem[poolingItems[i].prefab.name.ToLower()].Add(newItem); //Because the pool already created on next function.. this just add to the List with same prefab name index

                    if (poolingItems[i].parent == null) //If parent setting is null
                        newItem.transform.parent = this.transform; //this pool is the parent of new item on child hierarchy
                    else //Else
                        newItem.transform.SetParent(poolingItems[i].parent.transform); //The parent of new item on child heirarchy set to the parent setting
                }
            }

            // Bundle prefabs are added after the configured ones, one copy each, once the
            // asynchronous loads finish.
            if (LoadBundle)
                StartCoroutine(LoadBundleCoroutine());
        }

        //Add pooled item to pool system with spesiffic prefab
        /// <summary>
        /// NOTE: THIS DOES NOT WORK AS A DESTROY FUNCTION (SEE: Remove);
        /// </summary>
        /// <param name="newPool"></param>
        public void Add(PoolingItems newPool)
        {
            //the "default" prefab name simple, if it not exist, it will directly create a prefab name with gameobject name.
            if (string.IsNullOrEmpty(newPool.prefabname))
                newPool.prefabname = newPool.prefab.name;

            //comparing the current instance of spesific prefab with the database.
            PoolingItems poolCheck = poolingItems.Find(x => x.prefab.name.ToLower() == newPool.prefab.name.ToLower()); 
            
            //if the prefab not exist on database, the current instance of spesiffic prefab will be added on the new database.
            if (poolCheck == null)
            {
                // A prefab already registered is not listed twice, but the copies below still go
                // into its existing list, so Add also grows an existing pool.
                poolingItems.Add(newPool);
            }
            int amountPool;

            //comparing the amount of prefab need to pooled with the amount of prefab that exist on the scene.
            if (newPool.amount > 0) //if the new amount of prefab need to pooled is above 0
                amountPool = newPool.amount; //the amount of used pool will set to the desired prefab, which is its newpool.
            else //but, if the amount of prefab that exist on the scene is still 0
                amountPool = defaultPoolAmount; //the amount of used pool will set to the standart database.

            // at this moment, we will populated the spesiffic prefab to new database with a spesiffic amount.
            for (int i = 0; i < amountPool; i++)
            {
                var newItem = Instantiate(newPool.prefab);
                newItem.SetActive(false);
                if (!pooledItem.ContainsKey(newPool.prefab.name.ToLower()))
                {
                    pooledItem.Add(newPool.prefab.name.ToLower(), new List<GameObject>());
                }
                pooledItem[newPool.prefab.name.ToLower()].Add(newItem);

                if (newPool.parent == null)
                    newItem.transform.parent = this.transform;
                else
                    newItem.transform.SetParent(newPool.parent.transform);
            }
        }

        //Da Removing of pooled item to pool system with spesiffic name
        public void Remove(string gameobjectName)
        {
            // Matched ignoring case, the same way as the dictionary keys.
            PoolingItems poolCheck = poolingItems.Find(x => x.prefab.name.ToLower() == gameobjectName.ToLower());

            if (poolCheck == null)
                return;

            else
            {
                poolingItems.Remove(poolCheck);

                // Destroys every copy, including ones currently shown in the scene.
                foreach (var item in pooledItem[gameobjectName.ToLower()])
                {
                    Destroy(item);
                }
                pooledItem.Remove(gameobjectName.ToLower());
            }
        }

        //Add pooled item to pool system with spesiffic prefab
        public IEnumerator AddAsync(PoolingItems newPool)
        {
            PoolingItems poolCheck = poolingItems.Find(x => x.prefab.name.ToLower() == newPool.prefab.name.ToLower());
            int poolingAmount;
            if (poolCheck == null)
            {
                poolingItems.Add(newPool);
            }
            if (newPool.amount > 0)
                poolingAmount = newPool.amount;
            else
                poolingAmount = defaultPoolAmount;

            for (int i = 0; i < poolingAmount; i++)
            {

                // StartCoroutine runs each instantiator up to its first yield right away, so all
                // copies exist before this method yields.
                StartCoroutine(AddAsyncInstantiator(newPool));

            }

            yield return null;
        }

        public IEnumerator AddAsyncInstantiator(PoolingItems newPool)
        {
            var newItem = Instantiate(newPool.prefab);
            newItem.SetActive(false);
            if (!pooledItem.ContainsKey(newPool.prefab.name.ToLower()))
            {
                pooledItem.Add(newPool.prefab.name.ToLower(), new List<GameObject>());
            }
            pooledItem[newPool.prefab.name.ToLower()].Add(newItem);

            if (newPool.parent == null)
                newItem.transform.SetParent(this.transform);
            else
                newItem.transform.SetParent(newPool.parent.transform);

            yield return null;
        }

        //Method to check whether the particle exist on the list
        public bool IsExist(string name)
        {
            // Checks registered prefabs only, not whether a free copy is available.
            return poolingItems.Exists(x => x.prefab.name.ToLower() == name.ToLower());
        }

        //Destroying Method to disable gameobject
        public static void DestroyAPS(GameObject myObject)
        {
            myObject.SetActive(false);
        }

        //Destroying Method to disable gameobject and move back transform parent to
        //this gameobject
        public static void DestroyAPS(GameObject myObject, bool backToTransform)
        {
            myObject.SetActive(false);
            // Moves the object back under the pool object, so Instance must already be set by
            // Awake.
            myObject.transform.parent = Instance.transform;
        }

        //Instantiate Method to enable gameobject
        public GameObject InstantiateAPS(string itemType)
        {
            GameObject myObject = GetPooledItem(itemType);

            if (myObject == null)
            {
                Debug.LogError(itemType + " Not Found in Pool");
                return null;
            }
            myObject.SetActive(true);
                
            return myObject;
        }

        //Instantiate Method to enable gameobject at a spesific position, keeping its rotation
        public GameObject InstantiateAPS(string itemType, Vector3 itemPosition)
        {
            GameObject myObject = GetPooledItem(itemType);
            if (myObject == null)
            {
                Debug.LogError(itemType + " Not Found in Pool");
                return null;
            }
            myObject.transform.position = itemPosition;
            myObject.SetActive(true);

            return myObject;
        }

        //Instantiate Method to enable gameobject with spesific position and rotation
        public GameObject InstantiateAPS(string itemType, Vector3 itemPosition, Quaternion itemRotation)
        {
            GameObject myObject = GetPooledItem(itemType);
            if (myObject == null)
            {
                Debug.LogError(itemType + " Not Found in Pool");
                return null;
            }
            // Position and rotation are set while still inactive, so the object is already in
            // place when it becomes active and its enable callbacks run.
            myObject.transform.position = itemPosition;
            myObject.transform.rotation = itemRotation;
            myObject.SetActive(true);

            return myObject;
        }

        //Instantiate Method that just like parenting with spesific parent
        public GameObject InstantiateAPS(string itemType, Vector3 itemPosition, Quaternion itemRotation, GameObject myParent)
        {

            if (GetPooledItem(itemType) != null)
            {
                GameObject myObject = GetPooledItem(itemType);
                if (myObject == null) Debug.LogError(itemType + " Not Found in Pool");
                myObject.transform.position = itemPosition;
                myObject.transform.rotation = itemRotation;
                myObject.transform.parent = myParent.transform;
                myObject.SetActive(true);

                return myObject;
            }

            return null;
        }

        //Play method for Particle System
        public static void PlayEffect(GameObject particleEffect, int particlesAmount)
        {
            if (particleEffect.GetComponent<ParticleSystem>())
                particleEffect.GetComponent<ParticleSystem>().Emit(particlesAmount);
        }

        //Play method for sound
        public static void PlaySound(GameObject soundSource)
        {
            if (soundSource.GetComponent<AudioSource>())
                soundSource.GetComponent<AudioSource>().PlayOneShot(soundSource.GetComponent<AudioSource>().GetComponent<AudioSource>().clip);
        }

        //Method for Getting pooled item spesific name
        public GameObject GetPooledItem(string itemType)
        {
            // Lower case is needed to match the dictionary keys.
            itemType = itemType.ToLower(); //the gameobject name must be lower. If the gameobject name is in upper case, it can not be found.

            List<GameObject> tempPoolItem = null;
            pooledItem.TryGetValue(itemType, out tempPoolItem); //By this method, the temporary of pooled item will get a value and transported it to the main pooled item database.

            if (tempPoolItem == null) //if the temporary of pooled item is still null,
                return null;      //this will be returned null.

            for (int i = 0; i < tempPoolItem.Count; i++) // this will count the number of the existing pooled item...
            {
                // The first inactive copy counts as free; active copies are in use.
                if (!tempPoolItem[i].activeInHierarchy)//if it not in active and currently empty in hierarchy, 
                    return tempPoolItem[i]; // this temporary pooled item would returned true that the item can be instantiated to the scene.
            }

            //if the number of pooled item still not equals with the amount of pooled item?
            if (poolExpand)
            {
                PoolingItems poolChecking = poolingItems.Find(x => CalberixUtility.CompareString(x.prefab.name.ToLower(), itemType)); // this will re-placed the "prefab" gameobject to "copy/temp" gameobject
                if (poolChecking != null) //but if the "copy" gameobject is exist
                {
                    GameObject poolingObjects = Instantiate(poolChecking.prefab); //this will instantiate re-placement of "prefab" gameobject to the scene again
                    poolingObjects.SetActive(false); //but it will remain as unactive in the end of the day (unless the time called!)
                    // Extra copies are parented to the pool object even when the entry names
                    // another parent.
                    pooledItem[poolChecking.prefab.name.ToLower()].Add(poolingObjects); //this "copy" gameobject will be pasted to a new pooled item with same name but the index will be changed according to their numbers
                    poolingObjects.transform.parent = this.transform; //the parent of the pool will be repositioned and returned to its parent "Pooling Object"
                    return poolingObjects; //and the main question would return true, with every code stuff.
                }
            }

            return null;
        }

        //Method to expand the pool of a spesific name by one item
        public void Expand(string name)
        {
            PoolingItems poolingObject = poolingItems.Find(x => CalberixUtility.CompareString(x.prefab.name.ToLower(), name.ToLower()));
            if (poolingObject != null)
            {
                GameObject poolingObjects = Instantiate(poolingObject.prefab);
                poolingObjects.SetActive(false);
                // The prefab must already have a list here, or the dictionary indexer throws.
                pooledItem[poolingObject.prefab.name.ToLower()].Add(poolingObjects);
                poolingObjects.transform.parent = this.transform;
            }
        }

        private IEnumerator LoadBundleCoroutine()
        {
            var bundleRequest = AssetBundleManager.GetBundleAsync(AssetBundleManager.AssetBundleType.Particle);
            yield return bundleRequest;

            var particleBundle = bundleRequest.assetBundle;

            AssetBundleRequest assetsRequest = particleBundle.LoadAllAssetsAsync<GameObject>();
            yield return assetsRequest;

            Object[] pooledObjects = assetsRequest.allAssets;

            foreach (GameObject o in pooledObjects)
            {
                // Each bundle prefab starts with a pool of one, and poolExpand lets it grow on
                // demand.
                StartCoroutine(AddAsync(new PoolingItems(o, 1)));
            }

            // Unload(false) drops the bundle data but keeps the loaded prefabs usable for later
            // copies.
            particleBundle.Unload(false);
        }
    }
