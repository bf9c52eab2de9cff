/*
 * While enabled, scales the current player uniformly by ScaleTemp and scales walk and run speed by
 * the same factor. Disabling or destroying sets the scale back to 1 and the speeds back to the
 * values cached in Awake.
 */
using UnityEngine;

public class PartyLeaderScaler : MonoBehaviour {

	[SerializeField] float ScaleTemp;
	PlayerController controller;

	float defaultRunSpeed;
	float defaultWalkSpeed;

	void Awake()
	{
		controller = AreaController.Instance.CurrPlayer.GetComponent<PlayerController>();
		defaultRunSpeed = controller.runSpeed;
		defaultWalkSpeed = controller.walkSpeed;
	}
	void OnEnable()
	{
		ScalePlayer(ScaleTemp);
	}
	void OnDisable()
	{
		ScalePlayer(1f);
	}
	void OnDestroy()
	{
		ScalePlayer(1f);
	}
	
	void ScalePlayer(float scale)
	{
		// Skips the change when AreaController is gone, for example during teardown.
		if(AreaController.Instance != null)
		{
			AreaController.Instance.CurrPlayer.transform.localScale = new Vector3(scale,scale,scale);
			// For example, ScaleTemp 0.5 with a walk speed of 4 gives 2.
			controller.walkSpeed = defaultWalkSpeed * scale;
			controller.runSpeed = defaultRunSpeed * scale;
		}
	}
}
