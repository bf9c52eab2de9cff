/*
 * Shows one party member's portrait, level, name, class, element and weapon icons, attributes and
 * command buttons. With UseChangeCharEvent set, the character ID comes from the pause menu's
 * selection and later ChangeUICharSelectedID events. Otherwise it is re-read from the IDChar
 * component on every RefreshData. A second set of subscriptions, added by AddPreviewEvent and
 * removed by RemovePreviewEvent, switches between the attribute and command panels as items are
 * inspected and refreshes the command buttons when commands are reassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Calberix.core;
using UnityEngine.EventSystems;

public class CharacterPreview : MonoBehaviour, ISelectHandler {

    [SerializeField]
    private Image CharacterImage = null;

    [SerializeField]
    private Text CharLevelText = null;

    [SerializeField]
    private Text NameText = null;

    [SerializeField]
    private Text ClassText = null;

    [SerializeField]
    private Image WeaponTypeImage = null;

    [SerializeField]
    private Image ElementImage = null;

    [SerializeField]
    private GameObject PanelAttributes = null;

    public GameObject PanelCommandItem;

    [SerializeField]
    private GameObject PanelCommandMagic;

    [SerializeField]
    private ShowCharacterAttribute AttributeHandler = null;

    [SerializeField]
    private CharacterWeaponCircle CharWeaponType = null;

    [SerializeField]
    private ElementCircleImageHandler CharElementHandler = null;

    [SerializeField]
    [Header("Determine if handle character change based on ChangeCharSelectedId Event")]
    private bool UseChangeCharEvent = false;

    [SerializeField]
    [Header("Should be Filled if not handle ChangeCharEvent")]
    public IDChar IDChar = null;

    /// <summary>
    /// Collected once in Awake and only if PanelCommandItem was set then; every loop over it sits
    /// behind the same PanelCommandItem check.
    /// </summary>
    private CommandButtonSet[] _CommandButtons;
    private string _IdChar;

    void Awake()
    {
        if (!AttributeHandler)
        {
            AttributeHandler = GetComponent<ShowCharacterAttribute>();
        }

        if (PanelCommandItem)
        {
            _CommandButtons = PanelCommandItem.GetComponentsInChildren<CommandButtonSet>();
        }
    }

    void OnEnable()
    {
        if (NameText)
        {
            NameText.font = CalberixBackend.Instance.FindFont(NameText.font);
        }
        if (ClassText)
        {
            ClassText.font = CalberixBackend.Instance.FindFont(ClassText.font);
        }

        if (UseChangeCharEvent)
        {
            // Starts from the pause menu's current selection when that controller exists and is
            // active, otherwise from an empty ID.
            _IdChar = PauseUIController.Instance && PauseUIController.Instance.isActiveAndEnabled ? PauseUIController.Instance.selectedCharId : string.Empty;
            // Added on every enable; OnDisable removes it whether or not it was added.
            EventManager.Instance.AddListener<ChangeUICharSelectedID>(ChangeUICharSelectedIDHandler);
        }

        RefreshData();
    }

    void OnDisable()
    {
        // Checked because the manager may already be destroyed when this object is disabled during
        // teardown.
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<ChangeUICharSelectedID>(ChangeUICharSelectedIDHandler);
        }
    }

    void RefreshIDChar()
    {
        if (IDChar != null)
        {
            _IdChar = IDChar._ID;
        }
    }

    public void RefreshData()
    {
        // In event mode _IdChar is left as the last event set it; otherwise it is refreshed from
        // IDChar.
        if(!UseChangeCharEvent)
        {
            RefreshIDChar();
        }

        SetCharacterBiodata();

        // Looked up again here in case Awake found no handler on this object.
        if(!AttributeHandler)
        {
            AttributeHandler = GetComponent<ShowCharacterAttribute>();
        }
        if (AttributeHandler)
            AttributeHandler.RefreshData(_IdChar);

        if (PanelCommandItem)
        {
            for (int a = 0; a < _CommandButtons.Length; a++)
            {
                _CommandButtons[a].SetCommand(_IdChar);
            }
        }
    }
    void ChangeUICharSelectedIDHandler(ChangeUICharSelectedID e)
    {
        // Only the biodata is redrawn; attributes and command buttons wait for the next
        // RefreshData.
        _IdChar = e.Id;
        SetCharacterBiodata();
    }
    void SetCharacterBiodata()
    {
        MainCharacter chara = PartyManager.Instance.GetCharacter(_IdChar);
        // An ID with no matching character leaves every field showing the previous character.
        if (chara == null) { return; }

        ShowCharacterPortrait(chara);

        if (CharLevelText)
        {
            CharLevelText.text = chara.Level.ToString();
        }
        if (NameText)
        {
            NameText.text = chara.GetName().ToUpper();
        }
        if (ClassText)
        {
            ClassText.text = chara._BattleClass.GetClassName().ToUpper();
        }

        if (ElementImage)
        {
            // Only the first entry of the character's element list picks the icon.
            ElementImage.sprite = CalberixBackend.Instance.GetSpriteData("Element" + chara.CharacterElements.Elements[0]);
        }

        if (WeaponTypeImage)
        {
            WeaponTypeImage.sprite = CalberixBackend.Instance.GetSpriteData("Weapon" + chara.BaseWeapon.Type);
        }

        if (CharWeaponType)
        {
            CharWeaponType.DefineWeaponCircle(chara.BaseWeapon);
        }

        if (CharElementHandler)
        {
            CharElementHandler.DefineElementCircle(chara.CharacterElements);
        }
    }

    void AssignNewCommandHandler(AssignNewCommandEvent e)
    {
        // Events for other characters are ignored.
        if (e.CharID.Equals(_IdChar))
        {
            for (int a = 0; a < _CommandButtons.Length; a++)
            {
                _CommandButtons[a].SetCommand(_IdChar);
            }
        }
    }
    public void AddPreviewEvent()
    {
        // Subscribes only when a command panel exists. OnDisable does not undo this, so callers
        // must pair it with RemovePreviewEvent.
        if (PanelCommandItem)
        {
            EventManager.Instance.AddListener<InspectItemEvent>(InspectItemEventHandler);
            EventManager.Instance.AddListener<AssignNewCommandEvent>(AssignNewCommandHandler);
        }
    }

    public void RemovePreviewEvent()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<InspectItemEvent>(InspectItemEventHandler);
            EventManager.Instance.RemoveListener<AssignNewCommandEvent>(AssignNewCommandHandler);
        }
    }

    void InspectItemEventHandler(InspectItemEvent e)
    {
        if(e.Item == null) {return; }
        // Attribute consumables show the attributes panel; every other item, consumable or not,
        // shows the command panel.
        if (e.Item.ItemType == Item.Type.Consumable)
        {
            if (e.Item is Consumable && ((Consumable)e.Item).ConsumableType == Consumable.ConsumeType.Attributes)
            {
                ShowPanelAttributes();
            }
            else
            {
                ShowPanelCommandItem();
            }
        }
        else
        {
            ShowPanelCommandItem();
        }
    }

    /// <summary>
    /// The two panels are kept mutually exclusive by this method and ShowPanelCommandItem.
    /// </summary>
    public void ShowPanelAttributes()
    {
        if (PanelAttributes)
        {
            PanelAttributes.SetActive(true);
        }
        if (PanelCommandItem)
        {
            PanelCommandItem.SetActive(false);
        }
    }

    public void ShowPanelCommandItem()
    {
        if (PanelAttributes)
        {
            PanelAttributes.SetActive(false);
        }
        if (PanelCommandItem)
        {
            PanelCommandItem.SetActive(true);
        }
    }

    public void HideCharacterPortrait()
    {
        if (CharacterImage)
        {
            CharacterImage.gameObject.SetActive(false);
        }
    }
    public void ShowCharacterPortrait(MainCharacter chara)
    {
        if (CharacterImage)
        {
            CharacterImage.gameObject.SetActive(true);
            CharacterImage.sprite = chara.GetAvatar();
        }
    }

    public void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
    {
        // Selecting the preview makes its character the pause menu's selected one.
        PauseUIController.Instance.selectedCharId = _IdChar;
    }
}
