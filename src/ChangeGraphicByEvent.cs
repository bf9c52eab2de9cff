/*
 * Applies one visual change to a set of UI targets when the event chosen in ChgEventType arrives:
 * hiding or showing objects, recoloring graphics, or swapping image sprites. Lifecycle and
 * EventSystem callbacks each compare their event with ChgEventType and, on a match, run Process,
 * which dispatches on ChangeGraphicType. With mouse support on, pointer enter and exit also count
 * as select and deselect. Nothing here reverts a change; each matching event simply applies it
 * again.
 */
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChangeGraphicByEvent : MonoBehaviour, IPointerExitHandler, ISubmitHandler, ICancelHandler, IEventSystemHandler, IPointerEnterHandler, IDeselectHandler, ISelectHandler
{
    public enum ProcessType
    {
        Hide,
        Show,
        ChangeColor,
        ChangeSprite
    }
    [System.Serializable]
    public class ImageAndSprite
    {
        public Image TargetImage;
        public Sprite TargetSprite;
        /// <summary>
        /// When true the sprite goes to overrideSprite, which the Image draws in place of sprite,
        /// and sprite itself is left untouched.
        /// </summary>
        public bool AsOverrideSprite;
    }

    public BaseEnum.EventType ChgEventType;
    public ProcessType ChangeGraphicType;

    public Color TargetColor;
    public MaskableGraphic[] TargetGraphics;
    [Header("Only Used if change graphic type is ChangeSprite")]
    public ImageAndSprite[] TargetImages;

    [Header("Only Used if change graphic type is Hide or Show and the object don't have graphic component")]
    public GameObject[] TargetObject;

    private void Process()
    {
        switch (ChangeGraphicType)
        {
            case ProcessType.Hide:
                Hide();
                break;
            case ProcessType.Show:
                Show();
                break;
            case ProcessType.ChangeColor:
                ChangeColor();
                break;
            case ProcessType.ChangeSprite:
                ChangeSprite();
                break;
        }
    }

    private void Hide()
    {
        // Hide switches off the whole GameObject of each graphic, not just its Graphic component,
        // so its children disappear too.
        for (int i = 0; i < TargetGraphics.Length; i++)
        {
            TargetGraphics[i].gameObject.SetActive(false);
        }

        // TargetObject covers objects without a Graphic; an empty array skips this loop.
        if (TargetObject.Length > 0)
        {
            for (int i = 0; i < TargetObject.Length; i++)
            {
                TargetObject[i].SetActive(false);
            }
        }
    }

    private void Show()
    {
        for (int i = 0; i < TargetGraphics.Length; i++)
        {
            TargetGraphics[i].gameObject.SetActive(true);
        }

        if (TargetObject.Length > 0)
        {
            for (int i = 0; i < TargetObject.Length; i++)
            {
                TargetObject[i].SetActive(true);
            }
        }
    }

    private void ChangeColor()
    {
        for (int i = 0; i < TargetGraphics.Length; i++)
        {
            // Only TargetGraphics are recolored in this mode; TargetObject entries are ignored.
            TargetGraphics[i].color = TargetColor;
        }
    }

    private void ChangeSprite()
    {
        for (int i = 0; i < TargetImages.Length; i++)
        {
            // Each branch writes only when the sprite differs, so repeated events do not reassign
            // the same sprite.
            if (TargetImages[i].AsOverrideSprite)
            {
                if (TargetImages[i].TargetImage.overrideSprite != TargetImages[i].TargetSprite)
                {
                    TargetImages[i].TargetImage.overrideSprite = TargetImages[i].TargetSprite;
                }
            }
            else
            {
                if (TargetImages[i].TargetImage.sprite != TargetImages[i].TargetSprite)
                {
                    TargetImages[i].TargetImage.sprite = TargetImages[i].TargetSprite;
                }
            }
        }
    }

    void OnEnable()
    {
        if (ChgEventType == BaseEnum.EventType.OnEnable)
        {
            Process();
        }
    }

    void OnDisable()
    {
        // A component set to OnDeselect also processes when it is deactivated, so it fires both on
        // deselection and on disable.
        if (ChgEventType == BaseEnum.EventType.OnDisable || ChgEventType == BaseEnum.EventType.OnDeselect)
        {
            Process();
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (ChgEventType == BaseEnum.EventType.OnSelect)
        {
            Process();
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (ChgEventType == BaseEnum.EventType.OnDeselect)
        {
            Process();
        }
    }

    public void OnCancel(BaseEventData eventData)
    {
        if (ChgEventType == BaseEnum.EventType.OnCancel)
        {
            Process();
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // Submit events are handled by the OnClick setting.
        if (ChgEventType == BaseEnum.EventType.OnClick)
        {
            Process();
        }
    }

    //Mouse
    public void OnPointerEnter(PointerEventData eventData)
    {
        // When GameSetting.MouseSupport is on, hovering counts as selecting, so an OnSelect
        // component also reacts to the pointer.
        if (ChgEventType == BaseEnum.EventType.OnPointerEnter || (ChgEventType == BaseEnum.EventType.OnSelect && GameSetting.MouseSupport))
        {
            Button thisBtn = GetComponent<Button>();

            // The change runs when there is no Button or when the Button is interactable. Hovering
            // a non-interactable button changes nothing.
            if (!thisBtn || thisBtn.interactable)
            {
                Process();
            }
        }
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        // Pointer exit mirrors pointer enter: OnDeselect components react to it when mouse support
        // is on, but no interactable check is made here.
        if (ChgEventType == BaseEnum.EventType.OnPointerExit || (ChgEventType == BaseEnum.EventType.OnDeselect && GameSetting.MouseSupport))
        {
            Process();
        }
    }

    /// <summary>
    /// Runs the configured change whatever ChgEventType is set to.
    /// </summary>
    public void ForceProcess()
    {
        Process();
    }
}
