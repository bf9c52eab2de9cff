/*
 * Shows a character's level, the experience still needed for the next level, stored experience and
 * attribute points. It also toggles a marker when points are available. With HandleChangeChar set,
 * the id follows ChangeUICharSelectedID events and the pause menu's selection; otherwise it comes
 * from an assigned IdChar. The no-argument RefreshData prefers IdChar whenever one is assigned.
 */
using Calberix.core;
using UnityEngine;
using UnityEngine.UI;

public class ShowCharacterExp : MonoBehaviour
{
    private string currSelectedCharId;

    [SerializeField] Text CharLevelText;
    [SerializeField] Text CharNextlevelExpText;
    [SerializeField, Header("Is used to show Current Exp & ATP Character Have")] Text CharRemainExpText;
    [SerializeField] Text CharRemainATPText;
    [SerializeField] GameObject AvailableATPObject;
    [SerializeField, Header("Fill this if not Handle change character and manually set ID (Only Get Data at Start)")] IDChar IdChar;
    [SerializeField, Header("Determine if handle character change based on ChangeCharSelectedId Event")] bool HandleChangeChar = true;

    private void Init()
    {
        // Subscribed in Start and removed only in OnDestroy, so a disabled object still refreshes
        // on selection changes.
        EventManager.Instance.AddListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
    }

    private void OnDestroy()
    {
        if (EventManager.Instance && HandleChangeChar)
        {
            EventManager.Instance.RemoveListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
        }
    }

    private void Start()
    {
        if(HandleChangeChar)
            Init();
        else if (IdChar)
            currSelectedCharId = IdChar._ID;

        RefreshData();
    }

    private void OnEnable()
    {
        // Both managers must exist. With HandleChangeChar set, the pause menu's current selection
        // is taken before refreshing.
        if (PauseUIController.Instance != null && PartyManager.Instance != null)
        {
            if(HandleChangeChar)
                currSelectedCharId = PauseUIController.Instance.selectedCharId;

            RefreshData();
        }
    }

    private void ChangeCharSelectedIdHandler(ChangeUICharSelectedID c)
    {
        // Events are ignored while no PauseUIController exists.
        if (PauseUIController.Instance != null)
        {
            RefreshData(c.Id);
        }
    }

    public void RefreshData(string selectedCharId)
    {
        currSelectedCharId = selectedCharId;
        ShowCharData();
    }

    public void RefreshData()
    {
        // An assigned IdChar overrides any id set earlier.
        if (IdChar)
            currSelectedCharId = IdChar._ID;

        ShowCharData();
    }

    private void ShowCharData()
    {
        if (PartyManager.Instance.CharacterParty.Count <= 0)
            return;

        MainCharacter activeChar = PartyManager.Instance.GetCharacter(currSelectedCharId);
        if (activeChar == null)
            return;

        if (CharLevelText)
        {
            CharLevelText.text = activeChar.Level.ToString();
        }

        if (CharNextlevelExpText)
        {
            // The "#,#" format adds group separators, e.g. 1234567 shows as 1,234,567. A value of
            // 0 prints as an empty string.
            CharNextlevelExpText.text = activeChar.ExpDifferences().ToString("#,#");
        }
        if (CharRemainExpText)
            CharRemainExpText.text = activeChar.StoredExperience.ToString("#,#");

        if (CharRemainATPText)
            CharRemainATPText.text = activeChar.AttributePoint.ToString();

        if (AvailableATPObject)
        {
            // The marker is shown only for a positive point count.
            if(activeChar.AttributePoint > 0)
            {
                AvailableATPObject.SetActive(true);
            }
            else
            {
                AvailableATPObject.SetActive(false);
            }
        }
    }
}
