// CreditScene: the credits roll down under a camera and end on the last credit; confirming (or any input after five
// seconds) goes back to the title.
using UnityEngine;

public static class CreditScene
{
    public const string Name = "CreditScene";

    public static void Build()
    {
        // The controller stops what the last scene played before the credits' camera starts their music.
        new GameObject("CreditSceneController").AddComponent<CreditSceneController>();
        var last = new GameObject("LastCredit");
        last.transform.position = new Vector3(0f, -20f, 0f);
        last.AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.SetActive(false);
        cameraObject.AddComponent<Camera>().orthographic = true;
        var scroll = cameraObject.AddComponent<ScrollDownCredit>();
        scroll.lastTextCredit = last;
        scroll.scrollSpeed = 2f;
        scroll.fadeSpeed = 1f;
        scroll.BGM = WwiseManager.BGM.Main_Menu;
        cameraObject.SetActive(true);
    }
}
