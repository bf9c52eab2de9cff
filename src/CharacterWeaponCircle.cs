/*
 * Colors a ring of weapon damage-type boxes for one weapon. On first use each box gets the colors
 * and one damage type; after that each call marks the weapon's StrongerTo box strong, its WeakerTo
 * box weak and the rest neutral.
 */
using UnityEngine;
using System;
using Calberix.core;

public class CharacterWeaponCircle : MonoBehaviour {

    [SerializeField]
    private Color StrongerColor = new Color(1, 0, 0, 1); //Red
    [SerializeField]
    private Color WeakerColor = new Color(0, 0, 1, 1); //Blue
    [SerializeField]
    private Color NeutralColor = new Color(1, 1, 1, 1); //White

    public Calberix.UI.CharacterTypeBox[] _WeaponDamageBox;
    private bool _Init = false;

    private void Initiate()
    {
        for (int a = 0; a < _WeaponDamageBox.Length; a++)
        {
            _WeaponDamageBox[a].StrongColor = StrongerColor;
            _WeaponDamageBox[a].WeakColor = WeakerColor;
            _WeaponDamageBox[a].NeutralColor = NeutralColor;
        }
        int count = 0;
        // Types are handed out in enum order with None skipped, so the array needs at least as
        // many boxes as non-None damage types.
        foreach (Weapon.DamageType type in Enum.GetValues(typeof(Weapon.DamageType)))
        {
            if (type == Weapon.DamageType.None) { continue; }
            _WeaponDamageBox[count].SetType(type);
            count++;
        }
        _Init = true;
    }

    public void DefineWeaponCircle(Weapon weapon)
    {
        if (!_Init)
        {
            Initiate();
        }
        for (int a = 0; a < _WeaponDamageBox.Length; a++)
        {
            // The cast requires every box in the array to be a WeaponTypeBox.
            var wepBox = (Calberix.UI.WeaponTypeBox)_WeaponDamageBox[a];
            if (wepBox.DamageType != weapon.StrongerTo && wepBox.DamageType != weapon.WeakerTo)
            {
                _WeaponDamageBox[a].SetNeutral();
            }
            else if (wepBox.DamageType == weapon.StrongerTo)
            {
                _WeaponDamageBox[a].SetStrong();
            }
            else if (wepBox.DamageType == weapon.WeakerTo)
            {
                _WeaponDamageBox[a].SetWeak();
            }
        }
    }
}
