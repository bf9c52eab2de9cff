/*
 * Forwards the bar-end signal to FishingGame.Instance as a missed hit.
 */
using UnityEngine;

public class FishingBarEvent : MonoBehaviour {

    public void OnBarEnd()
    {
        FishingGame.Instance.FailBarHit();
    }

}
