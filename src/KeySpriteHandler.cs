/*
 * Fills a child Text with the name of the key bound to an input axis for player one, in one of
 * three display modes. Keyboard mode prints the KeyCode name directly. The two controller modes
 * translate the key through the backend's key table or its name lookup, and the PS4 mode asks for
 * the secondary name. Subclasses override the three methods to show other text.
 */
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.UI;

public class KeySpriteHandler : MonoBehaviour
{
    public string KeyName;
    public bool PrintKeyName = true;
    protected Text _Text;
    protected Image _Img;

    private void Awake()
    {
        _Text = GetComponentInChildren<Text>();
        _Img = GetComponentInChildren<Image>();
    }


    public virtual void ChangeToKeyBoard()
	{
        if (!_Text)
        {
            _Text = CalberixUtility.GetComponentInChildren<Text>(gameObject);
        }
        if (_Text)
        {
        	// Only the positive key of the axis is shown, for example "Space".
        	_Text.text = InputManager.GetAxisConfiguration(TeamUtility.IO.PlayerID.One , KeyName).positive.ToString();
        }
	}

	public virtual void ChangeToController()
	{
        if (!_Text)
        {
            _Text = CalberixUtility.GetComponentInChildren<Text>(gameObject);
        }
        if (_Text)
        {
        	_Text.text = (FindControllerName(InputManager.GetAxisConfiguration(TeamUtility.IO.PlayerID.One , KeyName).positive));
        }
	}

	public virtual void ChangeToPS4Controller()
	{
        if (!_Text)
        {
            _Text = CalberixUtility.GetComponentInChildren<Text>(gameObject);
        }
        if (_Text)
        {
        	_Text.text = (FindControllerName(InputManager.GetAxisConfiguration(TeamUtility.IO.PlayerID.One , KeyName).positive, true));
        }
	}

    /// <summary>
    /// Checks the backend's key pairs first and returns the second value of the first pair whose
    /// key matches. Only unmatched keys go to GetKeyName, using the key's enum name.
    /// </summary>
    protected string FindControllerName(KeyCode key, bool getSecondaryName = false)
    {
        for (int i = 0; i < CalberixBackend.Instance.Keys.Length; i++)
        {
            if (CalberixBackend.Instance.Keys[i].x == key)
            {
                return CalberixBackend.Instance.Keys[i].y;
            }
        }
        return CalberixBackend.Instance.GetKeyName(key.ToString(), getSecondaryName);
    }
}
