/*
 * Plays StartAnim from a random normalized time between 0 and 1 on Start and on every enable, so
 * instances begin at different points of the clip.
 */
using UnityEngine;

public class CreatureRandomStartIdle : MonoBehaviour 
{
	private Animator anim;

	public string StartAnim = "BATTLESTANCE";

	void Start () 
	{
		anim = GetComponent<Animator>();
		anim.Play(StartAnim, -1, CalberixUtility.Random(0.0f, 1.0f));
	}

	void OnEnable()
	{
		anim = GetComponent<Animator>();
		anim.Play(StartAnim, -1, CalberixUtility.Random(0.0f, 1.0f));
	}
}
