using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A speech balloon that pops up with a line of dialogue at a random place between min and max.
/// </summary>
public class RandomBalloon : MonoBehaviour
{
    public void Activate(string dialogId, Vector2 min, Vector2 max)
    {
        transform.localPosition = new Vector3(CalberixUtility.Random(min.x, max.x), CalberixUtility.Random(min.y, max.y), transform.localPosition.z);
        Text text = GetComponentInChildren<Text>(true);
        if (text != null)
        {
            text.text = CalberixBackend.Instance.GetLanguageData(dialogId, true);
        }
        gameObject.SetActive(true);
    }
}
