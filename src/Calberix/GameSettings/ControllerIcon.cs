/*
 * Shows the icon for one input on a UI Image. A gamepad icon keeps a pair of sprites, index 0 for
 * Xbox and index 1 for PS4, and chooses between them by the current controller. A keyboard icon
 * shows a single sprite and can draw the key name over it. The two-sprite SetIcon only stores the
 * pair. OnEnable then picks one and, for non-keyboard icons, listens for ChangeController so that
 * UpdateIcon can swap the sprite. The pair must be stored before the object is enabled, because
 * OnEnable indexes ControllerSprites directly. A non-null sprite shows the object and its
 * separator, and a null sprite hides both.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UnityEngine.EventSystems;

namespace Calberix.GameSettings
{
    public class ControllerIcon : MonoBehaviour
    {
        /// <summary>
        /// Compared with the preset loop index in SetImageControllerPreset.SetText, so this icon is
        /// filled only while its own preset is being read.
        /// </summary>
        public int PresetIndex;
        /// <summary>
        /// When true, OnEnable and OnDisable skip the sprite pair and the ChangeController
        /// listener, and the icon must be set from outside with the one-sprite SetIcon.
        /// </summary>
        public bool Keyboard;
        public bool Positive;
        public bool Alternative;
        /// <summary>
        /// Action or axis name that SetImageControllerPreset and SetControllerIconPreview look up
        /// to find the bound key.
        /// </summary>
        public string AxisName;
        public Text KeyboardIconText;
        [SerializeField]
        private GameObject Separator;
        /// <summary>
        /// Null until the two-sprite SetIcon runs; slot 0 is the Xbox sprite and slot 1 is the PS4
        /// sprite.
        /// </summary>
        private Sprite[] ControllerSprites;
        /// <summary>
        /// Fetched lazily from this object by whichever of SetIcon or SetText needs it first.
        /// </summary>
        private Image _Img;

        public void SetIcon(Sprite xboxIcon, Sprite ps4Icon)
        {
            ControllerSprites = new Sprite[2];

            ControllerSprites[0] = xboxIcon;
            ControllerSprites[1] = ps4Icon;
        }

        /// <summary>
        /// Shows the given sprite, or hides the whole icon together with its separator when the
        /// sprite is null, so an unbound input leaves no gap marker behind.
        /// </summary>
        public void SetIcon(Sprite icon)
        {
            if (icon != null)
            {
                gameObject.SetActive(true);

                if (!_Img)
                {
                    _Img = GetComponent<Image>();
                }

                _Img.sprite = icon;

                SetSeparator(true);
            }
            else
            {

                gameObject.SetActive(false);

                SetSeparator(false);

            }

        }

        /// <summary>
        /// An empty string hides any existing text object and creates nothing. Any other text
        /// creates the text child on first use, then shows it and sets its text and font.
        /// </summary>
        public void SetText(string text)
        {
            if (text == string.Empty)
            {
                if (KeyboardIconText)
                {
                    KeyboardIconText.gameObject.SetActive(false);
                }

                return;
            }

            if (!KeyboardIconText)
            {
                // Clones the shared text prefab from CalberixBackend so each icon gets its own
                // Text under its Image.
                GameObject go = Instantiate(CalberixBackend.Instance.KeyboardTextObject);
                go.name = "KeyboardText";

                if (!_Img)
                {
                    _Img = GetComponent<Image>();
                }

                go.transform.parent = _Img.transform;
                go.transform.localScale = Vector3.one;

                RectTransform goRect = go.GetComponent<RectTransform>();
                // Zero offsets make the text rect match its anchors exactly, so it covers the icon
                // area set by the prefab's anchors.
                goRect.offsetMin = Vector2.zero;
                goRect.offsetMax = Vector2.zero;

                KeyboardIconText = go.GetComponent<Text>();
            }

            KeyboardIconText.gameObject.SetActive(true);
            KeyboardIconText.text = text;
            // Swaps the font for the one FindFont returns for the current font, so the key name
            // uses the active language's font.
            KeyboardIconText.font = CalberixBackend.Instance.FindFont(KeyboardIconText.font, true);
        }

        private void OnEnable()
        {
            if (!Keyboard)
            {
                // Without a PS4 controller the Xbox sprite at slot 0 is used, and with one the PS4
                // sprite at slot 1.
                if (!TeamUtility.IO.InputAdapter.IsPs4Controller())
                {
                    SetIcon(ControllerSprites[0]);
                }
                else if (TeamUtility.IO.InputAdapter.IsPs4Controller())
                {
                    SetIcon(ControllerSprites[1]);
                }

                if (EventManager.Instance)
                {
                    EventManager.Instance.AddListener<ChangeController>(UpdateIcon);
                }
            }
        }

        private void OnDisable()
        {
            if (!Keyboard && EventManager.Instance)
            {
                EventManager.Instance.RemoveListener<ChangeController>(UpdateIcon);
            }
        }

        /// <summary>
        /// Only Xbox and PS4 controller types change the sprite; any other controller type leaves
        /// the current sprite in place.
        /// </summary>
        private void UpdateIcon(ChangeController e)
        {
            if (e.CtrlType == ControllerType.XboxController)
            {
                SetIcon(ControllerSprites[0]);
            }
            else if (e.CtrlType == ControllerType.PS4Controller)
            {
                SetIcon(ControllerSprites[1]);
            }
        }

        private void SetSeparator(bool enable)
        {
            if (Separator != null)
            {
                Separator.SetActive(enable);
            }
        }

    }

}
