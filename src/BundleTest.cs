using UnityEngine;
 
public class BundleTest : MonoBehaviour
{
    public string BundleName;
    public string InstantiatedObject;
    // Use this for initialization
    public void Start()
    {
        // Reads StreamingAssets/AssetBundles/BundleName; a missing file gives null and the next
        // line throws.
        var myLoadedAssetBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/AssetBundles/" + BundleName);
 
        GameObject gameobject = (GameObject)Instantiate(myLoadedAssetBundle.LoadAsset<GameObject>(InstantiatedObject));
        myLoadedAssetBundle.Unload(false); // So we don't keep a double on our game object;
 
    }
}
