/*
 * Each time the object is enabled, replaces the font of a TextMeshPro or UI Text on the same
 * object with the one CalberixBackend.FindFont returns, passing CheckName through. Either
 * component, both or neither may be present.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontLanguageChanger : MonoBehaviour
{
    private TMPro.TextMeshProUGUI theTextMesh;
    private Text theText_Canvas;

    public bool CheckName = true;

    void OnEnable()
    {
        theTextMesh = GetComponent<TMPro.TextMeshProUGUI>();
        theText_Canvas = GetComponent<Text>();

        if(theTextMesh != null)
        {
            theTextMesh.font = CalberixBackend.Instance.FindFont(theTextMesh.font, CheckName);
        }

        if (theText_Canvas != null)
        {
            theText_Canvas.font = CalberixBackend.Instance.FindFont(theText_Canvas.font, CheckName);
        }
    }
}
