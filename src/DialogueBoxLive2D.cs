using UnityEngine;

using UnityEngine.Analytics;

#if UNITY_CRASH_LOG

using UnityEngine.CrashLog;

#endif



#if UNITY_EVENTS_1_0_0

using UnityEngine.Events;

#else

using UnityEngine.Events;

#endif


using TMPro;

using UnityEngine.UI;



//CLASS DEFINITION

public class DialogueBoxLive2D : MonoBehaviour {



    [SerializeField] Image BoxImage;
    [SerializeField] TextMeshProUGUI NameText;
    [SerializeField] TextMeshProUGUI MessageText;

    [SerializeField] Sprite NormalBox;
    [SerializeField] Sprite TelephatyBox;

    [SerializeField] GameObject AddShoutPanel;


    [SerializeField] Calberix.UI.ScrollController ScrollerController;
    private int _ContentCount;
    private int _TopIndex = 1;
    private int _BotIndex = 1;
    private int _NumberOfStep;
    private InputTimer timer = new InputTimer(BaseEnum.Orientation.Vertical, 7f);

    private bool _IsScrollerReady;
    private bool _UseScroll;

    public void SetAsNormal()
    {
        BoxImage.sprite = NormalBox;
        if (AddShoutPanel)
        {
            AddShoutPanel.SetActive(false);
        }
    }

    public void SetAsTelephaty()
    {
        BoxImage.sprite = TelephatyBox;
        if (AddShoutPanel)
        {
            AddShoutPanel.SetActive(false);
        }
    }

    public void SetAsShout()
    {
        BoxImage.sprite = NormalBox;
        if (AddShoutPanel)
        {
            AddShoutPanel.SetActive(true);
        }
    }

    public void SetData(string name, string message)
    {
        SetName(name);
        SetMessage(message);
    }
    private void SetName(string name)
    {
        if (NameText)
        {
            NameText.text = name;
        }
    }

    private void SetMessage(string msg)
    {
        if (MessageText)
        {
            MessageText.text = msg;
        }
    }
}
