/*
 * Opens the crafting shop at this Level when a collider tagged Interaction enters the trigger,
 * then listens until a CraftingShopEvent reports the shop closed.
 */
using UnityEngine;

public class CraftingNPC : NPCBehaviour
{
    public new int Level;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Interaction")
        {
            this.OpenShop();
        }
    }

    private void OpenShop()
    {
        EventManager.Instance.AddListener<CraftingShopEvent>(CloseShop);
        EventManager.Instance.TriggerEvent(new CraftingShopEvent(true, this.Level));
    }

    private void CloseShop(CraftingShopEvent p)
    {
        // Open events, such as the one OpenShop sends, leave the listener in place.
        if (!p.isOpen)
        {
            EventManager.Instance.RemoveListener<CraftingShopEvent>(CloseShop);
        }
    }
}
