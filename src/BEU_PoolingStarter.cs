using UnityEngine;

public class BEU_PoolingStarter : MonoBehaviour
{
    void Start()
    {
        // Runs in Start, after the Awake calls of objects loaded with the scene.
        BattlePoolingSystem.Instance.Init();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
