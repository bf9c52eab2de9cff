/*
 * Keeps a status-effect object alive for lenght seconds, counting down each frame, then returns it
 * to the pool.
 */
using UnityEngine;

public class BEU_RemoveStatusEffect : MonoBehaviour {

    public float lenght;

    // Update is called once per frame
    void Update () {

        lenght -= Time.deltaTime;
        if (lenght <= 0)
        {
            RemoveStatus();
        }
	}

    public void RemoveStatus()
    {
        BattlePoolingSystem.DestroyAPS(gameObject, true);
    }
}
