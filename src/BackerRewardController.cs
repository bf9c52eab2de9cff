/*
 * Checks the typed username and password against the member record from the backend and unlocks a
 * reward once per device and tier. On a match it derives a value from the member's tier, the
 * device name and a constant, and compares it with the value stored in PlayerPrefs. A differing
 * value shows the unlock message with the tier name filled in and stores the new value; an equal
 * value shows the already-unlocked message. Enabling and disabling the form raise
 * DisplayPopupOnSettingEvent with true and false.
 */
using UnityEngine;
using UnityEngine.UI;
using Calberix.GameSettings;

public class BackerRewardController : MonoBehaviour
{
    public InputField UsernameInputField;
    public InputField PasswordInputField;
    public GameObject PopupPanel;
    public Text PopupMessage;
    private const string HASHKEY = "060817";
    public string Level1Password;

    void OnEnable()
    {
        EventManager.Instance.TriggerEvent(new DisplayPopupOnSettingEvent(true));
    }

    void OnDisable()
    {
        EventManager.Instance.TriggerEvent(new DisplayPopupOnSettingEvent(false));
    }

    public void Submit()
    {
        string username = UsernameInputField.text;
        string password = PasswordInputField.text;
        KickstarterMember member = CalberixBackend.Instance.GetKickstarterMember(username);
        if (member != null)
        {
            if (password.Equals(member.Password))
            {
                string deviceName = SystemInfo.deviceName;
                double unlockValue = CalberixUtility.GetUniqueSymbol(member.TierName + deviceName + HASHKEY);
                string key = PlayerPrefs.GetString("KickstarterReward");
                // A missing entry reads as an empty string and counts as 0.
                double savedValue = string.IsNullOrEmpty(key) ? 0 : double.Parse(key);

                if (unlockValue != savedValue)
                {
                    PopupPanel.gameObject.SetActive(true);
                    PopupMessage.text = CalberixBackend.Instance.GetLanguageData("L_KSRewardUnlock", true).Replace("</tiername>", member.TierName);
                    PlayerPrefs.SetString("KickstarterReward", unlockValue.ToString());
                }
                else
                {
                    PopupPanel.gameObject.SetActive(true);
                    PopupMessage.text = CalberixBackend.Instance.GetLanguageData("L_KSRewardAlreadyUnlocked", true);
                }
            }
            else
            {
                PopupPanel.gameObject.SetActive(true);
                // A wrong password gives the same invalid message as an unknown username.
                PopupMessage.text = CalberixBackend.Instance.GetLanguageData("L_KSInvalid", true);
            }
        }
        else
        {
            PopupPanel.gameObject.SetActive(true);
            PopupMessage.text = CalberixBackend.Instance.GetLanguageData("L_KSInvalid", true);
        }        
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
