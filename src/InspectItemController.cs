/*
 * Fills an item information panel when an InspectItemEvent arrives, or a second comparison panel
 * while comparison mode is on. ComparingEvent only sets IsComparing, and the next InspectItemEvent
 * reads it to choose which panel to show or hide and which set of fields FillSelectedComponent
 * writes. OnEnable resolves fonts, subscribes both handlers and hides the compare panel, and
 * OnDisable unsubscribes them.
 */
using UnityEngine;
using UnityEngine.UI;
using Calberix.core;

public class InspectItemController : MonoBehaviour
{
    /// <summary>
    /// PanelMain is used without a null check in the inspect handler, so it must be assigned; the
    /// compare panel is optional.
    /// </summary>
    [Header("Item Information")]
    [SerializeField] GameObject PanelMain;
    [SerializeField] Image MainImageItem;
    [SerializeField] Text MainTextItemName;
    [SerializeField] Text MainTextItemType;
    [SerializeField] Text MainTextItemDescription;
    [SerializeField] Text MainTextItemEffect;
    [SerializeField] Text MainTextItemWeight;
    [SerializeField] Text MainAOEText;
    [SerializeField] Text MainSellPriceText;
    [SerializeField] Text MainRarityItemText;
    [SerializeField] GameObject MainAOEHolder;
    [SerializeField] GameObject PanelCompare;

    [SerializeField] Image CompImageItem;
    [SerializeField] Text CompTextItemName;
    [SerializeField] Text CompTextItemType;
    [SerializeField] Text CompTextItemDescription;
    [SerializeField] Text CompTextItemEffect;
    [SerializeField] Text CompTextItemWeight;
    [SerializeField] Text CompAOEText;
    [SerializeField] Text CompSellPriceText;
    [SerializeField] Text CompRarityItemText;
    [SerializeField] GameObject CompAOEHolder;

    /// <summary>
    /// Indexed directly by the item's RareType as an integer, starting at 0. It must not be empty
    /// when a rarity text is assigned.
    /// </summary>
    [SerializeField] Color[] LevelColor;

    /// <summary>
    /// Set only by ComparingItemEventHandler and not reset on disable.
    /// </summary>
    private bool IsComparing = false;

    void OnEnable()
    {
        if(MainTextItemName)
		{
            MainTextItemName.font = CalberixBackend.Instance.FindFont(MainTextItemName.font);
		}

        if(MainTextItemType)
		{
            MainTextItemType.font = CalberixBackend.Instance.FindFont(MainTextItemType.font);
		}

        if(MainTextItemDescription)
		{
            MainTextItemDescription.font = CalberixBackend.Instance.FindFont(MainTextItemDescription.font);
		}

        if(MainAOEText)
		{
            MainAOEText.font = CalberixBackend.Instance.FindFont(MainAOEText.font);
        }

        if(CompTextItemName)
		{
            CompTextItemName.font = CalberixBackend.Instance.FindFont(CompTextItemName.font);
        }

        if(CompTextItemType)
		{
            CompTextItemType.font = CalberixBackend.Instance.FindFont(CompTextItemType.font);
        }

        if(CompTextItemDescription)
		{
            CompTextItemDescription.font = CalberixBackend.Instance.FindFont(CompTextItemDescription.font);
        }

        if(CompAOEText)
		{
            CompAOEText.font = CalberixBackend.Instance.FindFont(CompAOEText.font);
        }

        EventManager.Instance.AddListener<InspectItemEvent>(InspectItemEventHandler);
        EventManager.Instance.AddListener<ComparingEvent>(ComparingItemEventHandler);

        // Each enable starts with the compare panel hidden, whatever state it was left in.
        if(PanelCompare)
        {
            PanelCompare.SetActive(false);
        }
    }
    void OnDisable()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<InspectItemEvent>(InspectItemEventHandler);
            EventManager.Instance.RemoveListener<ComparingEvent>(ComparingItemEventHandler);
        }
    }

    void InspectItemEventHandler(InspectItemEvent e)
    {
		// A hide request or an item with an empty ID hides only the panel for the current mode:
		// the main panel outside comparison, the compare panel during it.
		if(e.IsShown == false || e.Item == null || string.IsNullOrEmpty(e.Item._ID))
		{
            if(IsComparing == false)
			{
                PanelMain.SetActive(false);
            }
			else
			{
                if(PanelCompare)
                {
                    PanelCompare.SetActive(false);
                }
            }
            return;
        }

        if (IsComparing == false)
        {
            PanelMain.SetActive(true);

            FillSelectedComponent(e.Item, MainImageItem, MainTextItemName, MainTextItemType, MainTextItemDescription, MainTextItemEffect
                , MainTextItemWeight, MainAOEText, MainSellPriceText, MainAOEHolder, MainRarityItemText);
        }
        else
        {
            if(PanelCompare)
            {
                PanelCompare.SetActive(true);
            }
            FillSelectedComponent(e.Item, CompImageItem, CompTextItemName, CompTextItemType, CompTextItemDescription, CompTextItemEffect
                , CompTextItemWeight, CompAOEText, CompSellPriceText, CompAOEHolder, CompRarityItemText);
        }
	}

    /// <summary>
    /// Writes one item into whichever panel's fields are passed. A null field is skipped, so the
    /// two panels need not have the same set of fields.
    /// </summary>
    void FillSelectedComponent(Item item, Image itemImage, Text nameText, Text typeText, Text descriptionText, Text effectText, Text weightText
        , Text aoeText, Text priceText, GameObject aoeHolder, Text rarityItemText)
	{
		if(itemImage)
		{
            itemImage.sprite = item.Icon;
		}

		if(nameText)
		{
            nameText.text = item.GetName().ToLower();
        }

		if(typeText)
		{
            typeText.text = item.ItemType.GetLanguagedString();
        }

		if(descriptionText)
		{
            descriptionText.text = item.GetDescription();
        }

        if(weightText)
		{
            weightText.text = item.Weight.ToString();
        }

        // The area text shows only for consumables of Healing or Magic type. Every other item
        // hides the holder and clears the text, so a previously shown item's value does not
        // remain.
        if(item is Consumable && item.ItemType == Item.Type.Consumable)
		{
            var consumable = (Consumable)item;
            if(consumable.ConsumableType == Consumable.ConsumeType.Healing || consumable.ConsumableType == Consumable.ConsumeType.Magic)
			{
                if (aoeHolder)
                {
                    aoeHolder.SetActive(true);
                }
                if(aoeText)
                {
                    aoeText.text = consumable.Target.GetLanguagedString();
                }
            }
            else
            {
                if (aoeHolder)
                {
                    aoeHolder.SetActive(false);
                }
                if (aoeText)
                {
                    aoeText.text = string.Empty;
                }
            }
        }
		else
		{
            if (aoeHolder)
            {
                aoeHolder.SetActive(false);
            }
            if (aoeText)
            {
                aoeText.text = string.Empty;
            }
        }

        if(priceText)
		{
            priceText.gameObject.SetActive(true);
            // "N0" adds group separators and no decimals, e.g. 12500 becomes 12,500 in an English
            // culture.
            priceText.text = item.SellPrice.ToString("N0");
        }

        if(rarityItemText)
		{
            rarityItemText.text = item.RareType.ToString();

            Color color;
            int itemRareVal = (int)item.RareType;
            // Example with 3 colours: rarity value 1 uses LevelColor[1], value 5 falls back to
            // LevelColor[2], and a negative value uses LevelColor[0].
            if (itemRareVal >= LevelColor.Length)
            {
                color = LevelColor[LevelColor.Length - 1];
            }
            else if (itemRareVal < 0)
            {
                color = LevelColor[0];
            }
            else
            {
                color = LevelColor[itemRareVal];
            }

            rarityItemText.color = color;
        }
    }

    /// <summary>
    /// Only records the mode; panels already on screen stay as they are until the next inspect
    /// event.
    /// </summary>
    void ComparingItemEventHandler(ComparingEvent e)
	{
        IsComparing = e.IsCompare;
	}
}
