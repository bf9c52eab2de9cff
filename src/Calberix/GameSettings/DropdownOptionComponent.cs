/*
 * Wraps a UI Dropdown as a settings option whose value is the dropdown index. Clicking opens the
 * list, attaches a selection sound to each entry and paints the owning button in its highlighted
 * colour until ResetColor restores it. lastValue keeps the index from the moment of the click so
 * DropdownComponentOnHide can tell whether the choice changed.
 */
using Calberix.core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Calberix.GameSettings {
    public class DropdownOptionComponent : MonoBehaviour, ISelectHandler, IPointerEnterHandler,
        IOptionComponent {
        [SerializeField] private string DropdownID;
        [SerializeField] private Dropdown dropdown;
        [SerializeField] private string Info;
        [SerializeField] private Text InfoText;
        [SerializeField] private bool VideoSetting;
        private bool MadeChange = false;
        public int lastValue;

        [SerializeField] private Button ThisButton;
        private Color NormalColor;
        /// <summary>
        /// Guards a one-time capture of the button's original normal colour; without it, a later
        /// enable could record the highlighted colour that SetSelectedColor put there.
        /// </summary>
        private bool GetNormalColor;

        private void Start() {
            if (!GetNormalColor) {
                NormalColor = ThisButton.colors.normalColor;
                GetNormalColor = true;
            }
        }

        #region Interface function

        private void OnEnable() {
            if (!GetNormalColor) {
                NormalColor = ThisButton.colors.normalColor;
                GetNormalColor = true;
            }

            ResetColor();
        }

        public void OnClick() {
            lastValue = dropdown.value;
            dropdown.Show();
            SetOption();
            SetSelectedColor();
        }

        /// <summary>
        /// Expects Show to have created the list as the fourth child of the dropdown; if there are
        /// fewer children, nothing is attached.
        /// </summary>
        private void SetOption() {
            if (dropdown.transform.childCount > 3) {
                Transform dropdownList = dropdown.transform.GetChild(3);
                if (dropdownList.childCount > 0) {
                    Toggle[] ToggleDrop = dropdownList.GetChild(0).gameObject.GetComponentsInChildren<Toggle>();

                    for (int i = 0; i < ToggleDrop.Length; i++) {
                        ToggleDrop[i].gameObject.AddComponent<DropdownOptionSound>();
                    }
                }
            }
        }

        private void SetSelectedColor() {
            // ColorBlock is a struct, so it is copied, edited and assigned back for the change to
            // reach the button.
            ColorBlock color = ThisButton.colors;
            color.normalColor = color.highlightedColor;
            ThisButton.colors = color;
        }

        public void ResetColor() {
            ColorBlock color = ThisButton.colors;
            color.normalColor = NormalColor;
            ThisButton.colors = color;
        }

        public string ID {
            get { return DropdownID; }
        }

        public object Value {
            get { return dropdown.value; }
        }

        public bool IsVideoSetting {
            get { return VideoSetting; }
        }

        public bool IsMadeChange {
            get { return MadeChange; }
            set { MadeChange = value; }
        }

        /// <summary>
        /// Sets the dropdown index directly and leaves MadeChange untouched; the value must be a
        /// boxed int.
        /// </summary>
        public void SetValue(object value) {
            dropdown.value = (int)value;
        }

        #endregion

        public void SetDetailInfo() {
            if (InfoText != null) {
                InfoText.text = CalberixBackend.Instance.GetLanguageData(Info);
            }
        }

        public void OnSelect(BaseEventData eventData) {
            SetDetailInfo();
        }

        public void OnPointerEnter(PointerEventData eventData) {
            SetDetailInfo();
        }
    }
}
