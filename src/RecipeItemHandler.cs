using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ingredient slot of a recipe: the item, the amount the recipe needs and the amount the
/// party holds in inventory and storage together, the needed amount coloured by whether there is
/// enough.
/// </summary>
public class RecipeItemHandler : MonoBehaviour
{
	public Image IconImage;
	public Text NameText;
	public Text RequiredText;
	public Text OwnedText;
	public Color EnoughColor = Color.white;
	public Color NotEnoughColor = Color.red;

	public void SetThis(bool isShown)
	{
		gameObject.SetActive(isShown);
	}

	public void SetItem(Item item, int requiredAmount)
	{
		int owned = PartyManager.Instance.Inventory.GetStackItem(item) + PartyManager.Instance.Storage.GetStackItem(item);

		if (IconImage)
		{
			IconImage.sprite = item.Icon;
		}
		if (NameText)
		{
			NameText.font = CalberixBackend.Instance.FindFont(NameText.font);
			NameText.text = item.GetName();
		}
		if (RequiredText)
		{
			RequiredText.text = requiredAmount.ToString();
			RequiredText.color = owned >= requiredAmount ? EnoughColor : NotEnoughColor;
		}
		if (OwnedText)
		{
			OwnedText.text = owned.ToString();
		}
	}
}
