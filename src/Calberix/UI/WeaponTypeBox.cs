/*
 * Draws a damage-type box: Box is tinted with the inherited strong, weak or neutral colour, and
 * SetType stores the damage type and shows its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Calberix.UI
{
    public class WeaponTypeBox : CharacterTypeBox
    {
        public Image Box;

        public Image DamageSprite;

        public Weapon.DamageType DamageType;

        public override void SetStrong()
        {
            Box.color = StrongColor;
        }

        public override void SetWeak()
        {
            Box.color = WeakColor;
        }

        public override void SetNeutral()
        {
            Box.color = NeutralColor;
        }

        public override void SetType(object newType)
        {
            DamageType = (Weapon.DamageType)(int)newType;
            // The sprite key is "Weapon" followed by the enum member's name; an int value with no
            // named member gives its digits instead.
            DamageSprite.sprite = CalberixBackend.Instance.GetSpriteData("Weapon" + DamageType.ToString());
        }


    }
}
