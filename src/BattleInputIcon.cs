/*
 * Shows the icon for one battle input on whichever of an Image or SpriteRenderer the object has,
 * choosing keyboard, PS4 or Xbox artwork. The icon is set from the current input mode when the
 * object is enabled, and again whenever a ChangeController event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleInputIcon : MonoBehaviour
{
	[SerializeField]
	private int inputCode;

	private SpriteRenderer sprite;
	private Image image;

	private void Awake()
	{
		this.sprite = base.GetComponent<SpriteRenderer>();
		this.image = base.GetComponent<Image>();
		// HasListener guards the registration so the same SetIcon handler is not added twice.
		if (!EventManager.Instance.HasListener<ChangeController>(new EventManager.EventDelegate<ChangeController>(this.SetIcon)))
		{
			EventManager.Instance.AddListener<ChangeController>(new EventManager.EventDelegate<ChangeController>(this.SetIcon));
		}
	}

	private void OnEnable()
	{
		ControllerType type = ControllerType.Keyboard;
		if (Calberix.GameSettings.GameplayInputManager.Instance.activeController == Calberix.GameSettings.InputMode.Gamepad)
		{
			// Gamepad mode splits into PS4 or Xbox icons; any other input mode keeps keyboard
			// icons.
			type = (TeamUtility.IO.InputAdapter.IsPs4Controller() ? ControllerType.PS4Controller : ControllerType.XboxController);
		}
		this.SetIcon(new ChangeController(type));
	}

	private void SetIcon(ChangeController e)
	{
		bool isPS4Controller = e.CtrlType == ControllerType.PS4Controller;
		if (this.image)
		{
			// Either component may be missing, so each is set only when present, using the key
			// bound to inputCode.
			this.image.sprite = CalberixBackend.Instance.GetKeyIcon(Calberix.GameSettings.GameSettingHandler.Instance.GetbattleKeyCode(this.inputCode).ToString(), isPS4Controller);
		}
		if (this.sprite)
		{
			this.sprite.sprite = CalberixBackend.Instance.GetKeyIcon(Calberix.GameSettings.GameSettingHandler.Instance.GetbattleKeyCode(this.inputCode).ToString(), isPS4Controller);
		}
	}
}
