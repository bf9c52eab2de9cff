/*
 * A settings slider driven by horizontal input while selected. It steps by Speed / maxValue at
 * most once per 0.2 seconds of unscaled time, and marks itself changed on each step. Volume
 * sliders apply the new level right away. Like the other option components, it shows its info text
 * when selected or hovered, and GameSettingHandler reads it through ID, Value and the change flag.
 */
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Calberix.GameSettings
{
    public class SliderOptionComponent : MonoBehaviour, IUpdateSelectedHandler, ISelectHandler, IPointerEnterHandler, IOptionComponent
    {
        [SerializeField]
        private string SliderID;
        /// <summary>
        /// Each step moves the value by Speed / maxValue; for example, Speed 10 with maxValue 100
        /// gives 0.1 per step.
        /// </summary>
        [SerializeField]
        private float Speed;
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private string Info;
        [SerializeField]
        private Text InfoText;
        [SerializeField]
        private bool VideoSetting;
        private bool MadeChange;

        [SerializeField]
        private bool isVolumeSetting;
        [SerializeField]
        private WwiseManager.SoundType SoundType;

        [SerializeField]
        private WwiseManager.UIFX SoundCursorMoving = WwiseManager.UIFX.Cursor_Moving;
        [SerializeField]
        private WwiseManager.UIFX SoundFail = WwiseManager.UIFX.Cursor_Moving;
        /// <summary>
        /// Unscaled seconds since the last step; it builds while the slider is selected and resets
        /// to 0 on each step.
        /// </summary>
        private float TimeDelay;

        void IUpdateSelectedHandler.OnUpdateSelected(BaseEventData eventData)
        {
            RewiredStandaloneInputModule rewiredStandaloneInputModule = 
                EventSystem.current.GetComponent<RewiredStandaloneInputModule>();

            // The check uses the time before this frame is added, and unscaled time keeps stepping
            // while Time.timeScale is 0.
            bool CanDoInput = TimeDelay > 0.2f;
            TimeDelay += Time.unscaledDeltaTime;
            if (CalberixUtility.GetAxisRawHorizontal() > CalberixUtility.DeadZone && CanDoInput)
            {
                TimeDelay = 0;
                // The move sound plays only when there is room to move; the value is still
                // assigned, and Slider clamps it to its range.
                if (slider.value < slider.maxValue)
                {
                    WwiseManager.Instance.PlaySFX(SoundCursorMoving);
                }
                slider.value += Speed / slider.maxValue;
                MadeChange = true;
                // The volume changes live; GameSettingHandler.Exit restores the saved levels
                // through LoadSound.
                if (isVolumeSetting)
                {
                    SetVolume();
                }
            }
            else if(CalberixUtility.GetAxisRawHorizontal() < -CalberixUtility.DeadZone && CanDoInput)
            {
                TimeDelay = 0;
                if (slider.value > slider.minValue)
                {
                    WwiseManager.Instance.PlaySFX(SoundCursorMoving);
                }
                slider.value -= Speed / slider.maxValue;
                MadeChange = true;
                if (isVolumeSetting)
                {
                    SetVolume();
                }
            }
        }

        public string ID
        {
            get
            {
                return SliderID;
            }
        }

        public object Value
        {
            get
            {
                return slider.value;
            }
        }

        public bool IsVideoSetting
        {
            get { return VideoSetting; }
        }

        public bool IsMadeChange
        {
            get
            {
                return MadeChange;
            }
            set
            {
                MadeChange = value;
            }
        }

        #region Functions

        /// <summary>
        /// The value must be a boxed float, because unboxing any other type throws
        /// InvalidCastException. Setting the value this way does not mark the slider changed.
        /// </summary>
        public void SetValue(object value)
        {
            slider.value = (float)value;
        }

        /// <summary>
        /// The SoundType value is used as the volume channel index passed to GameSetting.SetVolume.
        /// </summary>
        private void SetVolume()
        {
            GameSetting.SetVolume((int)SoundType, slider.value);
        }

        public void SetDetailInfo()
        {
            InfoText.text = CalberixBackend.Instance.GetLanguageData(Info, true);
        }

        #endregion

        #region EventSystem
        public void OnSelect(BaseEventData eventData)
        {
            SetDetailInfo();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            SetDetailInfo();
        }

        #endregion
    }
}
