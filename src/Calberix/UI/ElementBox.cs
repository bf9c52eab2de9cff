/*
 * Element indicator made of two half boxes and an icon. The two halves are painted the same for
 * strong, weak or neutral, and split left strong and right weak for the combined case.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Calberix.UI
{
    public class ElementBox : CharacterTypeBox
    {
        public Image HalfLeftBox;
        public Image HalfRightBox;
        public Image ElementSprite;
        public Element ThisElement;

        #region Implement Command Button Color Handler
        public override void SetStrong()
        {
            HalfLeftBox.color = StrongColor;
            HalfRightBox.color = StrongColor;
        }
        public override void SetWeak()
        {
            HalfLeftBox.color = WeakColor;
            HalfRightBox.color = WeakColor;
        }
        public override void SetStrongWeak()
        {
            HalfLeftBox.color = StrongColor;
            HalfRightBox.color = WeakColor;
        }
        public override void SetNeutral()
        {
            HalfLeftBox.color = NeutralColor;
            HalfRightBox.color = NeutralColor;
        }
        public override void SetType(object newType)
        {
            ThisElement = (Element)newType;
            // The sprite key is "Element" followed by the enum member's name, so the sprite data
            // needs one entry for each element name.
            ElementSprite.sprite = CalberixBackend.Instance.GetSpriteData("Element" + ThisElement);
        }
        #endregion
    }
}
