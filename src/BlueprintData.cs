/*
 * Drives one row of a crafting list. SetData takes a blueprint, an equipment record or an
 * equipment model, works out what the blueprint produces, and fills the icon, name, price, owned
 * count, area text and current-equip marker. Selecting or hovering the row sends an inspect event
 * for that result. CreateBluePrint passes the blueprint to the blacksmith or alchemy executor.
 * SetPossibleToCraft must run after SetData has stored a blueprint, because it reads that
 * blueprint's type and materials; its flag decides whether CreateBluePrint executes or shows a
 * notice.
 */
using UnityEngine;
using UnityEngine.UI;
using Calberix.core;
using UnityEngine.EventSystems;

public class BlueprintData : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IObjectData {

    /// <summary>
    /// When ticked, SetData returns at once, so none of the row's fields or UI are touched.
    /// </summary>
    public bool SetAsNullData = false;

    [SerializeField]
    private Image IconImage = null;

    [SerializeField]
    private Text NameText = null;

    [SerializeField]
    private Text PriceText = null;

    [SerializeField]
    private Text OwnText = null;

    [SerializeField]
    private Text AOEText = null;

    /// <summary>
    /// Quantity sent with every inspect event as the amount to preview.
    /// </summary>
    [SerializeField]
    private int CreateAmountPreview = 1;

    [SerializeField]
    private GameObject CurrentEquipSymbol = null;

    [SerializeField]
    private GameObject InsuffMaterialObj = null;

    private BluePrint _BluePrint;

    /// <summary>
    /// A blueprint of Crafting type fills _Equipment and clears _ResultItem; any other blueprint
    /// type does the reverse. The display, ShowEquip, CreateBluePrint and CancelCreate all branch
    /// on whichever of the two is non-null.
    /// </summary>
    private EquipmentDataModel _Equipment;
    private Item _ResultItem;

    [SerializeField]
    private ExecuteCraftingBlueprintController ExecuteBlacksmithBlueprint = null;

    [SerializeField]
    private ExecuteAlchemistBlueprintController ExecuteAlchemyBlueprint = null;

    private NavigationButtonData _Navigation;

    /// <summary>
    /// Set only by SetPossibleToCraft; while false, CreateBluePrint shows the "unable" notice
    /// instead of executing.
    /// </summary>
    private bool _IsPossibleToCraft = false;
    /// <summary>
    /// True when the blueprint's character already wears the result. It shows "-" as the price,
    /// turns on CurrentEquipSymbol, and makes CreateBluePrint do nothing.
    /// </summary>
    private bool _IsCurrentEquip = false;

    void Awake()
    {
        // Sibling component handed to both executors on every Execute call.
        _Navigation = GetComponent<NavigationButtonData>();
    }
    void OnEnable()
    {
        if (NameText)
        {
            // Runs on every enable, letting the backend swap the label's font based on the one it
            // currently has.
            NameText.font = CalberixBackend.Instance.FindFont(NameText.font);
        }
    }
    public void SetData(object obj)
    {
        if (SetAsNullData)
        {
            return;
        }
        if (obj is BluePrint)
        {
            _BluePrint = (BluePrint)obj;
            if (_BluePrint.BluePrintType == BluePrint.Type.Crafting)
            {
                _Equipment = CalberixBackend.Instance.GetEquipment(_BluePrint.ResultItemID);
                _ResultItem = null;
                // The character is looked up in the active party first and then in the reserve. If
                // neither holds them, or their equipment ID differs from the result ID, the row is
                // not current equip.
                if (!string.IsNullOrEmpty(_BluePrint.CharacterID))
                {
                    MainCharacter chara = PartyManager.Instance.GetCharacter(_BluePrint.CharacterID);
                    if (chara == null)
                    {
                        chara = PartyManager.Instance.GetReserveCharacter(_BluePrint.CharacterID);
                    }
                    if (chara != null)
                    {
                        if (chara.Equipment().ID == _BluePrint.ResultItemID)
                        {
                            _IsCurrentEquip = true;
                        }
                        else 
                        {
                            _IsCurrentEquip = false;
                        }
                    }
                    else
                    {
                        _IsCurrentEquip = false;
                    }
                }
            }
            else
            {
                // Non-crafting results are read with the ItemData indexer, so ResultItemID must be
                // a key there.
                _ResultItem = CalberixBackend.Instance.ItemData[_BluePrint.ResultItemID];
                _Equipment = null;
                _IsCurrentEquip = false;
            }
        }
        else if (obj is Equipments)
        {
            // The equipment branches set only _Equipment; _BluePrint, _ResultItem and
            // _IsCurrentEquip keep their previous values.
            _Equipment = CalberixBackend.Instance.GetEquipment(((Equipments)obj).ID);
        }
        else if (obj is EquipmentDataModel)
        {
            _Equipment = (EquipmentDataModel)obj;
        }
        else
        {
            // Any other input, null included, returns before any UI is updated.
            return;
        }

        if (IconImage)
        {
            // Equipment takes precedence over the result item; with neither, the icon is cleared.
            IconImage.sprite = _Equipment != null ? _Equipment.Picture : _ResultItem != null ? _ResultItem.Icon : null;
        }
        if (NameText)
        {
            NameText.text = _Equipment != null ? _Equipment.GetName() : _ResultItem != null ? _ResultItem.GetName() : string.Empty;
        }
        if (PriceText)
        {
            if (!_IsCurrentEquip)
            {
                // "N0" adds group separators and no decimals, so a price of 12500 reads "12,500"
                // under en-US. Rows without a blueprint show "0".
                PriceText.text = _BluePrint != null ? _BluePrint.Price.ToString("N0") : "0";
            }
            else
            {
                PriceText.text = "-";
            }
        }
        if (OwnText && _BluePrint != null)
        {
            // Shown only for a blueprint; its result ID must be a key in ItemData.
            OwnText.text = PartyManager.Instance.Inventory.GetStackItem(CalberixBackend.Instance.ItemData[_BluePrint.ResultItemID]).ToString();
        }
        if (AOEText)
        {
            if (_ResultItem != null)
            {
                if (_ResultItem.ItemType == Item.Type.Consumable)
                {
                    if (((Consumable)_ResultItem).ConsumableType == Consumable.ConsumeType.Healing || ((Consumable)_ResultItem).ConsumableType == Consumable.ConsumeType.Magic)
                    {
                        // Only healing and magic consumables show an area, as the first character
                        // of their Target enum name. Every other result clears the text.
                        AOEText.text = ((Consumable)_ResultItem).Target.ToString().Substring(0, 1);
                    }
                    else
                    {
                        AOEText.text = string.Empty;
                    }
                }
                else
                {
                    AOEText.text = string.Empty;
                }
            }
            else
            {
                AOEText.text = string.Empty;
            }
            
        }
        if (CurrentEquipSymbol)
        {
            if (_IsCurrentEquip)
            {
                CurrentEquipSymbol.SetActive(true);
            }
            else
            {
                CurrentEquipSymbol.SetActive(false);
            }
        }
    }
    public object GetData()
    {
        // A stored blueprint is returned ahead of equipment.
        if (_BluePrint != null)
        {
            return _BluePrint;
        }
        else if (_Equipment != null)
        {
            return _Equipment;
        }
        return null;
    }

    public void RefreshData()
    {
        // Equipment is tried first, so a crafting row refreshes through the equipment branch. The
        // blueprint and the current-equip flag are not recomputed, but price and owned count still
        // read the kept _BluePrint. With neither set, SetData(null) returns and leaves the row
        // unchanged.
        if (_Equipment != null)
        {
            SetData(_Equipment);
        }
        else if (_BluePrint != null)
        {
           SetData(_BluePrint);
        }
        else
        {
            SetData(null);
        }
    }

#region Callback
    public void OnSelect(BaseEventData eventData)
    {
        ShowEquip();
    }

    void ShowEquip()
    {
        // Equipment results go to the enhance-recipe inspector and items to the alchemy inspector.
        // When neither is set, both inspectors receive an event carrying nulls.
        if (_Equipment != null)
        {
            EventManager.Instance.TriggerEvent(new InspectEnhanceRecipeEvent(_Equipment, _BluePrint, CreateAmountPreview, true));
        }
        else if (_ResultItem != null)
        {
            EventManager.Instance.TriggerEvent(new InspectCombineAlchemistEvent(_ResultItem, _BluePrint, CreateAmountPreview, true));
        }
        else
        {
            EventManager.Instance.TriggerEvent(new InspectEnhanceRecipeEvent(null,null, CreateAmountPreview, true));
            EventManager.Instance.TriggerEvent(new InspectCombineAlchemistEvent(null, null, CreateAmountPreview, true));
        }
    }

    public void OnPointerEnter(PointerEventData evt)
    {
        ShowEquip();
    }

#endregion

    public void CreateBluePrint()
    {
        // A row whose result is already equipped does nothing, not even the notice.
        if (_IsCurrentEquip) {  return; }
        if (_IsPossibleToCraft)
        {
            if (_Equipment != null)
            {
                ExecuteBlacksmithBlueprint.Execute(_BluePrint, _Navigation);
            }
            if (_ResultItem != null)
            {
                // The row registers itself on the alchemy executor's amount control before
                // executing.
                ExecuteAlchemyBlueprint.ButtonOfBlueprintAmount.CurrentBlueprintData = this;
                ExecuteAlchemyBlueprint.Execute(_BluePrint, _Navigation);
            }
        }
        else
        {
            // Shown whenever SetPossibleToCraft last passed false or was never called.
            PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_MerchantUnable"));
        }
    }

    public void SetPossibleToCraft(bool isPossible)
    {
        _IsPossibleToCraft = isPossible;
        // When crafting is not allowed, the overlay text names the alchemy or blacksmith skill
        // according to the blueprint type. Otherwise TryCombine decides whether the
        // insufficient-material overlay appears.
        if (_IsPossibleToCraft == false)
        {
            SetEnoughMaterial(false, _BluePrint.BluePrintType == BluePrint.Type.Alchemy ? CalberixBackend.Instance.GetLanguageData("L_AlchemistLowSkill") :
                                                            CalberixBackend.Instance.GetLanguageData("L_BlacksmithLowSkill"));
        }
        else
        {
            SetEnoughMaterial(_BluePrint.TryCombine(), CalberixBackend.Instance.GetLanguageData("L_InsufficientMaterial"));
        }
    }

    public void SetEnoughMaterial(bool isEnough, string text)
    {
        // Rows without an overlay ignore the call.
        if (InsuffMaterialObj == null)
        {
            return;
        }
        if (isEnough)
        {
            InsuffMaterialObj.SetActive(false);
        }
        else
        {
            InsuffMaterialObj.SetActive(true);
            // The overlay needs a Text somewhere in its children; its text and font are updated
            // each time it is shown.
            var texts = InsuffMaterialObj.GetComponentInChildren<Text>();
            texts.text = text;
            texts.font = CalberixBackend.Instance.FindFont(texts.font);
        }
    }

    public void CancelCreate()
    {
        // Only alchemy rows forward a cancel; equipment rows ignore it.
        if (_ResultItem != null)
        {
            ExecuteAlchemyBlueprint.CancelCreate();
        }
    }
}
