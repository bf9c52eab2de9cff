/*
 * Opens and closes the pause menu from the "Pause" button. Update polls on button release and
 * pauses only when no fade is running, input is allowed, and no battle is running or the battle is
 * in its Command phase. Pausing pauses audio, holds Time.timeScale at zero, remembers the current
 * selection, shows the panel, sets the PAUSE flag and raises PauseEvent; Resume undoes each step
 * one frame end later. Sub-screens and choice pop-ups call HaltInput while open and AllowInput on
 * return, so the Pause button is ignored meanwhile.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Calberix.core;
using Calberix.GameSettings;

public class PauseMenuController : MonoBehaviour
{
	public Button ResumeButton, SaveLoadButton, SettingsButton, ExitTitleButton, ExitWindowsButton;
	/// <summary>
	/// False while a sub-screen or pop-up owns input, or after SetEnablePauseEvent disallows it.
	/// </summary>
	private bool _CanInput = true;
	private GlobalGameStatus.GameState _PreviousState;
	/// <summary>
	/// Captured by SetTimeScale and written back by RestoreTimeScale.
	/// </summary>
	private float _PreviousTimeScale;
	public GameObject Panel;
	List<GameObject> ChildButtons = new List<GameObject>();
	public GameObject FirstSelectedObject;
	/// <summary>
	/// Kept so RestoreTimeScale stops this exact zeroing coroutine.
	/// </summary>
	IEnumerator _Enumerator;

	/// <summary>
	/// Selection before pausing, reselected on resume and then cleared.
	/// </summary>
	private GameObject _LastObj = null;

	void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so permission events still arrive while
		// this object is disabled.
		EventManager.Instance.AddListener<SetEnablePauseEvent>(EnableInputHandler);
	}

	void Start()
	{
		if (ResumeButton)
		{
			ChildButtons.Add(ResumeButton.gameObject);
		}

		if (SaveLoadButton)
		{
			ChildButtons.Add(SaveLoadButton.gameObject);
		}

		if (SettingsButton)
		{
			ChildButtons.Add(SettingsButton.gameObject);
		}

		if (ExitTitleButton)
		{
			ChildButtons.Add(ExitTitleButton.gameObject);
		}

		if (ExitWindowsButton)
		{
			ChildButtons.Add(ExitWindowsButton.gameObject);
		}
	}

	void OnDestroy()
	{
		if (EventManager.Instance)
		{
			EventManager.Instance.RemoveListener<SetEnablePauseEvent>(EnableInputHandler);
		}
	}

	void Update()
	{
		// Requires the area fader to be fully clear as well as the scene fader to be out of
		// transition.
		if (GameSettingHandler.Instance.ControlPlayer.GetButtonUp("Pause")
			&& SceneManager.GetScreenFader().IsInTransition == false
			&& AreaController.Instance.ScreenFader.GetCurrentColor() == Color.clear
			&& _CanInput)
		{
			if (!GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.PAUSE]
				&& !GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.IN_GAME_MENU])
			{
				// Outside battle, or in battle only during the Command phase.
				if (Calberix.battle.Battle.Instance == null ||
					(Calberix.battle.Battle.Instance != null
					&& Calberix.battle.Battle.Instance.Controller.phase == Calberix.battle.BattlePhase.Command))
				{
					WwiseManager.Instance.Pause();
					SetTimeScale();

					if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
					{
						_LastObj = EventSystem.current.currentSelectedGameObject;
					}

					PopUpUI.HideAllPopUp(true);
					Panel.SetActive(true);

					// The panel's buttons get their vertical navigation set before focus moves to
					// FirstSelectedObject.
					CalberixUtility.SetButtonsNavigationVertical(ResumeButton.transform.parent.GetComponentsInChildren<Button>(), false);
					EventSystem.current.SetSelectedGameObject(FirstSelectedObject);

					GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.PAUSE] = true;
					EventManager.Instance.TriggerEvent(new PauseEvent());

					Cursor.visible = GameSetting.MouseSupport;
				}
			}
			else if (GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.PAUSE])
			{
				Resume();
			}
		}
	}

	public void Resume()
	{
		StartCoroutine(WaitToResume());
	}

	IEnumerator WaitToResume()
	{
		// Waiting for the frame's end lets the rest of this frame still see the PAUSE flag set.
		yield return new WaitForEndOfFrame();

		WwiseManager.Instance.Resume();
		Panel.SetActive(false);
		GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.PAUSE] = false;

		RestoreTimeScale();

		if (_LastObj != null)
		{
			Button pressedButton = _LastObj.GetComponent<Button>();
			// Select() is used for a button not already selected; anything else is set as the
			// selection directly.
			if (pressedButton && EventSystem.current.currentSelectedGameObject != _LastObj)
			{
				pressedButton.Select();
			}
			else
			{
				EventSystem.current.SetSelectedGameObject(_LastObj);
			}

			_LastObj = null;
		}

		EventManager.Instance.TriggerEvent(new UnPauseEvent());

		PopUpUI.HideAllPopUp(false);

		Cursor.visible = GameSetting.MouseCompeleteDisable && GameSetting.MouseSupport;
	}

	/// <summary>
	/// Opens the scene's save/load screen in place of the panel; once that screen closes, the panel
	/// comes back with the focus on its Save/Load button.
	/// </summary>
	public void GoToSaveLoad()
	{
		HaltInput();

		Panel.SetActive(false);
		GameObject saveLoad = SaveLoadController.instance.gameObject;
		saveLoad.SetActive(true);
		// A game loaded from there leaves the pause, as the exit to the title does.
		LoadingManager._Instance.OnStartLoading += ResumeToLoad;
		// The save/load object's active state is what signals its closing.
		StartCoroutine(WaitToExitSaveLoad(saveLoad));
	}

	IEnumerator WaitToExitSaveLoad(GameObject saveLoad)
	{
		// Polled every frame until the save/load object goes inactive; unsubscribing afterwards
		// keeps a later load from calling ResumeToLoad.
		yield return new WaitWhile(() => saveLoad.activeSelf);
		LoadingManager._Instance.OnStartLoading -= ResumeToLoad;
		Panel.SetActive(true);
		SaveLoadButton.Select();

		AllowInput();
	}

	void ResumeToLoad()
	{
		// Removes itself so it runs once; the later removal in WaitToExitSaveLoad is then a no-op,
		// as removing an absent delegate is.
		LoadingManager._Instance.OnStartLoading -= ResumeToLoad;
		AllowInput();
		Resume();
	}

	public void GoToSettings()
	{

	}

	public void ExitToTitle()
	{
		PopUpUI.CallChoicePopUp(
			CalberixBackend.Instance.GetLanguageData("L_ExitMainMenuPrompt", false)
			+ "\n(" + CalberixBackend.Instance.GetLanguageData("L_SaveLostWarning", true) + ")",
		ConfirmedExitToMainMenu, AllowInput);
		// A cancelled prompt calls AllowInput, undoing this halt.
		HaltInput();
	}

	public void ExitToWindows()
	{
		PopUpUI.CallChoicePopUp(
			CalberixBackend.Instance.GetLanguageData("L_QuitGamePrompt", false)
			+ "\n(" + CalberixBackend.Instance.GetLanguageData("L_SaveLostWarning", true) + ")",
		ConfirmedExitToWindows, AllowInput);
		HaltInput();
	}

	void ConfirmedExitToMainMenu()
	{
		AllowInput();
		// Resume starts the deferred unpause, clearing the PAUSE flag and restoring time and
		// audio, before the title scene is switched in.
		Resume();

		SceneManager.SwitchScene("TitleScene");
	}

	void ConfirmedExitToWindows()
	{
		AllowInput();
		WwiseManager.Instance.StopBG();

		if (Application.isEditor == false)
		{
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}
	}

	public void CloseInGameMenu()
	{
		EventManager.Instance.TriggerEvent(new MenuInGameEvent(false));
	}

	void SetTimeScale()
	{
		_PreviousTimeScale = Time.timeScale;
		_Enumerator = SetZeroTimeScale();
		StartCoroutine(_Enumerator);
	}

	/// <summary>
	/// Writes zero every frame, so any other change to timeScale while paused lasts at most one
	/// frame.
	/// </summary>
	IEnumerator SetZeroTimeScale()
	{
		while (true)
		{
			Time.timeScale = 0;
			yield return null;
		}
	}

	void RestoreTimeScale()
	{
		if (_Enumerator != null)
		{
			StopCoroutine(_Enumerator);
		}
		Time.timeScale = _PreviousTimeScale;

		// A safety pass: 120 frames later, if timeScale is still 0 and the game state reports
		// normal, it is forced to 1; for example, pausing while timeScale was already 0 restores 0
		// and is then corrected.
		StartCoroutine(CheckTimeScaleIsNormal());
	}

	IEnumerator CheckTimeScaleIsNormal()
	{
		for (int i = 0; i < 120; i++)
		{
			yield return null;
		}

		if (Time.timeScale == 0 && GlobalGameStatus.Instance.IsStateNormal())
		{
			Time.timeScale = 1;
		}
	}

	void HaltInput()
	{
		_CanInput = false;
	}

	void AllowInput()
	{
		_CanInput = true;
	}

	public void OpenSetting()
	{
		HaltInput();

		Panel.SetActive(false);
		// The settings screen calls OnExitSetting when it closes, which brings the panel back
		// focused on the Settings button.
		GameSettingHandler.Instance.Activate(OnExitSetting);
	}

	void OnExitSetting()
	{
		Panel.SetActive(true);
		SettingsButton.Select();

		AllowInput();
	}

	void EnableInputHandler(SetEnablePauseEvent e)
	{
		if (e.IsAllowed)
		{
			AllowInput();
		}
		else
		{
			HaltInput();
		}
	}
}
