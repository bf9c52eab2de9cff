using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The world map's panel that names the city a portal leads to: its first Text shows the name, the second the
/// description.
/// </summary>
public class WorldCityInfo : MonoBehaviour
{
    public void Set(string areaId, string areaName, string areaDescription)
    {
        gameObject.SetActive(true);
        Text[] texts = GetComponentsInChildren<Text>(true);
        if (texts.Length > 0) texts[0].text = areaName;
        if (texts.Length > 1) texts[1].text = areaDescription;
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
