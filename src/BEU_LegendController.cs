/*
 * Slides a UI panel up or down between PosY (shown) and PosYGone (hidden). Each press of the
 * "Delete" button on the settings handler's ControlPlayer toggles between the two.
 */
using Calberix.GameSettings;
using UnityEngine;

public class BEU_LegendController : MonoBehaviour
{
    public float TimeRange;

    float timeSee;
    float targetPos;
    float currPos;

    public float PosY;
    public float PosYGone;

    bool Show;

    RectTransform theRect;

    void Start()
    {
        timeSee = TimeRange;
        targetPos = PosY;
        theRect = GetComponent<RectTransform>();
        Show = false;
    }

    void Update()
    {
        if (!Show)
        {
            targetPos = PosYGone;
        }
        else
        {
            targetPos = PosY;
        }
        timeSee -= Time.deltaTime;
        // Each frame the panel covers 30% of the remaining distance. From 0 toward 100 it goes 30,
        // 51, 65.7 and so on. currPos starts at 0, so on startup the panel eases in from Y 0.
        currPos = currPos * 0.7f + targetPos * 0.3f;
        theRect.anchoredPosition = new Vector2(theRect.anchoredPosition.x, currPos);

        if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Delete"))
        {
            Show = !Show;
        }
    }
}
