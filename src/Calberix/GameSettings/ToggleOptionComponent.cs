/*
 * A settings toggle that flips on click and marks itself changed. It shows its info text when
 * selected or hovered, and GameSettingHandler reads it through ID, Value and the change flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Calberix.GameSettings
{
    public class ToggleOptionComponent : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IOptionComponent
    {
        [SerializeField]
        private string ToggleID;
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private string Info;
        [SerializeField]
        private Text InfoText;
        [SerializeField]
        private bool VideoSetting;
        private bool MadeChange;

        #region EventTrigger
        /// <summary>
        /// Only a click marks the toggle changed; a value written through SetValue leaves the flag
        /// as it was.
        /// </summary>
        public void OnClick()
        {
            toggle.isOn = !toggle.isOn;
            MadeChange = true;
        }

        #endregion

        #region Functions
        /// <summary>
        /// The value must be a boxed bool, because unboxing any other type throws
        /// InvalidCastException.
        /// </summary>
        public void SetValue(object value)
        {
            toggle.isOn = (bool)value;
        }

        /// <summary>
        /// Info is a language key resolved through CalberixBackend into the shared info text.
        /// </summary>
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

        public void OnPointerEnter(PointerEventData data)
        {
            SetDetailInfo();
        }



        #endregion

        #region Property
        public string ID
        {
            get
            {
                return ToggleID;
            }
        }

        public object Value
        {
            get
            {
                return toggle.isOn;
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

        #endregion

    }
}
