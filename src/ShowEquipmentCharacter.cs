/*
 * Displays the selected party member's equipment picture, name and attribute bonuses. A character
 * id leads to the PartyManager character and then to its equipment, which fills the image, the
 * name and each configured attribute text. With IsHandleChangeChar set, the panel follows the
 * pause menu's selected character through ChangeUICharSelectedID events while enabled.
 */
using UnityEngine;


using UnityEngine.UI;

using System.Collections.Generic;

using Calberix.core;



public class ShowEquipmentCharacter : MonoBehaviour

{

    /// <summary>
    /// Pairs one equipment attribute with the text that shows its value.
    /// </summary>
    [System.Serializable]
    public class ObjectAttribute
    {
        public Attribute Attribute;
        public Text ValueText;
    }



    [SerializeField]
    private Image EquipmentImage;

    [SerializeField]
    private Text EquipmentName;

    [SerializeField]
    private List<ObjectAttribute> ObjectAttributes;

    [SerializeField]
    private bool IsHandleChangeChar;


    private MainCharacter _CurrChara;
    private Equipments _CurrEquip;


    private void Awake()
    {
    }

    void OnDestroy()
    {

    }

    void Start()
    {
    }

    void OnEnable()
    {
        EquipmentName.font = CalberixBackend.Instance.FindFont(EquipmentName.font);
        if (IsHandleChangeChar)
        {
            EventManager.Instance.AddListener<ChangeUICharSelectedID>(ChangeUICharEventHandler);
            // Loads the pause menu's current character right away, so the panel is filled before
            // any change event arrives.
            UpdateEquipmentData(PauseUIController.Instance.selectedCharId);
        }
    }

    void OnDisable()
    {
        if (EventManager.Instance)
        {
            // Removes the listener whether or not IsHandleChangeChar added it.
            EventManager.Instance.RemoveListener<ChangeUICharSelectedID>(ChangeUICharEventHandler);

        }
    }

    private void ChangeUICharEventHandler(ChangeUICharSelectedID e)
    {
        UpdateEquipmentData(e.Id);
    }

    public void UpdateEquipmentData(string charId)
    {
        _CurrChara = PartyManager.Instance.GetCharacter(charId);

        ShowEquipmentData();
    }

    public void UpdateEquipmentData()
    {
        _CurrChara = PartyManager.Instance.GetCharacter(PauseUIController.Instance.selectedCharId);

        ShowEquipmentData();
    }

    private void ShowEquipmentData()
    {
        // The equipment must be fetched first, because the info and attribute steps both read
        // _CurrEquip.
        _CurrEquip = _CurrChara.Equipment();

        ShowEquipmentInfo();

        ShowEquipmentAttribute();
    }

    private void ShowEquipmentInfo()
    {
        if (EquipmentImage)
        {
            EquipmentImage.sprite = _CurrEquip.Picture;
        }

        if (EquipmentName)
        {
            EquipmentName.text = _CurrEquip.GetName();
        }

    }

    private void HideEquipmentImage()
    {
    }

    private void ShowEquipmentAttribute()
    {
        float attributeValue;
        foreach (var item in ObjectAttributes)
        {
            attributeValue = _CurrEquip.GetEquipmentAttribute(item.Attribute);
            // Zero hides the text; a positive value gets a plus sign, so 5 shows +5, while a
            // negative value keeps its own minus, so -3 shows -3.
            if (attributeValue == 0)
            {
                item.ValueText.gameObject.SetActive(false);
            }
            else
            {
                item.ValueText.gameObject.SetActive(true);
                if (attributeValue > 0)
                {
                    item.ValueText.text = "+" + attributeValue;
                }
                else
                {
                    item.ValueText.text = attributeValue.ToString();

                }
            }
        }
    }

}
