/*
 * Hooks the attached Button's click to checking out the cart through TransactionController,
 * passing this row's item ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyItemShop : MonoBehaviour {

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => { OnClickHandler(); });
    }

    void OnClickHandler()
    {
        TransactionController.Instance.CheckOutCart(GetComponent<ItemShopData>().ItemData._ID);
    }
}
