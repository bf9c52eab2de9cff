/*
 * Fills an enemy info panel for an encounter battler. It shows the name, first element, base
 * weapon type, an encounter-type icon and the health fill, plus weak and resist rows for weapon
 * type and element and extra resist slots. Set is the entry point and calls the private setters in
 * a fixed order after filling the name and type fields. Each text gets its font through
 * CalberixBackend.FindFont, and each icon comes from GetSpriteData with a key made of a prefix
 * plus an enum name. OnEnable hides all ResistData slots each time the panel is shown.
 */
using Calberix.core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Calberix.battle
{
    public class InfoBar : MonoBehaviour
    {
        public Outline Outline;
        public Text Name;
        public Image Element;
        public Image WeaponType;
        public Text WeaponTypeText;
        public Text ElementText;
        public Image EncounterType;
        public Image EncounterHpBar;
        private float _HpMax;
        public BuffBar BuffArea;
        public WeakStatus weakStatus;
        public ResistStatus resistStatus;
        /// <summary>
        /// Both OnEnable and SetAdditionalResist index these slots, and each entry's ResistData
        /// object must be assigned.
        /// </summary>
        public ResistEncounter[] ResistData;
        public float timeToDestroy = 2.0f;

        [System.Serializable]
        public class PercentageColor
        {
            public float Percentage;
            public Color Color;
        }

        [System.Serializable]
        public class ResistEncounter
        {
            public GameObject ResistData;
            public Image ImageResist;
        }

        /// <summary>
        /// Runs on every enable, so a reused panel starts with every extra resist slot hidden.
        /// </summary>
        void OnEnable()
        {
            for (int i = 0; i < ResistData.Length; i++)
            {
                ResistData[i].ResistData.SetActive(false);
            }
        }

        [System.Serializable]
        public class WeakStatus
        {
            public Image WeakWeaponImage;
            public Image WeakElementImage;
            public Text WeakWeaponText;
            public Text WeakElementText;
        }

        [System.Serializable]
        public class ResistStatus
        {
            public Image ResistWeaponImage;
            public Image ResistElementImage;
            public Text ResistWeaponText;
            public Text ResistElementText;
        }
        
        /// <summary>
        /// target.Character must be an Encounter, because each as-cast below yields null otherwise
        /// and the member access throws NullReferenceException. EncounterElements.Elements needs at
        /// least one entry, since only index 0 is read.
        /// </summary>
        public void Set(Battler target, Battler attacker, bool isPhysical, bool isMagic, Element magicElement)
        {
            Name.font = CalberixBackend.Instance.FindFont(Name.font);
            Name.text = CalberixBackend.Instance.GetLanguageData(target.Character.name);
            var encounterElementType = (target.Character as Encounter).EncounterElements.Elements[0].GetElementName();
            Element.sprite = CalberixBackend.Instance.GetSpriteData("Element" + (target.Character as Encounter).EncounterElements.Elements[0].ToString());
            WeaponType.sprite = CalberixBackend.Instance.GetSpriteData("Weapon" + (target.Character as Encounter).BaseWeapon.Type.ToString());
            WeaponTypeText.font = CalberixBackend.Instance.FindFont(WeaponTypeText.font);
            WeaponTypeText.text = (target.Character as Encounter).BaseWeapon.Type.GetWeaponTypeName();
            ElementText.font = CalberixBackend.Instance.FindFont(ElementText.font);
            ElementText.text = encounterElementType;
            SetSpriteEncounterType(target);
            // The battler's BuffBar is optional, and CheckBuffBlink runs only when one is present.
            if (target.BuffBar != null)
                target.BuffBar.CheckBuffBlink();
            SetEncounterHealth(target);
            SetStatusElement(target);
            SetStatusWeaponType(target);
            SetAdditionalResist(target);
        }

        IEnumerator DestroyAps()
        {
            yield return new WaitForSeconds(timeToDestroy);
            gameObject.DestroyBattleAPS();
        }

        /// <summary>
        /// Anti-physical encounters hide both weapon rows and fall back to DamageType.None, so the
        /// icons load the "WeaponNone" key and the texts are cleared. Otherwise the rows show the
        /// weapon's WeakerTo and StrongerTo.
        /// </summary>
        private void SetStatusWeaponType(Battler bat)
        {
            Weapon.DamageType tmpWeak;
            Weapon.DamageType tmpStrong;

            if (bat.Character.IsAntiPhysical)
            {
                // Rows are toggled through the parent of each text object, not the text itself.
                this.resistStatus.ResistWeaponText.transform.parent.gameObject.SetActive(false);
                this.weakStatus.WeakWeaponText.transform.parent.gameObject.SetActive(false);
                tmpWeak = Weapon.DamageType.None;
                tmpStrong = Weapon.DamageType.None;
                this.resistStatus.ResistWeaponText.text = string.Empty;
                this.weakStatus.WeakWeaponText.text = string.Empty;

            }
            else
            {
                this.resistStatus.ResistWeaponText.transform.parent.gameObject.SetActive(true);
                this.weakStatus.WeakWeaponText.transform.parent.gameObject.SetActive(true);
                 tmpWeak = bat.Character.Weapon().WeakerTo;
                 tmpStrong = bat.Character.Weapon().StrongerTo;
                this.resistStatus.ResistWeaponText.font = CalberixBackend.Instance.FindFont(this.resistStatus.ResistWeaponText.font);
                this.resistStatus.ResistWeaponText.text = tmpStrong.GetWeaponTypeName();
                this.weakStatus.WeakWeaponText.font = CalberixBackend.Instance.FindFont(this.weakStatus.WeakWeaponText.font);
                this.weakStatus.WeakWeaponText.text = tmpWeak.GetWeaponTypeName();

            }

            // These lines run in both branches, so the icons are assigned even for hidden rows.
            this.weakStatus.WeakWeaponImage.sprite = CalberixBackend.Instance.GetSpriteData("Weapon" + tmpWeak.ToString());
            this.resistStatus.ResistWeaponImage.sprite = CalberixBackend.Instance.GetSpriteData("Weapon" + tmpStrong.ToString());
        }

        /// <summary>
        /// Anti-magic encounters hide both element rows and use Element.None as the weakness. The
        /// resist element is Stronger unless it equals that weakness, in which case it becomes
        /// None.
        /// </summary>
        private void SetStatusElement(Battler bat)
        {
            var element = (bat.Character as Encounter).EncounterElements;
            Element tmpElement;
            if (bat.Character.IsAntiMagic)
            {
                this.resistStatus.ResistElementImage.transform.parent.gameObject.SetActive(false);
                this.weakStatus.WeakElementImage.transform.parent.gameObject.SetActive(false);
                tmpElement = global::Element.None;

            }
            else
            {
                this.resistStatus.ResistElementImage.transform.parent.gameObject.SetActive(true);
                this.weakStatus.WeakElementImage.transform.parent.gameObject.SetActive(true);
                 tmpElement = element.Weakness;
            }
            // Example: Weakness and Stronger set to the same element give a weak icon for that
            // element, an "ElementNone" resist icon and an empty resist text.
            var tmpStrong = element.Stronger == tmpElement ? global::Element.None : element.Stronger;
            this.weakStatus.WeakElementImage.sprite = CalberixBackend.Instance.GetSpriteData("Element" + tmpElement.ToString());
            this.resistStatus.ResistElementImage.sprite = CalberixBackend.Instance.GetSpriteData("Element" + tmpStrong.ToString());
            if (tmpElement != global::Element.None)
            {
                this.weakStatus.WeakElementText.font = CalberixBackend.Instance.FindFont(this.weakStatus.WeakElementText.font);
                this.weakStatus.WeakElementText.text = tmpElement.GetElementName();
            }
            else
            {
                this.weakStatus.WeakElementText.text = string.Empty;
            }
            if (tmpStrong.ToString() != "None")
            {
                this.resistStatus.ResistElementText.text = tmpStrong.GetElementName();
                this.resistStatus.ResistElementText.font = CalberixBackend.Instance.FindFont(this.resistStatus.ResistElementText.font);
            }
            else
            {
                this.resistStatus.ResistElementText.text = string.Empty;
            }
        }

        /// <summary>
        /// The first matching flag wins, in the order flying, anti-magic, anti-physical, else
        /// beast; e.g. a flying anti-magic encounter shows the IsFlying sprite.
        /// </summary>
        private void SetSpriteEncounterType(Battler encBattler)
        {
            if (encBattler.Character.IsFlying)
            {
                this.EncounterType.sprite = CalberixBackend.Instance.GetSpriteData("IsFlying");
            }
            else if (encBattler.Character.IsAntiMagic)
            {
                this.EncounterType.sprite = CalberixBackend.Instance.GetSpriteData("IsAntiMagic");
            }
            else if (encBattler.Character.IsAntiPhysical)
            {
                this.EncounterType.sprite = CalberixBackend.Instance.GetSpriteData("IsAntiPhysic");
            }
            else
            {
                this.EncounterType.sprite = CalberixBackend.Instance.GetSpriteData("IsBeast");
            }
        }

        /// <summary>
        /// Changes only the first ResistException.Count slots, capped at ResistData.Length; e.g. 2
        /// exceptions and 4 slots change slots 0 and 1, and an empty list changes none.
        /// </summary>
        private void SetAdditionalResist(Battler enc)
        {
            var encounter = (enc.Character as Encounter);
            if (encounter.ResistException.Count > 0)
            {
                for (int i = 0; i < ResistData.Length; i++)
                {
                    if (i < encounter.ResistException.Count)
                    {
                        ResistData[i].ResistData.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// Image.fillAmount clamps to 0..1, so a Value above MaxValue shows a full bar and a
        /// negative one shows an empty bar.
        /// </summary>
        private void SetEncounterHealth(Battler enc)
        {
            this.EncounterHpBar.fillAmount = (enc.Health.Value / enc.Health.MaxValue);
        }

    }
}
