/*
 * Shows the name of the key bound to one battle input in a Text, refreshed on enable and whenever
 * a ChangeController event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleInputText : MonoBehaviour
{
	[SerializeField]
	private int inputCode;

	private Text text;

	private void Awake()
	{
		this.text = base.GetComponent<Text>();
		if (!EventManager.Instance.HasListener<ChangeController>(new EventManager.EventDelegate<ChangeController>(this.SetText)))
		{
			EventManager.Instance.AddListener<ChangeController>(new EventManager.EventDelegate<ChangeController>(this.SetText));
		}
	}

	private void OnEnable()
	{
		this.SetText(new ChangeController(ControllerType.Keyboard));
	}

	/// <summary>
	/// The event's controller type is not used; the text always comes from the battle key binding
	/// for inputCode.
	/// </summary>
	private void SetText(ChangeController e)
	{
		if (this.text)
		{
			this.text.text = Calberix.GameSettings.GameSettingHandler.Instance.GetBattleKey(this.inputCode);
		}
	}
}
