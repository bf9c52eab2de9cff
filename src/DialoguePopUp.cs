using TMPro;

using UnityEngine;

using UnityEngine.UI;

#if UNITY_EDITOR

using UnityEditor;



#endif

using System.Collections;

using System.Collections.Generic;

using DG.Tweening;
using Calberix.core;




public class DialoguePopUp : PopUpObject

{

    private DialoguePopUp.BalloonType _CurrentBalloonType;

    /*

     * Dialogue of this popup

     */

    public TextMeshProUGUI DialogueText;

    /*

     * Name of the character who says the dialogue

     */

    public TextMeshProUGUI NameText;



    private GameObject _TalkingObj1;



    /*

     * Root object

     */

    public RectTransform RootObj;



    /*

     * Widget used to scale the dialoguebox in width and height

     */

    public Image BalloonImage;



    public RectTransform Arrow;

    public GameObject AddShoutPanel;
    public GameObject AddTelepathyPanel;


    private Camera currCamera;



    public int MaxCharInLine = 20;

    public float TestOffsetArrowFlip = 50;
    [System.NonSerialized]
    public bool MustInsideScreen = true;
    [SerializeField]
    private float NormalFadeInDuration = 0.2f;
    [SerializeField]
    private float ShoutFadeInDuration = 0.1f;
    private float FadeInDuration = 0.2f;
    private Vector2 _RefResolution;
    private bool _IsShout;
    private string SettedMessage;
    private bool _IsDieByTime;
    private Tween _AnimMessage;



    public GameObject TalkingObj1
    {
        get
        {
            return _TalkingObj1;
        }
        set
        {
            _TalkingObj1 = value;

            SetPositionToObject();
        }
    }

    public bool IsDieByTime
    {
        get
        {
            return _IsDieByTime;
        }
    }

    void Awake()
    {
        addDialoguerEvents();
        _RefResolution = GetComponentInParent<CanvasScaler>().referenceResolution;

        SetAsNormal(true);

    }

    void OnEnable()
    {
        currCamera = GlobalGameStatus.Instance.MainCamera;

        if (GetComponent<Canvas>() && GetComponent<Canvas>().worldCamera != currCamera)
        {
            GetComponent<Canvas>().worldCamera = currCamera;
        }

        if (NameText)
        {
            NameText.gameObject.SetActive(false);
        }

        PopUpUI.OnEndPopUp -= ClosePopUpObject;
        PopUpUI.OnEndPopUp += ClosePopUpObject;
        SetAsNormal();

    }

    void OnDestroy()
    {
        removeDialoguerEvents();
        PopUpUI.OnEndPopUp -= ClosePopUpObject;

        if (EventManager.Instance)
        {
            if (EventManager.Instance.HasListener<CloseShoutPopUpEvent>(CloseShoutPopUpEventHandler))
            {
                EventManager.Instance.RemoveListener<CloseShoutPopUpEvent>(CloseShoutPopUpEventHandler);
            }

        }

    }


    void LateUpdate()
    {
        if (_TalkingObj1 == null || !_TalkingObj1.activeInHierarchy)
        {
            DisablePopUp();
        }

        if (gameObject.activeInHierarchy)
        {
            SetPositionToObject();
        }
    }

    protected override void ClosePopUpObject(bool choice = true)
    {
        if (_IsDieByTime)
        {
            return;
        }
        base.ClosePopUpObject(choice);

    }


    public void SetPositionToObject()
    {
        if (!_TalkingObj1.gameObject.activeInHierarchy)
        {

            return;
        }




        Vector3 pos = currCamera.WorldToScreenPoint(_TalkingObj1.transform.position);


        Vector3 screenPos = pos;
        if (MustInsideScreen)
        {
            screenPos = ConfirmInsideScreen(pos);
        }

        screenPos.z = 0;


        RootObj.position = screenPos;

        if (screenPos.x > pos.x + TestOffsetArrowFlip * (Screen.width / _RefResolution.x))
        {
            if (Arrow.rotation.y != 0)
            {
                var quat = Arrow.rotation;
                quat.y = 0;
                Arrow.rotation = quat;
            }
        }
        else
        {

            if (Arrow.rotation.y != 180)
            {
                var quat = Arrow.rotation;
                quat.y = 180;
                Arrow.rotation = quat;
            }
        }

    }



    private Vector3 ConfirmInsideScreen(Vector3 screenPos)
    {
        float height = Screen.height,
            width = Screen.width;
        float scaleHeight = height / _RefResolution.y,
            scaleWidth = width / _RefResolution.x;

        float maxOffsetHeight = 1f * scaleHeight, maxOffsetWidth = 1f * scaleWidth;

        float OverScreenPointTopY = screenPos.y + RootObj.rect.height * RootObj.transform.lossyScale.y * (1 - RootObj.pivot.y),
                OverScreenPointTopX = screenPos.x + RootObj.rect.width * RootObj.transform.lossyScale.x * (0.5f),
                OverScreenPointBottomY = screenPos.y - RootObj.rect.height * RootObj.transform.lossyScale.y * RootObj.pivot.y,
                OverScreenPointBottomX = screenPos.x - RootObj.rect.width * RootObj.transform.lossyScale.x * (0.5f);
        Vector3 defaultPos = screenPos;
        Vector2 arrow = new Vector2();

        bool[] completedChecks = new bool[4];

        if (CheckPointInsideScreenHeight(OverScreenPointTopY))
        {
            completedChecks[0] = true;
        }
        if (CheckPointInsideScreenWidth(OverScreenPointTopX))
        {
            completedChecks[1] = true;
        }
        if (CheckPointInsideScreenHeight(OverScreenPointBottomY))
        {
            completedChecks[2] = true;
        }
        if (CheckPointInsideScreenWidth(OverScreenPointBottomX))
        {
            completedChecks[3] = true;
        }
        for (int i = 0; i < completedChecks.Length; i++)
        {
            if (!completedChecks[i])
            {
                switch (i)
                {
                    case 0:
                        if (OverScreenPointTopY < 0)
                        {
                            screenPos.y = 0 + maxOffsetHeight + RootObj.rect.height * scaleHeight * RootObj.pivot.y;
                        }
                        else if (OverScreenPointTopY > height)
                        {
                            screenPos.y = height - maxOffsetHeight - RootObj.rect.height * scaleHeight * (1 - RootObj.pivot.y);
                        }
                        completedChecks[2] = true;
                        break;
                    case 1:
                        if (OverScreenPointTopX < 0)
                        {
                            screenPos.x = 0 + maxOffsetWidth + RootObj.rect.width * scaleWidth * 0.5f;
                        }
                        else if (OverScreenPointTopX > width)
                        {
                            screenPos.x = width - maxOffsetWidth - RootObj.rect.width * scaleWidth * 0.5f;
                        }
                        arrow.x = screenPos.x - defaultPos.x;
                        completedChecks[3] = true;

                        break;
                    case 2:
                        if (OverScreenPointBottomY < 0)
                        {
                            screenPos.y = 0 + maxOffsetHeight + RootObj.rect.height * scaleHeight * RootObj.pivot.y;
                        }
                        else if (OverScreenPointBottomY > height)
                        {
                            screenPos.y = height - maxOffsetHeight - RootObj.rect.height * scaleHeight * RootObj.pivot.y;
                        }
                        break;
                    case 3:
                        if (OverScreenPointBottomX < 0)
                        {
                            screenPos.x = 0 + maxOffsetWidth + RootObj.rect.width * scaleWidth * 0.5f;
                        }
                        else if (OverScreenPointBottomX > width)
                        {
                            screenPos.x = width - maxOffsetWidth - RootObj.rect.width * scaleWidth * 0.5f;
                        }
                        arrow.x = screenPos.x - defaultPos.x;
                        break;

                }
            }
        }
        if (arrow.x != 0)
        {
            float sign = -1f * (arrow.x / Mathf.Abs(arrow.x));
            arrow.x = sign * Mathf.Clamp(Mathf.Abs(arrow.x), 0, RootObj.rect.width * 0.5f - 15f);
        }
        arrow.y = Arrow.anchoredPosition.y + arrow.y;
        Arrow.anchoredPosition = arrow;

        return screenPos;
    }


    private bool CheckPointInsideScreenWidth(float x)
    {
        if (x > 0 && x < Screen.width)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private bool CheckPointInsideScreenHeight(float y)
    {
        if (y > 0 && y < Screen.height)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void addDialoguerEvents()
    {
        _IsDieByTime = false;
        if (Dialoguer.events != null)
        {
            Dialoguer.events.onWindowClose += new DialoguerEvents.WindowCloseHandler(onDialogueWindowCloseHandler);
        }
    }

    public void removeDialoguerEvents()
    {
        if (Dialoguer.events != null)
        {
            Dialoguer.events.onWindowClose -= new DialoguerEvents.WindowCloseHandler(onDialogueWindowCloseHandler);
        }
    }

    void onDialogueTextPhaseHandler(DialoguerTextData data)
    {
        SetMessage(data.text);



        if (!string.IsNullOrEmpty(data.name))
        {
            SetName(data.name);
            if (NameText)
            {
                NameText.gameObject.SetActive(true);
            }
        }
        else
        {
            NameText.gameObject.SetActive(false);
        }

        if (Dialoguer.GetGlobalBoolean(2) == true)
        {
            DestroyPopUp(true);
        }
    }



    void onDialogueWindowCloseHandler()

    {

        ClosePopUp();

    }



    public void SetMessage(string message)

    {
        string langMub = message;

        SettedMessage = message;

        if (DialogueText)

        {

            DialogueText.text = message;
            DialogueText.font = CalberixBackend.Instance.FindFont(DialogueText.font);


        }

        if (_AnimMessage != null)
        {
            DOTween.Kill(_AnimMessage);
        }

        RootObj.localScale = Vector3.zero;
        _AnimMessage = RootObj.DOScale(Vector3.one, FadeInDuration);

    }



    public void SetName(string name)

    {

        if (NameText)

        {

            if (string.IsNullOrEmpty(name))

            {

                NameText.gameObject.SetActive(false);



            }

            else

            {

                NameText.gameObject.SetActive(true);

                NameText.font = CalberixBackend.Instance.FindFont(NameText.font);


                string lang = CalberixBackend.Instance.GetLanguageData(name);

                NameText.text = lang;



                if (NameText.text.Length > 20)

                {

                    NameText.text = NameText.text.Insert(20, "\n ");



                }

            }







        }



    }

    public void SetAsShout(bool isForceChange = false)
    {
        if (_CurrentBalloonType != BalloonType.Shout || isForceChange)
        {
            AddShoutPanel.SetActive(true);
            AddTelepathyPanel.SetActive(false);

            _CurrentBalloonType = BalloonType.Shout;
        }

        FadeInDuration = ShoutFadeInDuration;
    }

    public void SetAsNormal(bool isForceChange = false)
    {
        if (_CurrentBalloonType != BalloonType.Normal || isForceChange)
        {
            AddShoutPanel.SetActive(false);
            AddTelepathyPanel.SetActive(false);
            _CurrentBalloonType = BalloonType.Normal;
        }

        FadeInDuration = NormalFadeInDuration;
    }

    public void SetAsMind()
    {
        FadeInDuration = NormalFadeInDuration;
    }

    public void SetAsTelepathy(bool isForceChange = false)
    {
        if (_CurrentBalloonType != BalloonType.Telepathy || isForceChange)
        {
            AddShoutPanel.SetActive(false);
            AddTelepathyPanel.SetActive(true);
            _CurrentBalloonType = BalloonType.Telepathy;
        }

        FadeInDuration = NormalFadeInDuration;
    }

    public void SetAsShoutingDialogue()
    {
        _IsShout = true;
        EventManager.Instance.AddListener<CloseShoutPopUpEvent>(CloseShoutPopUpEventHandler);
    }

    private void CloseShoutPopUpEventHandler(CloseShoutPopUpEvent e)
    {
        if (e.ShoutDialogue.Equals(SettedMessage))
        {
            DisableThisPopUp(true);
        }
    }

    public void SetLiveTime(float liveTime)
    {
        _IsDieByTime = true;
        Invoke("HideByTime", liveTime);
    }


    IEnumerator WaitToDie(float liveTime)
    {
        yield return new WaitForSeconds(liveTime);
        DestroyThisPopUp(true);
    }
    void DieByTime()
    {
        if (gameObject)
        {
            DestroyThisPopUp(true);
        }
    }

    void HideByTime()
    {
        if (gameObject)
        {
            DisableThisPopUp(true);
        }
    }


    public enum BalloonType
    {
        Normal,
        Shout,
        Mind,
        Telepathy
    }

}
