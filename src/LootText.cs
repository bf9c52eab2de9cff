/*
 * A loot row: OnEnable looks up replacement fonts for both Text fields, SetLoot activates the row
 * and writes the name and amount, and OnDisable clears both texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootText : MonoBehaviour {

    public Text LootNameText;
    public Text LootAmountText;

    private void OnEnable()
    {
        if (LootNameText)
        {
            LootNameText.font = CalberixBackend.Instance.FindFont(LootNameText.font);
        }
        if (LootAmountText)
        {
            LootAmountText.font = CalberixBackend.Instance.FindFont(LootAmountText.font);
        }
    }

    private void OnDisable()
    {
        this.gameObject.SetActive(false);

        LootNameText.text = string.Empty;
        LootAmountText.text = string.Empty;
    }

    public void SetLoot(string lootName, int lootAmount)
    {
        this.gameObject.SetActive(true);
        LootNameText.text = lootName;
        // For example, an amount of 3 shows as "x3".
        LootAmountText.text = "x" + lootAmount;
    }
}
