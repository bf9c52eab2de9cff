/*
 * On trigger, calls PutWeaponDefault on the owner's WeaponSlots when Equip is set, otherwise
 * UnequipAllWeapon; the component is looked up once in OnInit.
 */
using UnityEngine;

#region Namespaces
using Flux;
#endregion

namespace Flux
{
    [FEvent("Character/Equip Weapon")]
    public class EquipWeaponEvent : FEvent
    {
        #region Members
        public bool Equip = false;
        private WeaponSlots _WeaponSlot;
        #endregion
        #region FEvent
        protected override void OnTrigger(float timeSinceTrigger)
        {
            // Owners without a WeaponSlots component leave this field null, so the trigger then
            // does nothing.
            if (_WeaponSlot != null)
            {
                if (Equip)
                {
                    _WeaponSlot.PutWeaponDefault();
                }
                else
                {
                    _WeaponSlot.UnequipAllWeapon();
                }
            }
        }

        protected override void OnInit()
        {
            _WeaponSlot = Owner.GetComponent<WeaponSlots>();
        }
        #endregion
    }
}
