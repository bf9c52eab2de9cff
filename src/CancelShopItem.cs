/*
 * On a UI cancel event, hands control to ShopController's cancel handler, but only while that
 * controller exists and is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CancelShopItem : MonoBehaviour,ICancelHandler
{
    public void OnCancel(BaseEventData eventData)
    {
        if (ShopController.Instance != null && ShopController.Instance.gameObject.activeInHierarchy) {
            ShopController.Instance.OnCancelShopHandler ();
            return;
        }
    }
}
