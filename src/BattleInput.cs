/*
 * Turns controller input into integer key codes for battle menus and timed hits, raised through
 * onReqInput. Game-state change events switch listening on only when the global state is normal.
 * While listening, Update polls input each frame unless global state flag 2 is set. In timed-hit
 * mode, held directions and pressed buttons are reported directly. Otherwise the stronger of two
 * stick pairs is read, a dead zone applied, and one direction sent until the stick returns to
 * centre.
 */
using UnityEngine;
using Calberix.GameSettings;

public class BattleInput : MonoBehaviour
{
	/// <summary>
	/// Key codes: 0 forward or up, 1 right, 2 backward or down, 3 left, 4 Confirm, 5 Cancel, 6
	/// Pause, 7 ChangeTabR, 8 ChangeTabL.
	/// </summary>
	public delegate void OnRequestInput(int key);

	public event OnRequestInput onReqInput;

	public bool isTimeHit;

	private bool onListen;

	/// <summary>
	/// Set once a stick direction has been sent; it blocks further direction keys until both axes
	/// are back inside the dead zone.
	/// </summary>
	private bool onAxis;

	private BattleInputKey inputKey;

	public bool OnListen { get { return onListen; } }

    public void startListen()
    {
        onListen = true;
    }

    public void stopListen()
    {
        onListen = false;
    }

	// Use this for initialization
	private void Awake()
	{
		if (EventManager.Instance != null)
		{
			EventManager.Instance.AddListener<ChangeGameStateEvent>(ChangeGameStateHandler);
		}
	}

	private void OnDestroy()
	{
		if (EventManager.Instance != null)
		{
			EventManager.Instance.RemoveListener<ChangeGameStateEvent>(ChangeGameStateHandler);
		}
	}

	private void OnDisable()
	{
		// Clearing the event drops every subscriber, so listeners have to subscribe again after
		// the object is re-enabled.
		onReqInput = null;
		isTimeHit = false;
		onListen = false;
		onAxis = false;
	}
	
	private void ChangeGameStateHandler(ChangeGameStateEvent p)
	{
		if ( GlobalGameStatus.Instance.IsStateNormal() )
		{
			startListen ();
		}
		else
		{
			stopListen ();
		}
	}

	private void getInput ()
	{
		// Buttons use GetButtonDown but directions use GetButton, so a held direction sends its
		// key every frame, and several keys can be sent in one frame.
		if (isTimeHit)
		{
			if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Pause"))
			{
				sendKey(6);
			}

			if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
			{
				sendKey(4);
			}

			if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel"))
			{
				sendKey(5);
			}

			if (GameplayInputManager.Instance.GetButton(ControlType.Forward, ControllerFor.Battle))
			{
                sendKey(0);
			}
			if (GameplayInputManager.Instance.GetButton(ControlType.Backward, ControllerFor.Battle))
			{
				sendKey(2);
			}

			if (GameplayInputManager.Instance.GetButton(ControlType.Left, ControllerFor.Battle))
			{
				sendKey(3);
			}
			if (GameplayInputManager.Instance.GetButton(ControlType.Right, ControllerFor.Battle))
			{
				sendKey(1);
			}
		}
		else
		{
			float xAxis = GameSettingHandler.Instance.ControlPlayer.GetAxis("Horizontal");
			float yAxis = GameSettingHandler.Instance.ControlPlayer.GetAxis("Vertical");
			float xAltAxis = GameSettingHandler.Instance.ControlPlayer.GetAxis("AltHorizontal");
			float yAltAxis = GameSettingHandler.Instance.ControlPlayer.GetAxis("AltVertical");

			// The axis with the larger magnitude wins; e.g. Horizontal 0.1 and AltHorizontal -0.6
			// gives xUsed -0.6.
			float xUsed = Mathf.Abs(xAxis) > Mathf.Abs(xAltAxis) ? xAxis : xAltAxis;
			float yUsed = Mathf.Abs(yAxis) > Mathf.Abs(yAltAxis) ? yAxis : yAltAxis;
			
			// Values strictly between -0.25 and 0.25 count as centred.
			if ( yUsed < 0.25f && yUsed > -0.25f )
			{
				yUsed = 0f;
			}
			if ( xUsed < 0.25f && xUsed > -0.25f )
			{
				xUsed = 0f;
			}
			
			// Each button returns early, so at most one button key goes out per frame, and a press
			// skips both direction handling and the onAxis reset.
			if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR"))
			{
				sendKey(7);
				return;
			}

			if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Pause"))
			{
				sendKey(6);
				return;
			}

			if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
			{
				sendKey(4);
				return;
			}
				
			if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel"))
			{
				sendKey(5);
				return;
			}

			if ( GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR") )
			{
				sendKey(7);
				return;
			}
			else if ( GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL") )
			{
				sendKey(8);
				return;
			}

			// Vertical is checked first, so a diagonal such as x 0.8, y 0.5 sends only 0 and sets
			// onAxis, which skips the horizontal block.
			if (yUsed != 0 && !onAxis)
			{
				if (yUsed > 0.25f)
				{
					onAxis = true;
					sendKey(0);
				}
				else if (yUsed < -0.25f)
				{
					onAxis = true;
					sendKey(2);
				}
			}

			if (xUsed != 0 && !onAxis)
			{
				if (xUsed > 0.25f)
				{
					onAxis = true;
					sendKey(1);
				}
				else if (xUsed < -0.25f)
				{
					onAxis = true;
					sendKey(3);
				}
			}

			// The latch clears only when both axes are back within ±0.25.
			if (xUsed >= -0.25f && xUsed <= 0.25f && yUsed <= 0.25f && yUsed >= -0.25f)
			{
				onAxis = false;
			}
		}
	}

	private void sendKey(int key)
	{
		if (onReqInput != null)
		{
			onReqInput(key);
		}
	}

	private void Update()
	{
		// Input is read only while listening and while state flag 2 is false.
		if ( onListen && !GlobalGameStatus.Instance.StateStatus[ 2 ] )
		{
			getInput ();
		}
	}
}
