/*
 * When enabled, replaces the font of each TextMeshProUGUI and UI Text on this object and its
 * children with what CalberixBackend.FindFont returns for that font, with CheckName always true.
 * It runs on every enable, so texts pick up fonts chosen since the last one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MultipleFontLanguageChanger : MonoBehaviour
{
    TextMeshProUGUI[] theTextMesh;
    Text[] theText_Canvas = null;
    bool CheckName = true;

    private void OnEnable()
    {
        // GetComponentsInChildren skips inactive children by default, so those keep their font
        // until this runs again while they are active.
        theTextMesh = GetComponentsInChildren<TextMeshProUGUI>();
        theText_Canvas = GetComponentsInChildren<Text>();
        int length = 0;
        if (theTextMesh != null)
        {
            length = theTextMesh.GetLength(0);
            for (int i = 0; i < length; i++)
            {
                theTextMesh[i].font = CalberixBackend.Instance.FindFont(theTextMesh[i].font, CheckName);
            }
        }
        if (theText_Canvas != null)
        {
            length = theText_Canvas.GetLength(0);
            for (int i = 0; i < length; i++)
            {
                theText_Canvas[i].font = CalberixBackend.Instance.FindFont(theText_Canvas[i].font, CheckName);
            }
        }
    }


}
