/*
 * Shows party gold and carried weight from PartyManager's inventory, refreshed each time the
 * object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Calberix.core;

public class ShowInventoryGoldWeight : MonoBehaviour
{
    [SerializeField]
    private Text GoldText;
    [SerializeField]
    private Text WeightText;
    [SerializeField]
    private Image WeightBar;

    private void OnEnable()
    {
        CalculateTotalWeight();
        ShowGold();
    }

    public void CalculateTotalWeight()
    {
        int weightTotal = PartyManager.Instance.Inventory.CurrentWeight;
        int maxWeight = PartyManager.Instance.Inventory.MaxWeight;
        WeightText.text = weightTotal.ToString() + "/" + maxWeight;
        if (WeightBar)
        {
            // Fill is current over max weight, so 30 of 120 gives 0.25; MaxWeight must be non-zero
            // for a meaningful ratio.
            WeightBar.fillAmount = (float)weightTotal / (float)maxWeight;
        }
    }

    public void ShowGold()
    {
        GoldText.text = PartyManager.Instance.Inventory.Gold + " D";
    }
}
