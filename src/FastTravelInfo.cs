using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fast travel screen's panel about the destination in focus: its name, description and
/// picture (the sprite listed under the area's ID).
/// </summary>
public class FastTravelInfo : MonoBehaviour
{
	public GameObject InfoHolder;
	public Text CityNameText;
	public Text CityDescriptionText;
	public Image CityImage;

	public void Set(string areaId, string areaName, string areaDescription)
	{
		if (InfoHolder)
		{
			InfoHolder.SetActive(true);
		}
		if (CityNameText)
		{
			CityNameText.font = CalberixBackend.Instance.FindFont(CityNameText.font);
			CityNameText.text = areaName;
		}
		if (CityDescriptionText)
		{
			CityDescriptionText.font = CalberixBackend.Instance.FindFont(CityDescriptionText.font);
			CityDescriptionText.text = areaDescription;
		}
		if (CityImage)
		{
			Sprite picture = CalberixBackend.Instance.GetSpriteData(areaId);
			CityImage.gameObject.SetActive(picture != null);
			CityImage.sprite = picture;
		}
	}

	public void Disable()
	{
		if (InfoHolder)
		{
			InfoHolder.SetActive(false);
		}
	}
}
