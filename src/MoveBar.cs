/*
 * Slides a timing bar back and forth between the xfirst and xlast markers and grades a button
 * press by the zone the bar last entered. StartMove and BackMove each move the bar one step and
 * then start another copy of themselves, so a chain runs until StopAllCoroutines; Update swaps
 * chains at either end. A press raises OnFishHit with the matching areaResult and sends the bar
 * back to xfirst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calberix.GameSettings;

public class MoveBar : MonoBehaviour 
{
	public delegate void FishHitEvent(FishingArea e);
	public event FishHitEvent OnFishHit;
	[SerializeField] private GameObject xlast;
	[SerializeField] private GameObject xfirst;
	[SerializeField] private float xFirst;//if move with direction right or left
	[SerializeField] private float xLast;
	[SerializeField] private float speed;
	[SerializeField] public List<FishingArea> areaResult;

	private bool[] hasPressed = new bool[4];
	private bool isGoingRight;
	private bool isInputHandling;
	private bool isOnTrigger;
	private GameObject colliderObj;
	private KeyCode upButtonString;
	private KeyCode downButtonString;
	private KeyCode leftButtonString;
	private KeyCode rightButtonString;
	/// <summary>
	/// Reads the four battle key codes from the settings in the order up, down, left, right, and
	/// runs again on every ChangeController event.
	/// </summary>
	private void SetKeyCode(ChangeController e = null)
	{
		upButtonString = Calberix.GameSettings.GameSettingHandler.Instance.GetbattleKeyCode(0);
		downButtonString = Calberix.GameSettings.GameSettingHandler.Instance.GetbattleKeyCode(1);
		leftButtonString = Calberix.GameSettings.GameSettingHandler.Instance.GetbattleKeyCode(2);
		rightButtonString = Calberix.GameSettings.GameSettingHandler.Instance.GetbattleKeyCode(3);
	}
	void Start () 
	{
		SetKeyCode (new ChangeController (ControllerType.Keyboard));
		xFirst = xfirst.transform.localPosition.x;
		xLast = xFirst;
		// On the first enable OnEnable runs before Start and has already started a StartMove
		// chain. Stopping it here leaves a single chain, not two chains moving the bar at double
		// speed.
		StopAllCoroutines ();
		StartCoroutine (StartMove ());
	}
	void OnEnable()
	{
		EventManager.Instance.AddListener<ChangeController>(SetKeyCode);
		xFirst = xfirst.transform.localPosition.x;
		PosReset ();
		// Deactivating the object stops its coroutines, so each enable restarts the movement from
		// xfirst.
		StartCoroutine (StartMove ());
	}
	void OnDisable()
	{
		EventManager.Instance.RemoveListener<ChangeController>(SetKeyCode);
	}
	void OnButtonPressed(int btnId)
	{
		// Only the button FishingGame currently asks for is graded by zone. Any other button
		// counts as areaResult[0] and shakes the camera like a Poor hit.
		if (btnId == FishingGame.Instance.RandomButtonId) {
			FishingGame.Instance.Buttons [FishingGame.Instance.RandomButtonId].GetComponent<Animator> ().CrossFade ("Fishing_ButtonPressed", 0.1f);
			// colliderObj is the last zone trigger the bar entered, and its object name selects
			// the grade: Poor 0, Good 1, Great 2, Perfect 3 in areaResult.
			string HitArea = colliderObj.name;
			switch (HitArea) 
			{
			case "Poor":
				if (FishingGame.Instance.SoundOn) {
					WwiseManager.Instance.PlaySFX (WwiseManager.MinigameFX.Fishing_MissHit);
				}
				OnFishHit (areaResult [0]);
				FishingGame.Instance.MainCameraFishing.CrossFade("Pull_FishShake", 0.01f);
				break;
			case "Good":
				if (FishingGame.Instance.SoundOn) {
					WwiseManager.Instance.PlaySFX (WwiseManager.MinigameFX.Fishing_GoodHit);
				}
				OnFishHit (areaResult [1]);
				break;
			case "Great":
				if (FishingGame.Instance.SoundOn) {
					WwiseManager.Instance.PlaySFX (WwiseManager.MinigameFX.Fishing_GoodHit);
				}
				OnFishHit (areaResult [2]);
				break;
			case "Perfect":
				if (FishingGame.Instance.SoundOn) {
					WwiseManager.Instance.PlaySFX (WwiseManager.MinigameFX.Fishing_PerfectHit);
				}
				OnFishHit (areaResult [3]);
				break;
			}
		} 
		else 
		{
			OnFishHit (areaResult [0]);
			FishingGame.Instance.MainCameraFishing.CrossFade("Pull_FishShake", 0.01f);
		}
		xFirst = xfirst.transform.localPosition.x;
		PosReset ();
	}
	void Update () 
	{
		// Input and bouncing pause while status flag 2 is set, and also during the ONMASH phase.
		if (!GlobalGameStatus.Instance.StateStatus[2]) 
		{
			if (FishingGame.Instance.phase.PhasesF != PhasesFishing.ONMASH)
			{

				// Passing xlast clamps the position to it and switches to the backward chain;
				// falling below xfirst clamps and switches forward.
				if (xFirst > xlast.transform.localPosition.x) 
				{
					xFirst = xlast.transform.localPosition.x;
					StopAllCoroutines ();
					StartCoroutine (BackMove ());
				} else if (xFirst < xfirst.transform.localPosition.x) 
				{
					xFirst = xfirst.transform.localPosition.x;
					StopAllCoroutines ();
					StartCoroutine (StartMove ());
				}

				if(GameplayInputManager.Instance.GetButtonDown(ControlType.Forward, ControllerFor.Battle))
				{
					OnButtonPressed (0);
				}
				if(GameplayInputManager.Instance.GetButtonDown(ControlType.Backward, ControllerFor.Battle))
				{
					OnButtonPressed (1);
				}
				if(GameplayInputManager.Instance.GetButtonDown(ControlType.Left, ControllerFor.Battle))
				{
					OnButtonPressed (2);
				}
				if(GameplayInputManager.Instance.GetButtonDown(ControlType.Right, ControllerFor.Battle))
				{
					OnButtonPressed (3);
				}
			}
		}
	}
	IEnumerator StartMove()
	{
		yield return new WaitForSeconds (0.000001f);
		// The tiny wait resumes on a later frame, and each step moves speed times the frame time:
		// 1500 at 60 frames per second is 25 units per step.
		xFirst += speed * Time.deltaTime;
		transform.localPosition = new Vector3 (xFirst, transform.localPosition.y, transform.localPosition.z);
		StartCoroutine (StartMove());
	}
	IEnumerator BackMove()
	{
		yield return new WaitForSeconds (0.000001f);
		xFirst -= speed * Time.deltaTime;
		transform.localPosition = new Vector3 (xFirst, transform.localPosition.y, transform.localPosition.z);
		StartCoroutine (BackMove());
	}
	void PosReset()
	{
		transform.localPosition = new Vector3 (xFirst, transform.localPosition.y, transform.localPosition.z);

		// Legendary fish get the faster speed of 2000 units per second; all others get 1500.
		if (FishingGame.Instance.fish.TypeFish == FishType.Legendary) 
		{
			speed = 2000f;
		}
		else 
		{
			speed = 1500;
		}
	}
    private void OnTriggerEnter2D(Collider2D coll)
    {
        colliderObj = coll.gameObject;
    }
}
