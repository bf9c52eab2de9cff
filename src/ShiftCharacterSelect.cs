/*
 * Drives the row of character tabs that switches which party member the UI shows. On enable it
 * builds the ordered id list, then creates any missing tabs from Template and highlights the
 * selected one. In the pause menu that list is active members followed by reserve members; outside
 * it, the party list. Shoulder-tab buttons or a tab click call ShiftCharacter, which wraps the
 * index and starts a coroutine. The coroutine first waits for simulated experience to be
 * committed, then publishes the new id, restyles both tabs and releases the _IsHaltedProcess lock.
 * _DictCharTabObject maps ids to tab objects and _Characters gives their order; both must agree
 * for the index-based styling calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShiftCharacterSelect : MonoBehaviour
{
    /// <summary>
    /// Index into _Characters of the highlighted tab.
    /// </summary>
    private int currCharPartyIndex;
    private bool canChangeChar;

    [SerializeField] GameObject Template;
    [SerializeField] Image[] TabCharacterImages;
    [SerializeField] float SelectedAlpha= 1f;
    [SerializeField] float SelectedScale = 1f;
    [SerializeField] float DeselectedAlpha;
    [SerializeField] float DeselectedScale = 0.8f;
    [SerializeField] Text CharNameText;
    [SerializeField] SimulateAttribUpController SimulatedController;
    [SerializeField] bool IsInMenu = true;

    /// <summary>
    /// Filled in Awake from pre-placed tabs that carry IDChar, and grown by MakeNewImageTab.
    /// Entries are never removed, only hidden.
    /// </summary>
    Dictionary<string, GameObject> _DictCharTabObject = new Dictionary<string, GameObject>();
    private bool _IsInteractable = true;
    /// <summary>
    /// True while a switch coroutine runs. Update and ChangeShiftCharacter ignore input until it
    /// clears.
    /// </summary>
    public bool _IsHaltedProcess = false;
    private List<string> _Characters = new List<string>();
    public Button OnChangeFirstSelect;

    private void Awake()
    {
        foreach (var item in TabCharacterImages)
        {
            // Tabs without an IDChar cannot be keyed, so they are hidden and skipped. A duplicate
            // id would make Add throw.
            if(item.GetComponent<IDChar>() == null)
            {
                item.gameObject.SetActive(false);
                continue;
            }

            string currchar = item.GetComponent<IDChar>()._ID;
            _DictCharTabObject.Add(currchar, item.gameObject);
        }
    }

    private void OnEnable()
    {
        // Selection restarts at index 0 and is corrected by SetImagesTab when the selected id is
        // found.
        currCharPartyIndex = 0;
        SetInteractable(true);
        // Menu tabs need both managers. If either is missing, the tabs are left as they were.
        if ((PartyManager.Instance == null || PauseUIController.Instance == null) && IsInMenu)
            return;
        SetImagesTab();
    }

    private void Update()
    {
        // No switching happens while halted or not interactable, or while the global timeline or
        // pause state is set.
        if (_IsHaltedProcess || !_IsInteractable || GlobalGameStatus.Instance.StateStatus[(int)State_Of_Game.DURING_TIMELINE] || GlobalGameStatus.Instance.StateStatus[(int)State_Of_Game.DURING_PAUSE])
            return;

        if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR"))
        {
            canChangeChar = false;
            ShiftCharacter(currCharPartyIndex + 1);
        }
        else if (Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL"))
        {
            canChangeChar = false;
            ShiftCharacter(currCharPartyIndex - 1);
        }
    }

    private void ShiftCharacter(int shiftCharId)
    {
        if (_Characters.Count == 0)
            return;

        // The index wraps around: with 3 characters, 3 becomes 0 and -1 becomes 2.
        if (shiftCharId > _Characters.Count - 1)
            shiftCharId = 0;
        else if (shiftCharId < 0)
            shiftCharId = _Characters.Count - 1;

        int prevIndex = currCharPartyIndex;

        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Scroll);
        // The switch is deferred to a coroutine so pending simulated experience can be committed
        // first.
        StartCoroutine(WaitToChangeImageTab(prevIndex, shiftCharId));
    }

    public void ChangeShiftCharacter(int newChar)
    {
        if (_IsHaltedProcess || !_IsInteractable || GlobalGameStatus.Instance.StateStatus[(int)State_Of_Game.DURING_TIMELINE] || GlobalGameStatus.Instance.StateStatus[(int)State_Of_Game.DURING_PAUSE])
            return;

        canChangeChar = false;

        ShiftCharacter(newChar);

        if(OnChangeFirstSelect)
            OnChangeFirstSelect.Select();
    }

    private IEnumerator WaitToChangeImageTab(int prevIndex, int shiftCharId)
    {
        // Set before waiting, so input arriving during the wait cannot start a second switch.
        _IsHaltedProcess = true;
        if (SimulatedController)
        {
            // Commits the previewed experience before the character changes. The loop blocks until
            // the controller reports completion.
            SimulatedController.DistributeSimulatedExp(true);
            while (!SimulatedController.ConfirmedSimulationCompleted)
                yield return null;
        }

        // In the menu, the selection is written straight to PauseUIController; elsewhere,
        // listeners learn of it through ChangeUICharSelectedID.
        if (IsInMenu)
            PauseUIController.Instance.selectedCharId = _Characters[shiftCharId];
        else
            EventManager.Instance.TriggerEvent(new ChangeUICharSelectedID(_Characters[shiftCharId]));

        currCharPartyIndex = shiftCharId;
        ChangeImagesTab(prevIndex, currCharPartyIndex);
        
        // The second scroll sound plays only when the index really changed. Picking the same tab
        // plays only the sound from ShiftCharacter.
        if (prevIndex != currCharPartyIndex)
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Scroll);
        _IsHaltedProcess = false;
    }

    private void SetImagesTab()
    {
        // The list is rebuilt on every enable, so its order follows the current members.
        _Characters.Clear();
        string selectedId;
        if (IsInMenu)
        {
            foreach (var item in PauseUIController.Instance.ActiveMembers)
            {
                _Characters.Add(item);
            }

            foreach (var item in PauseUIController.Instance.ReserveMembers)
            {
                _Characters.Add(item);
            }

            selectedId = PauseUIController.Instance.selectedCharId;
        }
        else
        {
            foreach (var item in PartyManager.Instance.CharacterParty)
            {
                _Characters.Add(item._ID);
            }

            if (_Characters.Count > 0)
                selectedId = _Characters[0];
            else
                selectedId = "0";
        }

        foreach (var item in _Characters)
        {
            if (_DictCharTabObject.ContainsKey(item))
                continue;

            MakeNewImageTab(item);
        }

        int i = 0;
        // Every known tab is shown or hidden by membership in the list. Only the tab matching
        // selectedId is highlighted and becomes the current index; the rest get deselected
        // styling.
        foreach (var item in _DictCharTabObject)
        {
            i = _Characters.IndexOf(item.Key);

            if (_Characters.Contains(item.Key))
            {
                item.Value.gameObject.SetActive(true);
                if (item.Key.Equals(selectedId))
                {
                    SelectImageTab(i);
                    currCharPartyIndex = i;
                }
                else
                {
                    DeselectImageTab(i);
                }
            }
            else
            {
                item.Value.gameObject.SetActive(false);
            }
        }
        // Sibling order is reset to match _Characters, so the visible tab order equals the index
        // order used by the styling methods.
        for (int j = 0; j < _Characters.Count; j++)
        {
            _DictCharTabObject[_Characters[j]].transform.SetSiblingIndex(j);
        }
    }

    private void MakeNewImageTab(string id)
    {
        GameObject obj = Instantiate(Template);
        obj.SetActive(true);
        // Passing false keeps the template's local layout values rather than its world position.
        obj.transform.SetParent(gameObject.transform, false);
        obj.GetComponent<IDChar>().SetID(id);
        obj.GetComponent<CharacterPreview>().RefreshData();

        var tabID = obj.GetComponent<ButtonTabID>();
        // IDNumber is the number of tabs registered before this one, counting pre-placed tabs. The
        // tab's click callback is ChangeShiftCharacter.
        if (_DictCharTabObject != null)
            tabID.IDNumber = _DictCharTabObject.Count;
        tabID.ButtonIDOnClick = ChangeShiftCharacter;

        _DictCharTabObject.Add(id, obj);
    }

    private void ChangeImagesTab(int prevIndex, int currIndex)
    {
        DeselectImageTab(prevIndex);
        SelectImageTab(currIndex);
    }

    /// <summary>
    /// The selected tab gets the selected alpha and scale, and its BlendModeEffect child (searched
    /// including inactive ones) is hidden. DeselectImageTab does the reverse.
    /// </summary>
    private void SelectImageTab(int index)
    {
        if (_DictCharTabObject[_Characters[index]].GetComponent<CanvasGroup>())
            _DictCharTabObject[_Characters[index]].GetComponent<CanvasGroup>().alpha = SelectedAlpha;

        _DictCharTabObject[_Characters[index]].transform.localScale = new Vector3(SelectedScale, SelectedScale, 1);

        BlendModes.BlendModeEffect changeBlendMode = _DictCharTabObject[_Characters[index]].GetComponentInChildren<BlendModes.BlendModeEffect>(true);
        if (changeBlendMode != null)
            changeBlendMode.gameObject.SetActive(false);
    }

    private void DeselectImageTab(int index)
    {
        if (_DictCharTabObject[_Characters[index]].GetComponent<CanvasGroup>())
            _DictCharTabObject[_Characters[index]].GetComponent<CanvasGroup>().alpha = DeselectedAlpha;

        _DictCharTabObject[_Characters[index]].transform.localScale = new Vector3(DeselectedScale, DeselectedScale, 1);

        BlendModes.BlendModeEffect changeBlendMode = _DictCharTabObject[_Characters[index]].GetComponentInChildren<BlendModes.BlendModeEffect>(true);
        if (changeBlendMode != null)
            changeBlendMode.gameObject.SetActive(true);
    }

    public void SetInteractable(bool isInteractable)
    {
        _IsInteractable = isInteractable;
    }
}
