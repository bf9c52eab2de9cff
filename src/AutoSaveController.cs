/*
 * Saves the game into one fixed slot, either on a timer or when the area changes, and flashes an
 * icon after each save. Update counts TimeRemain down from 120 seconds and stops at zero.
 * CheckAutoSave, called from outside, reads that timer and the current area to decide whether to
 * save. Instance refers to the enabled component and is cleared on disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AutoSaveController : MonoBehaviour
{
    public static AutoSaveController Instance = null;

    public Image SaveIcon;

    private const float AutoSaveInterval = 120.0f; // hardcoded
    private const string SaveName = "Save 00"; // hardcoded
    private Color saveIconDefault;
    private string lastAutoSaveSubArea;
    private float TimeRemain;
    public bool TurnOnAutosave = false;
    private bool justLoaded;
    
    void OnEnable()
    {
        Instance = this;
        TimeRemain = AutoSaveInterval; //hardcoded
        lastAutoSaveSubArea = string.Empty;
    }

    void OnDisable()
    {
        Instance = null;
    }

    public void CheckAutoSave(bool ForceAutoSave = false)
    {
        if (TurnOnAutosave)
        {
            // In the same sub-area, with no autosave yet since enable, or on the world map, a save
            // happens only once the timer has run out. For example, a call 50 s after the last
            // save finds TimeRemain at 70 and skips. A forced call, or a move to a new sub-area
            // after an earlier autosave, saves at once.
            if ((!ForceAutoSave) && ((AreaController.Instance.CurrSubAreaData.subAreaName == lastAutoSaveSubArea)
                || (lastAutoSaveSubArea == string.Empty) 
                || (AreaController.Instance.CurrAreaData.areaType == Area.AreaTypes.WorldMap)))
            {
                if (TimeRemain <= 0.0f)
                {
                    AutoSave();
                }
            }
            else
            {
                AutoSave();
            }
        }
    }

    private void AutoSave()
    {
        CalberixBackend.Instance.SaveGame(SaveName);
        TimeRemain = AutoSaveInterval; //hardcoded
        StartCoroutine(PlayIconAnimation());
        lastAutoSaveSubArea = AreaController.Instance.CurrSubAreaData.subAreaName;
    }

    private IEnumerator PlayIconAnimation()
    {
        yield return new WaitForSeconds(1.1f);
        saveIconDefault = SaveIcon.color;
        SaveIcon.color = Color.white;
        // Three 0.3-second yoyo loops fade the icon out, in and out, so it is transparent after
        // 0.9 s; ResetSaveIcon then tweens it back to the color saved just above.
        SaveIcon.DOFade(0, 0.3f).SetLoops(3, DG.Tweening.LoopType.Yoyo).OnComplete(ResetSaveIcon);
        // hardcoded
    }

    private void ResetSaveIcon()
    {
        SaveIcon.DOColor(saveIconDefault, 0.8f);
        
    }

    void Update()
    {
        if (TimeRemain > 0.0f)
        {
            TimeRemain -= Time.deltaTime;
            if (TimeRemain <= 0.0f)
            {
                TimeRemain = 0.0f;
            }
        }
    }
}
