/*
 * Shows experience gained outside battle. An ExpInWorldEvent sets Dialoguer global boolean 5 to
 * false, fills the text and starts ShowExpPanel. That coroutine shows the holder, starts each
 * party member's panel counting, and waits until no active panel is still counting; a Confirm
 * press or left click skips the count through ForceFinish. It then shows the arrow and waits for
 * one more press to Close, which sets the boolean back to true.
 */
using System.Collections;
using System.Collections.Generic;
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.UI;

public class ExpInWorldController : MonoBehaviour
{
	public CanvasGroup GroupCanvas;
	public GameObject Holder;
	public GameObject ExpNotif;
	public Text ExpText;
	public GameObject ExpArrow;

	public ResultBattlerExp[] CharacterExpPanels;
	private List<Calberix.core.MainCharacter> _Characters;

	void Awake()
	{
		// The listener added here is removed in OnDestroy.
		EventManager.Instance.AddListener<ExpInWorldEvent>(ExpInWorldEventHandler);
	}

	void OnDestroy()
	{
		// Removal is skipped when the manager's instance is null or already destroyed.
		if (EventManager.Instance)
		{
			EventManager.Instance.RemoveListener<ExpInWorldEvent>(ExpInWorldEventHandler);
		}
	}

	void ExpInWorldEventHandler(ExpInWorldEvent e)
	{
		Dialoguer.SetGlobalBoolean(5, false);

		ExpText.text = e.Exp + " Exp";
		// FindFont is passed the current font and its result replaces it.
		ExpText.font = CalberixBackend.Instance.FindFont(ExpText.font);

		StartCoroutine(ShowExpPanel(e.Exp));
	}

	public void ForceFinish()
	{
		if (GroupCanvas)
		{
			GroupCanvas.alpha = 1;
		}
		// Indexes panels by party size, so CharacterExpPanels needs at least as many entries as
		// the party.
		for (int i = 0; i < PartyManager.Instance.CharacterParty.Count; i++)
		{
			CharacterExpPanels[i].StopCalculate();
		}
	}

	IEnumerator ShowExpPanel(int exp)
	{
		if (Holder)
		{
			Holder.SetActive(true);
		}
		if (ExpArrow)
		{
			ExpArrow.SetActive(false);
		}
		SetCharacterExpPanels(false);
		StartDistributeEXP(exp);

		while (!IsFinishCalculate())
		{
			// Waits a frame before each input check.
			yield return null;
			bool isAnyPlayerPress = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm");
			bool isMousePress = GameSetting.MouseSupport && Input.GetMouseButtonDown(0);

			if (isAnyPlayerPress || isMousePress)
			{
				ForceFinish();
			}
		}

		if (ExpArrow)
		{
			ExpArrow.SetActive(true);
		}

		// A second, fresh press is required after counting ends before the panel closes.
		bool isFinish = false;
		while (!isFinish)
		{
			yield return null;
			bool isAnyPlayerPress = Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm");
			bool isMousePress = GameSetting.MouseSupport && Input.GetMouseButtonDown(0);

			if (isAnyPlayerPress || isMousePress)
			{
				Close();
				isFinish = true;
			}
		}
	}

	#region Calculating EXP

	public void StartDistributeEXP(int exp)
	{
		_Characters = PartyManager.Instance.CharacterParty;

		if (GroupCanvas != null)
		{
			// Fades the canvas alpha to 1 over one second with DOTween.
			DG.Tweening.DOTween.To(() => GroupCanvas.alpha, (float x) => GroupCanvas.alpha = x, 1, 1);
		}

		for (int i = 0; i < _Characters.Count; i++)
		{
			CharacterExpPanels[i].StartCalculate(_Characters[i], exp, 0, false);
		}
	}

	private void SetCharacterExpPanels(bool active)
	{
		for (int i = 0; i < CharacterExpPanels.Length; i++)
		{
			CharacterExpPanels[i].gameObject.SetActive(active);
		}
	}

	private bool IsFinishCalculate()
	{
		for (int i = 0; i < CharacterExpPanels.Length; i++)
		{
			// Only panels active in the hierarchy are counted, so an inactive panel never holds up
			// the loop.
			if (CharacterExpPanels[i].gameObject.activeInHierarchy && CharacterExpPanels[i].IsCalculate)
			{
				return false;
			}
		}
		return true;
	}
	#endregion

	public void Close()
	{
		if (Holder)
		{
			Holder.SetActive(false);
		}

		Dialoguer.SetGlobalBoolean(5, true);
	}
}
