/*
 * Each time it is enabled, fills the location text and area sigil from AreaController. On the
 * world map it uses the current region; elsewhere it uses the sub-area name or the area id. Text
 * goes through the backend's language data and is lowercased.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowCurrentLocation : MonoBehaviour
{
  public Text LocationText;
  public Image AreaSigil;
  private Color OriginalColor;

  private void Awake()
  {
    // Captured once so the colour can be restored after a missing sprite has hidden the sigil.
    OriginalColor = AreaSigil.color;
  }

  private void OnEnable()
  {
    if (AreaController.Instance == null) return;

    SetAreaInfo();
  }

  private void SetAreaInfo()
  {
    if (LocationText && AreaController.Instance.CurrSubAreaData != null)
    {
      if (AreaController.Instance.CurrAreaData.areaType == Area.AreaTypes.WorldMap)
      {
        LocationText.text = CalberixBackend.Instance.GetLanguageData(AreaController.Instance.CurrentRegion).ToLower();
      }
      else
        LocationText.text = CalberixBackend.Instance.GetLanguageData(AreaController.Instance.CurrSubAreaData.subAreaName).ToLower();
    }

    if (AreaSigil && AreaController.Instance.CurrAreaData != null)
    {
      if (AreaController.Instance.CurrAreaData.areaType == Area.AreaTypes.WorldMap)
      {
        AreaSigil.sprite = CalberixBackend.Instance.GetAreaSprite(AreaController.Instance.CurrentRegion);
      }
      else
        AreaSigil.sprite = CalberixBackend.Instance.GetAreaSprite(AreaController.Instance.CurrAreaData.AreaId);

      if (AreaSigil.sprite == null)
      {
        // Fully transparent, so no blank image shows when no sprite is found.
        AreaSigil.color = new Color(0, 0, 0, 0);
      }
      else
        AreaSigil.color = OriginalColor;
    }
  }
}
