/*
 * On state entry, resets an integer Animator parameter to 0. If the "Random Idle" bool is set, it
 * then picks a random value for that parameter, either at once or through the helper's coroutine.
 */
using System;
using UnityEngine;

public class AnimRandomizer : StateMachineBehaviour
{
	public int Minimum;

	public int Maximum;

	public string AnimParam;

	public AnimRandomizerMonoBehavior animMonoBehavior;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetInteger(this.AnimParam, 0);
		if (animator.GetBool("Random Idle"))
		{
			if (!this.animMonoBehavior)
			{
				this.UpdateAnim(animator);
				return;
			}
			this.animMonoBehavior.StartCoroutine(this.animMonoBehavior.WaitToAnimate(animator));
		}
	}

	public void UpdateAnim(Animator animator)
	{
		// The int overload of Random.Range excludes its upper bound, so adding 1 makes Maximum
		// reachable. For example, Minimum 1 and Maximum 3 give 1, 2 or 3.
		int integer = UnityEngine.Random.Range(this.Minimum, this.Maximum + 1);
		animator.SetInteger(this.AnimParam, integer);
	}
}
