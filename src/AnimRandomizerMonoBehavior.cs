using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the wait before a random idle for AnimRandomizer, which as a state behaviour cannot run coroutines: after
/// Delay seconds the randomizer picks the animation.
/// </summary>
public class AnimRandomizerMonoBehavior : MonoBehaviour
{
    public AnimRandomizer Randomizer;
    public float Delay;

    public IEnumerator WaitToAnimate(Animator animator)
    {
        yield return new WaitForSeconds(Delay);
        if (Randomizer != null)
        {
            Randomizer.UpdateAnim(animator);
        }
    }
}
