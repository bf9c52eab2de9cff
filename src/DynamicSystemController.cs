using UnityEngine;

/*

DynamicSystemController berfungsi untuk menghubungkan Drama Management dengan Database Response dan Database Rules

*/

public class DynamicSystemController : MonoBehaviour
{
	public static DynamicSystemController _Instance;
	/// <summary>
	/// Set in Awake, so the three databases must sit on the same GameObject; a later instance
	/// replaces the earlier one.
	/// </summary>
	[HideInInspector] public RuleDatabase RuleDB;
	[HideInInspector] public ResponseDatabase ResponseDB;
	[HideInInspector] public StoredContent Memories;

	void Awake()
	{
		_Instance = this;
		RuleDB = GetComponent<RuleDatabase> ();
		ResponseDB = GetComponent<ResponseDatabase> ();
		Memories = GetComponent<StoredContent> ();
	}
}
