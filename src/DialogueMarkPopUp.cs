/*
 * Shows a speech or interaction mark that follows a world object on screen, scaling in when
 * enabled. Each frame it moves to the object's screen position, and it switches itself off when
 * that object is missing or inactive. It also hides itself when a dialogue starts. SetData chooses
 * the object and which balloon to show.
 */
using TMPro;

using UnityEngine;

using UnityEngine.UI;

using DG.Tweening;



public class DialogueMarkPopUp : PopUpObject

{



    private GameObject _TalkingObj;
    public GameObject BalloonTalk;
    public GameObject BalloonInteraction;



    public RectTransform RootObj;

    private Camera currCamera;



    [SerializeField]
    private float FadeInDuration = 0.2f;
    private bool _IsActiveAfterDialogue;
    private Tween _AnimMessage;
    private InteractionListener _Trigger;




    private void OnDisable()
    {

        Dialoguer.events.onStarted -= HideWhileDialogue;



    }



    private void OnEnable()

    {



        // If Dialoguer events do not exist yet, the subscription is skipped, so the mark will not
        // hide when a dialogue starts.
        if (Dialoguer.events != null)


            Dialoguer.events.onStarted += new DialoguerEvents.StartedHandler(HideWhileDialogue);



        // With no current area, the camera stays unset and no scale-in tween plays.
        if (AreaController.Instance == null || AreaController.Instance.CurrAreaData == null)
            return;



        // Uses the room's first camera unless the loop finds one tagged MainCamera.
        currCamera = AreaController.Instance.CurrRoom.cameras[0];



        foreach (Camera c in AreaController.Instance.CurrRoom.cameras)



        {

            if (c.tag.Equals("MainCamera"))

            {

                currCamera = c;

                break;

            }



        }

        if (GetComponent<Canvas>() && GetComponent<Canvas>().worldCamera != currCamera)



        {

            GetComponent<Canvas>().worldCamera = currCamera;



        }

        // Killing the old tween stops an earlier scale-in from running against the new one, which
        // starts from zero.
        if (_AnimMessage != null)

        {

            DOTween.Kill(_AnimMessage);

        }



        RootObj.localScale = Vector3.zero;

        _AnimMessage = RootObj.DOScale(Vector3.one, FadeInDuration);

    }

    void Update()
    {
        SetPositionToObject();

    }


    //---------------------------

    //Methods To Manage Events associated to the dialogue

    //---------------------------

    //Hide tail balloon

    //---------------------------



    public void HideWhileDialogue()

    {

        // Deactivating the object runs OnDisable, which drops the onStarted subscription; the
        // close handler only removes itself.
        Dialoguer.events.onWindowClose += new DialoguerEvents.WindowCloseHandler(onDialogueWindowCloseHandler);



        gameObject.SetActive(false);
    }



    public void RemoveDialogueListener()

    {

        Dialoguer.events.onWindowClose -= new DialoguerEvents.WindowCloseHandler(onDialogueWindowCloseHandler);
    }



    void onDialogueWindowCloseHandler()

    {

        Dialoguer.events.onWindowClose -= new DialoguerEvents.WindowCloseHandler(onDialogueWindowCloseHandler);
    }

    //---------------------------

    //Methods To Manage Popup 

    //---------------------------
    public void SetPositionToObject()
    {
        if (_TalkingObj == null || !_TalkingObj.activeInHierarchy)
        {

            gameObject.SetActive(false);
            return;
        }



        Vector3 pos = _TalkingObj.transform.position;


        Vector3 screenPos = currCamera.WorldToScreenPoint(pos);

        GetComponentInChildren<Image>().GetComponent<RectTransform>().position = screenPos;
    }



    public void SetData(GameObject talkingObj, bool isActiveAfterDialogue = true)

    {

        _TalkingObj = talkingObj;
        _IsActiveAfterDialogue = isActiveAfterDialogue;

        // True shows the talk balloon and false shows the interaction balloon; nothing changes
        // unless both are assigned.
        if (BalloonTalk != null && BalloonInteraction != null)
        {
            BalloonTalk.SetActive(_IsActiveAfterDialogue);

            BalloonInteraction.SetActive(!_IsActiveAfterDialogue);
        }



        SetPositionToObject();

    }


}
