/*
 * Destroys its own game object, either now or after a delay, or calls DestroyBattleAPS on its
 * parent.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AnimAutoDestroy : MonoBehaviour
{
    public void DestroyAPSThis()
    {
        gameObject.transform.parent.gameObject.DestroyBattleAPS();
    }

    public void DestroyThis()
    {
        Destroy(gameObject);
    }

    public void DestroyThisTime(float t)
    {
        Destroy(gameObject, t);
    }
}
