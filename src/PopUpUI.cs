using UnityEngine;

/// <summary>
/// The game's pop-up requests. Callers ask for a pop-up here; CalberixPopUpGUI listens to the On... events and
/// shows it. The callbacks handed in with a notification or a choice are kept until the player answers it
/// (PopUpObject.ChooseYes / ChooseNo); OnEndPopUp tells every open pop-up to close.
/// </summary>
public static class PopUpUI
{
    public delegate void YesChoicePopUp();
    public delegate void NoChoicePopUp();
    public delegate void NotifPopUpHandler(string message, float liveTime);
    public delegate void ChoicePopUpHandler(string message);
    public delegate void TutorialPopUpHandler(string tutorialName, bool forceOpen);
    public delegate void DialoguePopUpHandler(string name, string message, GameObject talkingObj, DialoguePopUp.BalloonType balloonType, bool isNewObject, bool isShouting, float liveTime);
    public delegate void DialogueMarkPopUpHandler(GameObject talkingObj, bool isVisible, bool isActiveAfterDialogue);
    public delegate void AmountSetPopUpHandler(int maxAmount, GameObject parentObject, Vector2 addPosition);
    public delegate void EndPopUpHandler(bool choice);
    public delegate void HidePopUpHandler(bool isHide);

    public static event NotifPopUpHandler OnNotifPopUp;
    public static event ChoicePopUpHandler OnChoicePopUp;
    public static event TutorialPopUpHandler OnTutorialPopUp;
    public static event DialoguePopUpHandler OnDialoguePopUp;
    public static event DialogueMarkPopUpHandler OnDialogueMarkPopUp;
    public static event AmountSetPopUpHandler OnAmountSetPopUp;
    public static event EndPopUpHandler OnEndPopUp;
    public static event HidePopUpHandler OnHidePopUp;
    public static event YesChoicePopUp OnYesChoicePopUp;

    private static YesChoicePopUp _Yes;
    private static NoChoicePopUp _No;

    /// <summary>
    /// Forgets the answers still waiting from an earlier scene.
    /// </summary>
    public static void Initialize()
    {
        _Yes = null;
        _No = null;
    }

    public static void CallNotifPopUp(string message, YesChoicePopUp onClose = null, float liveTime = 0f)
    {
        _Yes = onClose;
        _No = null;
        if (OnNotifPopUp != null) OnNotifPopUp(message, liveTime);
    }

    public static void CallChoicePopUp(string message, YesChoicePopUp yes, NoChoicePopUp no = null)
    {
        _Yes = yes;
        _No = no;
        if (OnChoicePopUp != null) OnChoicePopUp(message);
    }

    public static void CallTutorialPopUp(string tutorialName, bool forceOpen = false)
    {
        if (OnTutorialPopUp != null) OnTutorialPopUp(tutorialName, forceOpen);
    }

    /// <summary>
    /// A plain dialogue balloon over the speaker.
    /// </summary>
    public static void CallDialoguePopUp(string name, string message, GameObject talkingObj)
    {
        if (OnDialoguePopUp != null) OnDialoguePopUp(name, message, talkingObj, DialoguePopUp.BalloonType.Normal, false, false, 0f);
    }

    /// <summary>
    /// A shout over the speaker that closes by itself after liveTime seconds.
    /// </summary>
    public static void CallDialoguePopUp(string name, string message, DialoguePopUp.BalloonType balloonType, GameObject talkingObj, float liveTime)
    {
        if (OnDialoguePopUp != null) OnDialoguePopUp(name, message, talkingObj, balloonType, false, true, liveTime);
    }

    public static void CallDialogueMarkPopUp(GameObject talkingObj, bool isVisible, bool isActiveAfterDialogue = false)
    {
        if (OnDialogueMarkPopUp != null) OnDialogueMarkPopUp(talkingObj, isVisible, isActiveAfterDialogue);
    }

    public static void CallSetAmountPopUp(int maxAmount, GameObject parentObject, Vector2 addPosition = default(Vector2))
    {
        if (OnAmountSetPopUp != null) OnAmountSetPopUp(maxAmount, parentObject, addPosition);
    }

    /// <summary>
    /// The player's answer: the callback that came with the pop-up runs once, then every open pop-up closes.
    /// </summary>
    public static void Answer(bool yes)
    {
        YesChoicePopUp onYes = _Yes;
        NoChoicePopUp onNo = _No;
        _Yes = null;
        _No = null;
        if (yes)
        {
            if (onYes != null) onYes();
            if (OnYesChoicePopUp != null) OnYesChoicePopUp();
        }
        else if (onNo != null)
        {
            onNo();
        }
        CloseAllPopUp(yes);
    }

    public static void CloseAllPopUp(bool choice = true)
    {
        if (OnEndPopUp != null) OnEndPopUp(choice);
    }

    public static void HideAllPopUp(bool isHide)
    {
        if (OnHidePopUp != null) OnHidePopUp(isHide);
    }
}
