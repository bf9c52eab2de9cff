/*
 * Holds a character's active buffs and applies, counts down and reverses their effects. ApplyBuff
 * stores an entry built from the incoming buff and applies stat or passive-chance changes for
 * Ongoing and DefendBuff triggers. It then plays a sound, shows a popup and refreshes the
 * character panel. HandleBuffAtStartTurn and HandleBuffAtEndTurn are the per-turn hooks: the start
 * hook decrements durations, deals StartOfTurn health effects and drops DefendBuff and expired
 * StartOfTurn entries. The end hook reverses and drops entries whose duration reached zero.
 * Changes are written into the character's AttributeChanges and Passive data and stay there until
 * RemoveBuff or the end hook subtracts them.
 */
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;

namespace Calberix.War
{
    /// <summary>
    /// ActiveBuffs must be non-null before any call, since every method searches or edits it
    /// directly.
    /// </summary>
    public class WarCharacterBuffHandler : MonoBehaviour
    {
        //  INITIALIZE
        public WarCharacter _BuffedCharacter;

        //  STORAGE
        public List<WarBuff> ActiveBuffs;

        //  ADD AND REMOVE
        public void ApplyBuff(WarBuff wb, bool fromArcana)
        {
            // The stored entry is newBuff, built from wb, while the sound and popup below still
            // read from wb.
            WarBuff newBuff = new WarBuff(wb);
            // Buffs are matched by ID, so at most one entry per ID is kept.
            WarBuff cek = ActiveBuffs.Find(x => x.ID == newBuff.ID);

            //  If new
            if (cek == null)
            {
                ActiveBuffs.Add(newBuff);

                //  Apply effect
                if (newBuff.triggerType == WarBuffTriggerType.Ongoing || newBuff.triggerType == WarBuffTriggerType.DefendBuff)
                {
                    // Of the Ongoing and DefendBuff triggers, only StatModifier and
                    // SecondaryStatModifier types change values on arrival; StartOfTurn buffs
                    // register an effect instead, and other triggers are only stored.
                    if (newBuff.Type == WarBuffType.StatModifier)
                    {
                        StatModifierBuffApply(newBuff);
                    }
                    else if (newBuff.Type == WarBuffType.SecondaryStatModifier)
                    {
                        SecondaryStatModifierBuffApply(newBuff);
                    }
                }
                //  Start of turn buff will have effect at start of turn
                if (newBuff.triggerType == WarBuffTriggerType.StartOfTurn)
                {
                    newBuff.RegisterStartEffect();
                }

                // The sound depends only on wb.IsBuff.
                if (wb.IsBuff)
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Debuf);
                }
                else
                {
                    WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Ranjau_Woosh);
                }

                // Arcana-sourced buffs always go to the character panel popup. Otherwise a
                // floating popup is spawned when the character is visible, with the panel as
                // fallback. The last argument is true for non-ally characters.
                if (fromArcana)
                {
                    WarInfo.CharacterPanelController.CharacterBuffPopup(_BuffedCharacter, wb.GetPopup(), wb.popupColor, false);
                }
                else
                {
                    if (_BuffedCharacter.isVisible())
                    {
                        GameObject newPopupInstance = WarPrefabs.Instance.InstantiateAndPutInParent(WarPrefabs.Instance.BuffPopupItem);
                        newPopupInstance.GetComponent<BuffTextPopup>().SetTextAndShow(wb.GetPopup(), wb.popupColor, true, _BuffedCharacter.FactionType != WarFaction.Ally);
                    }
                    else
                    {
                        WarInfo.CharacterPanelController.CharacterBuffPopup(_BuffedCharacter, wb.GetPopup(), wb.popupColor, (_BuffedCharacter.FactionType != WarFaction.Ally));
                    }
                }

                WarInfo.CharacterPanelController.CharacterStatUpdated(_BuffedCharacter);
            }
            else
            {
                // Re-applying an existing ID reverses and removes the old entry first; the
                // recursive call then finds no match and takes the new-buff branch, so the entry
                // is rebuilt from wb.
                RemoveBuff(cek);
                ApplyBuff(wb, fromArcana);
            }
        }
        
        /// <summary>
        /// Call once per turn start. Ongoing and StartOfTurn durations drop by one here, while
        /// FieldBoundPeriodic buffs keep their duration and run their own start effect.
        /// </summary>
        public void HandleBuffAtStartTurn()
        {
            foreach (WarBuff wb in ActiveBuffs)
            {
                if (wb.triggerType == WarBuffTriggerType.Ongoing)
                {
                    wb.duration--;
                }
                else if (wb.triggerType == WarBuffTriggerType.StartOfTurn)
                {
                    wb.duration--;
                    if (wb.Type == WarBuffType.HealthModifier)
                    {   
                        // Passes the negated modifier times max health, rounded: modifier 0.1 with
                        // MaxValue 200 passes -20.
                        _BuffedCharacter.DecreaseHealth(Mathf.RoundToInt(-1 * wb.modifier * _BuffedCharacter.Health.MaxValue), true);
                    }
                }
                else if (wb.triggerType == WarBuffTriggerType.FieldBoundPeriodic)
                {
                    wb.OnStartTurnEffect(_BuffedCharacter);
                }
            }
            // Matches are gathered first because RemoveBuff edits ActiveBuffs, and editing a List
            // inside a foreach over it throws. DefendBuff entries are dropped at the next turn
            // start whatever their duration; Ongoing entries at zero wait for HandleBuffAtEndTurn.
            List<WarBuff> defendBuff = ActiveBuffs.FindAll(x => x.triggerType == WarBuffTriggerType.DefendBuff
                                                                ||
                                                                (
                                                                    x.triggerType == WarBuffTriggerType.StartOfTurn
                                                                    &&
                                                                    x.duration == 0
                                                                ));
            if (defendBuff.Count > 0)
            {
                for (int i = 0; i < defendBuff.Count; i++)
                {
                    RemoveBuff(defendBuff[i]);
                }

                // The panel is refreshed only when something was removed.
                WarInfo.CharacterPanelController.CharacterStatUpdated(_BuffedCharacter);
            }
        }

        /// <summary>
        /// Zero-duration stat modifiers have their change subtracted here but leave the list only
        /// through the RemoveAll at the end; zero-duration secondary Ongoing entries go through
        /// RemoveBuff.
        /// </summary>
        public void HandleBuffAtEndTurn()
        {
            //  Remove stat modifier buff. Other buff has already been processed at the start of turn / after deployment
            List<WarBuff> statBuff = ActiveBuffs.FindAll(x => x.Type == WarBuffType.StatModifier && x.duration == 0);
            foreach (WarBuff wb in statBuff)
            {
                if (wb.AttributeModified != WarAttribute.CanAttackHidden
                    &&
                    wb.AttributeModified != WarAttribute.CanAttackHidden)
                {
                    // Same subtraction as RemoveBuff, recomputed from the current base attribute,
                    // so it cancels the earlier addition exactly only while Attributes is
                    // unchanged.
                    int newValue = (int)_BuffedCharacter.AttributeChanges[wb.AttributeModified] - Mathf.RoundToInt(wb.modifier * (int)_BuffedCharacter.Attributes[wb.AttributeModified]);
                    _BuffedCharacter.AttributeChanges[wb.AttributeModified] = newValue;
                }
            }

            List<WarBuff> secondaryBuff = ActiveBuffs.FindAll(x => x.Type == WarBuffType.SecondaryStatModifier && x.triggerType == WarBuffTriggerType.Ongoing && x.duration == 0);
            for (int i = 0; i < secondaryBuff.Count; i++)
            {
                RemoveBuff(secondaryBuff[i]);
            }

            // Drops every remaining zero-duration entry, including types that no branch above
            // reverses.
            ActiveBuffs.RemoveAll(x => x.duration == 0);
            WarInfo.CharacterPanelController.CharacterStatUpdated(_BuffedCharacter);
        }

        public void HandleFieldBoundBuff()
        {
        }

        /// <summary>
        /// Reverses the buff's stat or passive-chance change and removes it from ActiveBuffs. The
        /// stat reversal runs whatever the trigger type.
        /// </summary>
        public void RemoveBuff(WarBuff wb)
        {
            if (wb.Type == WarBuffType.StatModifier)
            {
                if (wb.AttributeModified != WarAttribute.CanAttackHidden
                    &&
                    wb.AttributeModified != WarAttribute.CanAttackHidden)
                {
                    int newValue = (int)_BuffedCharacter.AttributeChanges[wb.AttributeModified] - Mathf.RoundToInt(wb.modifier * (int)_BuffedCharacter.Attributes[wb.AttributeModified]);
                    _BuffedCharacter.AttributeChanges[wb.AttributeModified] = newValue;
                }
            }
            else if (wb.Type == WarBuffType.SecondaryStatModifier)
            {
                if (wb.AttributeModified == WarAttribute.PassiveChance)
                {
                    PassiveTypeAndChance passive = _BuffedCharacter.Passive.Find(x => x.Type == wb.PassiveModified);
                    if (passive != null)
                    {
                        // Subtracts the same rounded modifier that SecondaryStatModifierBuffApply
                        // added; a character without the matching passive is skipped.
                        passive.Chance -= Mathf.RoundToInt(wb.modifier);
                    }
                }
            }
            ActiveBuffs.Remove(wb);
        }

        /// <summary>
        /// Empties ActiveBuffs without reversing any stat or passive-chance change; RemoveBuff per
        /// entry is the path that undoes effects.
        /// </summary>
        public void ClearBuffs()
        {
            List<WarBuff> buffsToClear = new List<WarBuff>();
            buffsToClear.AddRange(ActiveBuffs);
            for (int i = 0; i < buffsToClear.Count; i++)
            {
                ActiveBuffs.Remove(buffsToClear[i]);
            }
        }

        /// <summary>
        /// Adds the modifier's share of the base attribute, rounded, to AttributeChanges: modifier
        /// 0.2 on a base of 15 adds 3, and a negative modifier subtracts.
        /// </summary>
        public void StatModifierBuffApply(WarBuff wb)
        {
            if (wb.AttributeModified != WarAttribute.CanAttackHidden
                &&
                wb.AttributeModified != WarAttribute.CanAttackHidden)
            {
                int newAtt = (int)_BuffedCharacter.AttributeChanges[wb.AttributeModified]
                                + Mathf.RoundToInt(wb.modifier * (int)_BuffedCharacter.Attributes[wb.AttributeModified]);
                _BuffedCharacter.AttributeChanges[wb.AttributeModified] = newAtt;
            }
        }

        /// <summary>
        /// Only the PassiveChance attribute is handled. The chance rises by the rounded modifier,
        /// so 5.0 adds 5 points, and a character without the matching passive is left unchanged.
        /// </summary>
        public void SecondaryStatModifierBuffApply(WarBuff wb)
        {
            if (wb.AttributeModified == WarAttribute.PassiveChance)
            {
                PassiveTypeAndChance passive = _BuffedCharacter.Passive.Find(x => x.Type == wb.PassiveModified);
                if (passive != null)
                {
                    passive.Chance += Mathf.RoundToInt(wb.modifier);
                }
            }
        }

        /// <summary>
        /// Returns the first entry of that type, or null when there is none.
        /// </summary>
        public WarBuff GetBuffOfType(WarBuffType buffType)
        {
            return ActiveBuffs.Find(x => x.Type == buffType);
        }

        public bool HasBuffOfType(WarBuffType buffType)
        {
            return ActiveBuffs.Exists(x => x.Type == buffType);
        }
    }
}
