/*
 * Runs one entry in the mini-game reward shop. SetData takes a RewardData, fills the icon, name,
 * price and weight, and decides whether the entry is sold out. Only key items can be sold out: one
 * already in the inventory, or one whose Blueprint effect names a blueprint the party has
 * unlocked. Clicking an entry that is not sold out raises a TradeRewardMiniGameEvent with its
 * sibling index; otherwise a cancel sound plays. Selecting an entry raises an InspectItemEvent for
 * its item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MiniGameRewardItem : MonoBehaviour, IObjectData, ISelectHandler
{
    private Item item;

    [SerializeField]
    private Image Icon;

    [SerializeField]
    private Text ItemName;

    [SerializeField]
    private Text Price;

    [SerializeField]
    private Text Weight;

    [SerializeField]
    private GameObject SoldOut;

    private void Start()
    {
        // The listener is added in Start and removed in OnDestroy, so it lives as long as the
        // component.
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnEnable()
    {
        if (ItemName)
        {
            ItemName.font = CalberixBackend.Instance.FindFont(ItemName.font, true);
        }
    }

    private void OnDestroy()
    {
        GetComponent<Button>().onClick.RemoveListener(OnClick);
    }

    private void OnClick()
    {
        if (!SoldOut.activeInHierarchy)
        {
            // The event carries only this entry's position among its siblings, not the item
            // itself.
            EventManager.Instance.TriggerEvent(new TradeRewardMiniGameEvent(transform.GetSiblingIndex()));
        }
        else
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cancel);
        }
    }

    public void BackToDialogue()
    {
        Dialoguer.SetGlobalBoolean(0, true);
    }

    public object GetData()
    {
        // Returns this component itself, not the RewardData passed to SetData.
        return this;
    }

    public void OnSelect(BaseEventData eventData)
    {
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cursor_Moving);
        EventManager.Instance.TriggerEvent(new InspectItemEvent(item, true));
    }

    public void RefreshData()
    {

    }

    public void SetData(object obj)
    {
        item = ((MiniGameRewardMenu.RewardData)obj).item;

        if (item.ItemType == Item.Type.Key)
        {
            if (PartyManager.Instance.Inventory.Contains(item))
            {
                SetSoldOut(true);
            }
            else
            {
                // A key not yet owned still counts as sold out when its Blueprint effect value
                // resolves to an already unlocked blueprint.
                Key.KeyEffect effect = ((Key)item).ItemEffect.Find(x => x._Attribute == Calberix.core.MiscAttribute.Blueprint);

                if (effect != null)
                {
                    if (PartyManager.Instance.UnlockedBlueprints.Contains(CalberixBackend.Instance.GetBlueprint(effect._Value)))
                    {
                        SetSoldOut(true);
                    }
                    else
                    {
                        SetSoldOut(false);
                    }
                }
                else
                {
                    // A key with no Blueprint effect is available as long as it is not in the
                    // inventory.
                    SetSoldOut(false);
                }
            }
        }
        else
        {
            SetSoldOut(false);
        }

        Icon.sprite = item.Icon;
        ItemName.text = item.GetName();
        Price.text = ((MiniGameRewardMenu.RewardData)obj).price.ToString();
        Weight.text = item.Weight.ToString();
    }

    private void SetSoldOut(bool soldOut)
    {
        SoldOut.SetActive(soldOut);
    }
}
