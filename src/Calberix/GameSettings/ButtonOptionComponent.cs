/*
 * Drives a horizontal option selector: while the object is selected, left or right input steps an
 * index through the option objects, repaints each one as normal or selected, plays a cursor sound
 * and marks the setting as changed. Stored values pass through SetValue(object) and Value, which
 * mirror the index when invert is set, so the saved number can run opposite to the on-screen
 * order. Every repaint ends by invoking OnValueChangedAction with the current index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Calberix.GameSettings {
    public class ButtonOptionComponent : MonoBehaviour, IUpdateSelectedHandler, ISelectHandler, IPointerEnterHandler,
        IOptionComponent {
        [SerializeField] private string ButtonOptionID;
        /// <summary>
        /// Index into option of the highlighted entry, kept in display order; Value and the public
        /// setters convert to and from the stored order.
        /// </summary>
        private int Selected;
        [SerializeField] private GameObject[] option;
        [SerializeField] private bool invert;
        [SerializeField] private bool ChangeColor;
        [SerializeField] private Color NormalColor;
        [SerializeField] private Color SelectedColor;
        [SerializeField] private bool SpriteSwap;
        [SerializeField] private Sprite NormalSprite;
        [SerializeField] private Sprite SelectedSprite;
        [SerializeField] private string Info;
        [SerializeField] private Text InfoText;
        [SerializeField] private WwiseManager.UIFX SoundCursorMoving = WwiseManager.UIFX.Cursor_Moving;
        [SerializeField] private WwiseManager.UIFX SoundFail = WwiseManager.UIFX.Cursor_Moving;
        [SerializeField] private bool VideoSetting;
        private bool MadeChange = false;
        [SerializeField] private bool ChangeTextInsideColor;
        [SerializeField] private Color NormalColorText;
        [SerializeField] private Color SelectedColorText;

        public Action<int> OnValueChangedAction;
        /// <summary>
        /// Unscaled seconds since the last step attempt; it keeps counting while Time.timeScale is
        /// zero, so the selector still repeats in a paused menu.
        /// </summary>
        private float TimeDelay;

        void IUpdateSelectedHandler.OnUpdateSelected(BaseEventData eventData) {
            Rewired.Integration.UnityUI.RewiredStandaloneInputModule rewiredStandaloneInputModule =
                EventSystem.current.GetComponent<Rewired.Integration.UnityUI.RewiredStandaloneInputModule>();
            // canMove is read before the increment, so a held direction steps once each time more
            // than 0.1 seconds have gathered; the delay resets on any step attempt, even one
            // blocked at an end.
            bool canMove = TimeDelay > 0.1f;
            TimeDelay += Time.unscaledDeltaTime;
            if (CalberixUtility.GetAxisRawHorizontal() > CalberixUtility.DeadZone && canMove) {
                TimeDelay = 0f;
                // At the last entry the press is swallowed: no wrap, no sound, and MadeChange
                // stays as it was.
                if (Selected < option.Length - 1) {
                    Selected++;
                    WwiseManager.Instance.PlaySFX(SoundCursorMoving);
                    SetValue(Selected);
                    MadeChange = true;
                }
            }
            else if (CalberixUtility.GetAxisRawHorizontal() < -CalberixUtility.DeadZone && canMove) {
                TimeDelay = 0f;
                if (Selected > 0) {
                    Selected--;
                    WwiseManager.Instance.PlaySFX(SoundCursorMoving);
                    SetValue(Selected);
                    MadeChange = true;
                }
            }
        }

        private void OnEnable() {
            // Repaints on each enable and fires OnValueChangedAction with the current index.
            SetValue(Selected);
        }

        /// <summary>
        /// Only the entry at selected gets the selected sprite, colour and text colour while all
        /// others are reset, and each of the three effects applies only when its flag is on.
        /// </summary>
        private void SetValue(int selected) {
            for (int i = 0; i < option.Length; i++) {
                if (i != selected) {
                    if (SpriteSwap) {
                        option[i].GetComponent<Image>().sprite = NormalSprite;
                    }

                    if (ChangeColor) {
                        option[i].GetComponent<Image>().color = NormalColor;
                    }

                    if (ChangeTextInsideColor) {
                        option[i].GetComponentInChildren<Text>().color = NormalColorText;
                    }
                }
                else {
                    if (SpriteSwap) {
                        option[i].GetComponent<Image>().sprite = SelectedSprite;
                    }

                    if (ChangeColor) {
                        option[i].GetComponent<Image>().color = SelectedColor;
                    }

                    if (ChangeTextInsideColor) {
                        option[i].GetComponentInChildren<Text>().color = SelectedColorText;
                    }
                }
            }

            if (OnValueChangedAction != null) OnValueChangedAction(Selected);
        }

        #region Interface function

        public string ID {
            get { return ButtonOptionID; }
        }

        public object Value {
            get {
                if (invert) {
                    // Mirrors the index when invert is on: with three options, Selected 0 is
                    // stored as 2 and Selected 2 as 0.
                    return option.Length - Selected - 1;
                }
                else {
                    return Selected;
                }
            }
        }

        public bool IsVideoSetting {
            get { return VideoSetting; }
        }

        public bool IsMadeChange {
            get { return MadeChange; }
            set { MadeChange = value; }
        }

        /// <summary>
        /// Applies a stored value without setting MadeChange; the value must be a boxed int or the
        /// cast throws InvalidCastException.
        /// </summary>
        public void SetValue(object value) {
            Selected = (int)value;
            if (invert) {
                Selected = option.Length - Selected - 1;
            }

            // Selected is an int, so this call binds to the private SetValue(int) overload that
            // repaints.
            SetValue(Selected);
        }

        /// <summary>
        /// Same conversion as SetValue(object), but it takes an int and flags the option as
        /// changed.
        /// </summary>
        public void ChangeValueSave(int val) {
            Selected = val;
            if (invert) {
                Selected = option.Length - Selected - 1;
            }

            SetValue(Selected);
            MadeChange = true;
        }

        #endregion

        public void SetDetailInfo() {
            InfoText.text = CalberixBackend.Instance.GetLanguageData(Info);
        }

        public void OnSelect(BaseEventData eventData) {
            SetDetailInfo();
        }

        public void OnPointerEnter(PointerEventData evt) {
            SetDetailInfo();
        }
    }
}
