/*
 * Drives a save/load menu with two levels: a main page of Save, Load and Delete buttons, and a
 * slot list whose action depends on SaveMenuState. On enable it waits at least one frame, and
 * longer while HoldFirstSelect holds it, before choosing the first selection. The Change methods
 * set a mode and move focus into the slot list, and OnCancel steps back from the list to the main
 * page and then closes the menu. When opened from the title scene, or without a Save button, the
 * main page is skipped and the menu starts in Load mode.
 */
using System.Collections;
using System.Collections.Generic;
using Calberix.UI;
using UnityEngine;
using UnityEngine.UI;

public class SaveLoadController : MonoBehaviour
{
    //Source Script
    public TitleSceneController MainSceneController;
    public bool FromTitleScene;

    public enum PageState
    {
        Main,
        SaveLoad,
    }
    public enum State
    {
        Load,
        Save,
        Delete
    }

    public State SaveMenuState;
    public PageState CurrentPage;

    //Target Object
    public ScrollController Scroller;
    public Button SaveButton, LoadButton, DeleteButton;
    public Text SaveLoadLabel;
    public GameObject PreviousUI;
    public Button FirstSlot;

    /// <summary>
    /// Assigned in Awake, so it points at whichever instance woke last.
    /// </summary>
    public static SaveLoadController instance;

    /// <summary>
    /// Starts true; WaitForSelect keeps yielding frames while it is false.
    /// </summary>
    private bool _IsCanFirstSelect = true;

    private void Awake()
    {
        //Instance
        instance = this;
    }

    private void OnEnable()
    {
        //Remove Previous UI
        PreviousUI = null;

        StartCoroutine(WaitForSelect());
    }

    IEnumerator WaitForSelect()
    {
        // The do-while yields one frame before selecting, even when the gate is already open.
        do
        {
            yield return null;
        } while (!_IsCanFirstSelect);

        // A title-scene menu lands straight on the last save slot in Load mode.
        if (!FromTitleScene && SaveButton != null)
        {
            SaveButton.Select();
        }
        else
        {
            CurrentPage = PageState.SaveLoad;
            SaveMenuState = State.Load;
            FocusToLastSaveSlot();
        }
    }

    public void HoldFirstSelect()
    {
        _IsCanFirstSelect = false;
    }

    public void AllowFirstSelect()
    {
        _IsCanFirstSelect = true;
    }

    //Save Load Choice
    public void ChangeToLoad()
    {
        SaveMenuState = State.Load;
        CurrentPage = PageState.SaveLoad;

        // PreviousUI must carry a Button when set. It is cleared on every enable, so the first
        // entry after opening always goes to the last save slot.
        if (PreviousUI)
        {
            PreviousUI.GetComponent<Button>().Select();
        }
        else
        {
            FocusToLastSaveSlot();
        }
    }

    public void ChangeToSave()
    {
        // Saving is refused outside a safe room: a notification pops up, and mode, page and focus
        // stay as they were.
        if(!GlobalGameStatus.Instance.GetCurrRoomSafety())
        {
            PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_NotSafeArea", true), null, 0f);
            return;
        }

        SaveMenuState = State.Save;
        CurrentPage = PageState.SaveLoad;

        if (PreviousUI)
        {
            PreviousUI.GetComponent<Button>().Select();
        }
        else
        {
            FocusToLastSaveSlot();
        }
    }

    public void ChangeToDelete()
    {
        SaveMenuState = State.Delete;
        CurrentPage = PageState.SaveLoad;
        
        if (PreviousUI)
        {
            PreviousUI.GetComponent<Button>().Select();
        }
        else
        {
            FocusToLastSaveSlot();
        }
    }

    public void OnCancel()
    {
        if (CurrentPage == PageState.Main)
        {
            Cancel();
        }
        else if (CurrentPage == PageState.SaveLoad)
        {
            CurrentPage = PageState.Main;

            // Without a SaveButton there is no main page to go back to, so cancel closes the menu
            // instead.
            if (SaveButton)
            {
                if (SaveMenuState == State.Save)
                {
                    SaveButton.Select();
                }
                else if (SaveMenuState == State.Load)
                {
                    LoadButton.Select();
                }
                else if (SaveMenuState == State.Delete)
                {
                    DeleteButton.Select();
                }
            }
            else
            {
                Cancel();
            }
        }
    }

    //Title Screen If Script
    public void Cancel()
    {
        // Deactivating the object also stops this component's coroutines, including a pending
        // WaitForSelect.
        gameObject.SetActive(false);
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cancel);

        if (FromTitleScene)
        {
            MainSceneController.Activate();
            MainSceneController.LoadGameButton.Select();
        }
    }

    private void FocusToLastSaveSlot()
    {
        if (Scroller)
        {
            //Set Select Last Save Slot
            GameObject targetObj = Scroller.GetChild(GameSetting.LastSave);
            if (targetObj != null)
            {
                targetObj.GetComponent<Button>().Select();
                Scroller.ScrollTo(GameSetting.LastSave);
            }
            else
            {
                FirstSlot.Select();
                Scroller.ScrollTo(0);
            }
        }
        else
        {
            FirstSlot.Select();
        }
    }

}
