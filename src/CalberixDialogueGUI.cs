using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Calberix.UI;
using Calberix.GameSettings;

/// <summary>
/// The dialogue window over Dialoguer. While a dialogue runs the window is shown and the game is in
/// its dialogue state; each text phase shows the speaker, the text and its portrait, and either
/// waits for Confirm or offers one DialogueChoice button per answer. A message phase runs the
/// CalberixSharedEvents method of that name with the metadata. When the dialogue ends the window
/// closes and DialogWindowClosed is raised.
/// </summary>
public class CalberixDialogueGUI : MonoBehaviour
{
	public GameObject DialogueWindow;
	public Text NameText;
	public Text DialogueText;
	public Image Portrait;
	public DialogueChoice ChoiceButtonPrefab;
	public Transform ChoiceParent;

	private List<DialogueChoice> _ChoiceButtons = new List<DialogueChoice>();
	private bool _IsWaitingContinue;
	private int _TextShownFrame;

	void OnEnable()
	{
		Dialoguer.events.onStarted += OnDialogueStarted;
		Dialoguer.events.onTextPhase += OnDialogueTextPhase;
		Dialoguer.events.onWindowClose += OnDialogueWindowClose;
		Dialoguer.events.onMessageEvent += OnDialogueMessage;
		Dialoguer.events.onEnded += OnDialogueEnded;
	}

	void OnDisable()
	{
		Dialoguer.events.onStarted -= OnDialogueStarted;
		Dialoguer.events.onTextPhase -= OnDialogueTextPhase;
		Dialoguer.events.onWindowClose -= OnDialogueWindowClose;
		Dialoguer.events.onMessageEvent -= OnDialogueMessage;
		Dialoguer.events.onEnded -= OnDialogueEnded;
	}

	void Update()
	{
		// The Confirm that showed the text (talking to someone, or the previous line) does not
		// also skip it.
		if (_IsWaitingContinue && Time.frameCount != _TextShownFrame
			&& GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
		{
			_IsWaitingContinue = false;
			Dialoguer.ContinueDialogue();
		}
	}

	void OnDialogueStarted()
	{
		if (DialogueWindow)
		{
			DialogueWindow.SetActive(true);
		}
		if (GlobalGameStatus.Instance)
		{
			GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.State.Dialogue] = true;
		}
	}

	void OnDialogueTextPhase(DialoguerTextData data)
	{
		_TextShownFrame = Time.frameCount;

		if (NameText)
		{
			NameText.gameObject.SetActive(!string.IsNullOrEmpty(data.name));
			NameText.font = CalberixBackend.Instance.FindFont(NameText.font);
			NameText.text = data.name;
		}
		if (DialogueText)
		{
			DialogueText.font = CalberixBackend.Instance.FindFont(DialogueText.font);
			DialogueText.text = CalberixSharedEvents.ParseTextData(data.text);
		}
		if (Portrait)
		{
			Sprite sprite = string.IsNullOrEmpty(data.portrait) ? null : CalberixBackend.Instance.GetSpriteData(data.portrait);
			Portrait.gameObject.SetActive(sprite != null);
			Portrait.sprite = sprite;
		}

		DestroyChoiceButtons();
		if (data.choices.Length == 0)
		{
			_IsWaitingContinue = true;
			return;
		}

		_IsWaitingContinue = false;
		for (int i = 0; i < data.choices.Length; i++)
		{
			DialogueChoice choice = Instantiate(ChoiceButtonPrefab, ChoiceParent != null ? ChoiceParent : transform, false);
			choice.gameObject.SetActive(true);
			choice.ChoiceDialogueId = i;
			choice.ControllerDialogue = this;

			Text label = choice.GetComponentInChildren<Text>();
			if (label)
			{
				label.font = CalberixBackend.Instance.FindFont(label.font);
				label.text = CalberixSharedEvents.ParseTextData(data.choices[i]);
			}

			Button button = choice.GetComponent<Button>();
			button.onClick.AddListener(choice.ContinueDialogue);
			_ChoiceButtons.Add(choice);
		}

		Button[] buttons = new Button[_ChoiceButtons.Count];
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = _ChoiceButtons[i].GetComponent<Button>();
		}
		CalberixUtility.SetButtonsNavigationVertical(buttons, false);
		buttons[0].Select();
	}

	void OnDialogueWindowClose()
	{
		_IsWaitingContinue = false;
		DestroyChoiceButtons();
	}

	/// <summary>
	/// Runs the CalberixSharedEvents method named by the message, which takes the metadata; an
	/// unknown message is reported and skipped.
	/// </summary>
	void OnDialogueMessage(string message, string metadata)
	{
		MethodInfo method = typeof(CalberixSharedEvents).GetMethod(message, BindingFlags.Public | BindingFlags.Static, null, new System.Type[] { typeof(string) }, null);
		if (method == null)
		{
			Debug.LogWarning("Dialogue message with no event: " + message);
			return;
		}
		method.Invoke(null, new object[] { metadata });
	}

	void OnDialogueEnded()
	{
		_IsWaitingContinue = false;
		DestroyChoiceButtons();
		if (DialogueWindow)
		{
			DialogueWindow.SetActive(false);
		}
		if (GlobalGameStatus.Instance)
		{
			GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.State.Dialogue] = false;
		}
		EventManager.Instance.TriggerEvent(new DialogWindowClosed());
	}

	public void DestroyChoiceButtons()
	{
		foreach (DialogueChoice choice in _ChoiceButtons)
		{
			if (choice)
			{
				Destroy(choice.gameObject);
			}
		}
		_ChoiceButtons.Clear();
	}
}
