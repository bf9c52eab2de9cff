/*
 * Drives the cart quantity for one shop row while it is selected. Each frame the row stays
 * selected, a horizontal input timer is polled: a push right adds the row's item to the
 * TransactionController cart and a push left removes one. After each change the matching arrow
 * shows its highlight sprite for three frames and the amount label is refreshed from the cart.
 * Selecting the row shows the amount widget, and deselecting it hides the widget and resets the
 * timer. The item ID and sold-out flag come from ItemShopData on the same object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AddToCartShop : MonoBehaviour, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler
{
    public GameObject amountSet;
    public Image RightArrow;
    public Image LeftArrow;
    public Sprite NormalArrow;
    public Sprite HighlightArrow;

    private int amount;
    private TeamUtility.IO.StandaloneInputModule module;

    private InputTimer _Timer;

    void Awake()
    {
        // Stays 0 when the current EventSystem has no TeamUtility.IO StandaloneInputModule; Awake
        // needs EventSystem.current to exist.
        float initialInputRate = 0f;

        if (EventSystem.current.GetComponent<TeamUtility.IO.StandaloneInputModule>() != null) {
            initialInputRate = EventSystem.current.GetComponent<TeamUtility.IO.StandaloneInputModule>().inputActionsPerSecond;
        }

        _Timer = new InputTimer(BaseEnum.Orientation.Horizontal, initialInputRate);
        _Timer.SetToleranceInputValue(0.75f);
    }

    void OnEnable()
    {
        // Awake runs before OnEnable on the same object, so _Timer already exists here; resetting
        // it drops timing carried over from before the object was disabled.
        _Timer.ResetTime();
    }

    void Start () {
        UpdateAmountText();
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
        // Sold-out rows ignore input, so their cart amount cannot change.
        if (GetComponent<ItemShopData>().IsSoldOut) {
            return;
        }

        _Timer.ScanInput();
        if (_Timer.IsAllowed) {
            string itemTargetID = GetComponent<ItemShopData>().ItemData._ID;

            // Both thresholds sit at 0.2, which leaves a dead zone: an axis value of 0.1 does
            // nothing, 0.5 adds one item and -0.5 removes one.
            if (_Timer.GetInput() > (0.2f))
            {
                TransactionController.Instance.AddItemToCart(itemTargetID);
                UpdateArrow(2);
                UpdateAmountText();
            }

            if (_Timer.GetInput() < (-0.2f))
            {
                TransactionController.Instance.DeleteItemFromCart(itemTargetID);
                UpdateArrow(1);
                UpdateAmountText();
            }
        }
    }

    void ResetArrow()
    {
        if (LeftArrow)
        {
            LeftArrow.sprite = NormalArrow;
        }

        if (RightArrow)
        {
            RightArrow.sprite = NormalArrow;
        }
    }

    void UpdateArrow(int code)
    {
        switch (code)
        {
            case 1:
                if (LeftArrow)
                {
                    LeftArrow.sprite = HighlightArrow;
                }
                break;

            case 2:
                if (RightArrow)
                {
                    RightArrow.sprite = HighlightArrow;
                }

                break;
            default:
                ResetArrow();
                break;
        }

        StartCoroutine(WaitResetArrow());
    }

    IEnumerator WaitResetArrow()
    {
        yield return WaitFor.Frames(3);
        ResetArrow();
    }

    public void UpdateAmountText()
    {
        string itemTargetID = GetComponent<ItemShopData>().ItemData._ID;
        amount = TransactionController.Instance.GetItemAmountInCart(itemTargetID);

        if (LeftArrow)
        {
            LeftArrow.gameObject.SetActive(true);
        }

        if (RightArrow)
        {
            RightArrow.gameObject.SetActive(true);
        }

        // Both arrows are first shown, then hidden by rule: the left one when nothing is in the
        // cart, the right one when the cart refuses another unit. For example, an amount of 0 with
        // the item still addable leaves only the right arrow.
        if (amount <= 0 && LeftArrow)
        {
            LeftArrow.gameObject.SetActive(false);
        }

        if (!TransactionController.Instance.CheckCanAddItem(itemTargetID) && RightArrow)
        {
            RightArrow.gameObject.SetActive(false);
        }

        GetComponent<ItemShopData> ().SetAmount (amount);
    }

    public void OnSelect(BaseEventData eventData)
    {
		
        amountSet.SetActive(true);
        UpdateAmountText();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        amountSet.SetActive(false);
        _Timer.ResetTime();
    }
}
