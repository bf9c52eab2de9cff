/*
 * Drives the ally and enemy character panels of a battle from outside calls: filling and clearing
 * slots, showing and hiding them, playing attack and hit animations, refreshing stats and HP/AP,
 * and showing effect pop-ups and strength/weakness glows. Characters are found on panels by
 * UniqueID, and an enemy-faction character that is not on an enemy panel is looked for on the ally
 * panels. Attack results are matched to panels by index, so entry i of an attack-data array always
 * drives panel i of the target side. The controller registers itself in WarInfo while enabled,
 * which is how the rest of the battle code reaches it.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace Calberix.War
{
    public class CharacterPanelController : MonoBehaviour
    {
        [SerializeField] RectTransform AllyPanelsParent;
        [SerializeField] CharacterPanel[] AllyPanels;

        [SerializeField] RectTransform EnemyPanelsParent;
        [SerializeField] CharacterPanel[] EnemyPanels;

        System.Collections.IEnumerator AllyIenumerator;
        System.Collections.IEnumerator EnemyIenumerator;
        private void Awake()
        {
        }

        private void OnDestroy()
        {
            
        }

        /// <summary>
        /// Registers this instance in WarInfo and hides every panel of both sides, so each enable
        /// starts with empty-looking panels.
        /// </summary>
        public void OnEnable()
        {
            WarInfo.CharacterPanelController = this;
            HideAllyPanel();
            HideEnemyPanel();
        }

        /// <summary>
        /// Clears the WarInfo reference so callers do not reach a disabled controller.
        /// </summary>
        public void OnDisable()
        {
            WarInfo.CharacterPanelController = null;
        }

        /// <summary>
        /// Coroutine for one attack: the attacker's panel animates first, then after 0.2 s a clash
        /// sound is chosen, the target side's panels react, and the coroutine waits 0.8 s when
        /// StateController.isFasten is set or 1.3 s otherwise. When leftToRight is true the
        /// attacker is looked up on the ally panels and the enemy panels take the hits; when false
        /// it is the reverse. attackData must have no more entries than the target side has panels.
        /// </summary>
        public System.Collections.IEnumerator AttackAnimation(WarCharacter attacker, WarAttackData[] attackData, bool leftToRight)
        {
            bool attackHit = false;
            bool attackMiss = false;

            PanelAttack(attacker, attackData.Length, leftToRight);

            yield return new WaitForSeconds(.2f);

            // Stops as soon as both a hit and a miss have been seen. Example: results [hit, miss,
            // hit] set attackHit at i = 0 and attackMiss at i = 1, so the loop ends before i = 2.
            for (int i = 0; i < attackData.Length && (!attackHit || !attackMiss); i++)
            {
                if (!attackHit)
                    attackHit = attackData[i].IsHit;

                if (!attackMiss)
                    attackMiss = !attackData[i].IsHit;
            }

            // A mixed result with both flags true plays the class clash sound and the cancel sound
            // together.
            PlayClashSound(attacker.WarClass, attackHit, attackMiss);

            if (leftToRight)
            {
                EnemyPanelHit(attackData);

                // Triggered effects queued on the attacker's panel are shown while the targets
                // react.
                CharacterShowTriggers(attacker);

                if (WarInfo.StateController.isFasten)
                {
                    yield return new WaitForSeconds(.8f);
                }
                else
                {
                    yield return new WaitForSeconds(1.3f);
                }
            }
            else
            {
                AllyPanelHit(attackData);
                
                CharacterShowTriggers(attacker);

                if (WarInfo.StateController.isFasten)
                {
                    yield return new WaitForSeconds(.8f);
                }
                else
                {
                    yield return new WaitForSeconds(1.3f);
                }
            }
        }

        /// <summary>
        /// Plays the clash sound picked by the attacker's class only when at least one target was
        /// hit, and adds War_Cancel when at least one missed. WarClass.Unknown shares the Mercenary
        /// sound; a class not in the switch plays no clash sound.
        /// </summary>
        void PlayClashSound(WarClass AttackerClass, bool isHit, bool isMiss)
        {
            if (isHit)
            {
                switch (AttackerClass)
                {
                    case WarClass.Archer:
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Clash_Panah); break;
                    case WarClass.Bandit:
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Clash_Pisau); break;
                    case WarClass.Cavalry:
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Clash_Pedang); break;
                    case WarClass.Mercenary:
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Clash_Gada); break;
                    case WarClass.Pikeman:
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Clash_Panah_Tombak); break;
                    case WarClass.Gryphon:
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Clash_Panah_Gryphon); break;
                    case WarClass.Unknown:
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Clash_Gada); break;
                }
            }

            if (isMiss)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cancel);
            }
        }

        /// <summary>
        /// Finds the attacker's panel by UniqueID on the side given by leftToRight and starts its
        /// attack animation, passing the panel index and the number of targets. If the attacker is
        /// on no panel of that side, nothing animates.
        /// </summary>
        void PanelAttack(WarCharacter attacker, int targetCount, bool leftToRight)
        {
            bool found = false;

            if (leftToRight)
            {
                for (int i = 0; i < AllyPanels.Length && !found; i++)
                {
                    if (attacker.UniqueID == AllyPanels[i].GetCharacterID())
                    {
                        AllyPanels[i].PanelAttack(i, targetCount, true);
                        found = true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < EnemyPanels.Length && !found; i++)
                {
                    if (attacker.UniqueID == EnemyPanels[i].GetCharacterID())
                    {
                        EnemyPanels[i].PanelAttack(i, targetCount, false);
                        found = true;
                    }
                }
            }

        }

        /// <summary>
        /// Entry i of attackData drives AllyPanels[i]. Only hits get the hit animation, but every
        /// covered panel, misses included, shows its queued triggered effects.
        /// </summary>
        void AllyPanelHit(WarAttackData[] attackData, bool withShake = true)
        {
            for (int i = 0; i < attackData.Length; i++)
            {
                if (attackData[i].IsHit)
                    AllyPanels[i].PanelHit(attackData[i], true, withShake);

                AllyPanels[i].ShowTriggeredEffects();
            }
        }

        /// <summary>
        /// Enemy counterpart of AllyPanelHit, with the same index mapping and the same handling of
        /// misses.
        /// </summary>
        void EnemyPanelHit(WarAttackData[] attackData, bool withShake = true)
        {
            for (int i = 0; i < attackData.Length; i++)
            {
                if (attackData[i].IsHit)
                    EnemyPanels[i].PanelHit(attackData[i], false, withShake);

                EnemyPanels[i].ShowTriggeredEffects();
            }
        }

        /// <summary>
        /// Previews the grid stat modifier for the character standing on that grid. It always uses
        /// panel 0 of the character's faction.
        /// </summary>
        public void ShowPlayerStatChanges(WarCharacter character, Grid grid)
        {
            float SnWModifier = WarInfo.GridController.GetStatModifier(character, grid);

            if (character.FactionType == WarFaction.Ally)
            {
                AllyPanels[0].ShowPreStatChanges(SnWModifier);
            }
            else
            {
                EnemyPanels[0].ShowPreStatChanges(SnWModifier);
            }

        }

        /// <summary>
        /// Undoes ShowPlayerStatChanges on panel 0 of the given faction.
        /// </summary>
        public void ClearPlayerStatChanges(WarFaction faction)
        {
            if (faction == WarFaction.Ally)
            {
                AllyPanels[0].ClearStatChanges();
            }
            else
            {
                EnemyPanels[0].ClearStatChanges();
            }
        }

        /// <summary>
        /// Refreshes the stat display of the panel that holds the character. If no panel holds it,
        /// nothing happens.
        /// </summary>
        public void CharacterStatUpdated(WarCharacter character)
        {
            CharacterPanel statUpdatedPanel;

            if (character.FactionType == WarFaction.Ally)
            {
                statUpdatedPanel = Array.Find(AllyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == character.UniqueID);
            }
            else
            {
                statUpdatedPanel = Array.Find(EnemyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == character.UniqueID);

                //If not found, this may happen when character belongs to the enemy faction, but is currently allied, and thus the the panel used is the ally panel
                if (statUpdatedPanel == null)
                {
                    statUpdatedPanel = Array.Find(AllyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == character.UniqueID);
                }
            }

            if (statUpdatedPanel != null)
                statUpdatedPanel.UpdateStatChanges();
        }

        /// <summary>
        /// Refreshes HP/AP for one character, using the same ally/enemy lookup and fallback as
        /// CharacterStatUpdated. The character is expected to be on a panel, because the panel
        /// found is used without a null check.
        /// </summary>
        public void CharacterCharged(WarCharacter character, bool statchanged = false)
        {
            CharacterPanel charPanel;

            if (character.FactionType == WarFaction.Ally)
            {
                charPanel = Array.Find(AllyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == character.UniqueID);
            }
            else
            {
                charPanel = Array.Find(EnemyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == character.UniqueID);

                //If not found, this may happen when character belongs to the enemy faction, but is currently allied, and thus the the panel used is the ally panel
                if (charPanel == null)
                {
                    charPanel = Array.Find(AllyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == character.UniqueID);
                }
            }

            charPanel.UpdateHPAP(statchanged);
        }

        /// <summary>
        /// Refreshes HP/AP on every panel of the faction that holds a character; empty slots are
        /// skipped rather than ending the loop.
        /// </summary>
        public void CharacterCharged(WarFaction faction)
        {
            if (faction == WarFaction.Ally)
            {
                foreach (var ally in AllyPanels)
                {
                    if (ally._ThisPanelCharacter != null)
                        ally.UpdateHPAP();
                }
            }
            else
            {
                foreach (var enemy in EnemyPanels)
                {
                    if (enemy._ThisPanelCharacter != null)
                        enemy.UpdateHPAP();
                }
            }
        }

        /// <summary>
        /// Shows damage that did not come from an attack animation, such as effects applied to a
        /// whole side. It uses the same index mapping as the attack path but passes false so the
        /// panels do not shake.
        /// </summary>
        public void CharactersDamaged(WarFaction faction, WarAttackData[] attackData)
        {
            if (faction == WarFaction.Ally)
            {
                AllyPanelHit(attackData, false);
            }
            else
            {
                EnemyPanelHit(attackData, false);
            }
        }

        /// <summary>
        /// Each loop stops at the first panel that is not shown. A shown panel placed after a
        /// hidden one keeps its damage display.
        /// </summary>
        public void ClearBattleEffects()
        {
            for (int i = 0; i < AllyPanels.Length; i++)
            {
                if (AllyPanels[i].IsShown)
                {
                    AllyPanels[i].ClearDamages();
                }
                else
                {
                    break;
                }
            }

            for (int i = 0; i < EnemyPanels.Length; i++)
            {
                if (EnemyPanels[i].IsShown)
                {
                    EnemyPanels[i].ClearDamages();
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The pop-up sound plays only when the panel has queued triggered effects, so an attack
        /// with no effects stays silent.
        /// </summary>
        public void CharacterShowTriggers(WarCharacter wc)
        {
            CharacterPanel panel;

            if (wc.FactionType == WarFaction.Ally)
            {
                panel = Array.Find(AllyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == wc.UniqueID);
            }
            else
            {
                panel = Array.Find(EnemyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == wc.UniqueID);

                //If not found, this may happen when character belongs to the enemy faction, but is currently allied, and thus the the panel used is the ally panel
                if (panel == null)
                {
                    panel = Array.Find(AllyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == wc.UniqueID);
                }
            }

            if (panel.BattleEffectTriggered.Count > 0)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Pop_Up_Attack);
                panel.ShowTriggeredEffects();
            }
        }

        /// <summary>
        /// Queues effect text on the character's panel. Unless showImmediately is true, the text
        /// waits until ShowTriggeredEffects runs, for example from CharacterShowTriggers or a panel
        /// hit during AttackAnimation.
        /// </summary>
        public void CharacterTriggeredEffect(WarCharacter wc, string effectText, bool showImmediately = false)
        {
            CharacterPanel panel;

            if (wc.FactionType == WarFaction.Ally)
            {
                panel = Array.Find(AllyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == wc.UniqueID);
            }
            else
            {
                panel = Array.Find(EnemyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == wc.UniqueID);

                //If not found, this may happen when character belongs to the enemy faction, but is currently allied, and thus the the panel used is the ally panel
                if (panel == null)
                {
                    panel = Array.Find(AllyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == wc.UniqueID);
                }
            }

            panel.AddTriggeredEffect(effectText);

            if (showImmediately)
            {
                panel.ShowTriggeredEffects();
            }
        }

        /// <summary>
        /// Takes a BuffTextPopup from the battle pool under the key "BuffInfoPopup" and shows the
        /// text in the given colour at the panel's BuffPopupPosition. If the character is on no
        /// panel, no popup is taken from the pool.
        /// </summary>
        public void CharacterBuffPopup (WarCharacter wc, string effectText, Color textColor, bool fasten = false)
        {
            CharacterPanel panel;

            if (wc.FactionType == WarFaction.Ally)
            {
                panel = Array.Find(AllyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == wc.UniqueID);
            }
            else
            {
                panel = Array.Find(EnemyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == wc.UniqueID);

                //If not found, this may happen when character belongs to the enemy faction, but is currently allied, and thus the the panel used is the ally panel
                if (panel == null)
                {
                    panel = Array.Find(AllyPanels, x => x._ThisPanelCharacter != null && x._ThisPanelCharacter.UniqueID == wc.UniqueID);
                }
            }

            if (panel != null)
            {
                var infoPopup = BattlePoolingSystem.Instance.InstantiateAPS("BuffInfoPopup");

                infoPopup.GetComponent<BuffTextPopup>().SetTextAndShow(effectText, textColor, panel.BuffPopupPosition, fasten);
            }
        }

        /// <summary>
        /// Clears filled slots from index 0 up to the first empty one. This matches
        /// UpdatePanel(character, panels), which always fills the first free slot, so filled slots
        /// stay contiguous from the start.
        /// </summary>
        public void ClearAllyPanel()
        {
            for (int i = 0; i < AllyPanels.Length; i++)
            {
                if (AllyPanels[i]._ThisPanelCharacter != null)
                {
                    AllyPanels[i].Clear();
                }
                else
                {
                    break;
                }
            }
        }

        public void ClearEnemyPanel()
        {
            for (int i = 0; i < EnemyPanels.Length; i++)
            {
                if (EnemyPanels[i]._ThisPanelCharacter != null)
                {
                    EnemyPanels[i].Clear();
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Chooses the panel array by the character's own faction, with no fallback to ally panels
        /// for enemy-faction characters.
        /// </summary>
        public void UpdatePanel(int idx, WarCharacter character)
        {
            if (character.FactionType == WarFaction.Ally)
            {
                UpdatePanel(idx, character, AllyPanels);
            }
            else
            {
                UpdatePanel(idx, character, EnemyPanels);
            }
        }

        public void ShowPanel(WarFaction faction)
        {
            if (faction == WarFaction.Ally)
            {
                ShowAllyPanel();
            }
            else
            {
                ShowEnemyPanel();
            }
        }

        public void ShowPanel(WarFaction faction, int idx)
        {
            if (faction == WarFaction.Ally)
            {
                ShowAllyPanel(idx);
            }
            else
            {
                ShowEnemyPanel(idx);
            }
        }

        public void UpdateAllyPanel(int index, WarCharacter character)
        {
            UpdatePanel(index, character, AllyPanels);
        }

        public void UpdateAllyPanel(WarCharacter character)
        {
            UpdatePanel(character, AllyPanels);
        }

        public void UpdateEnemyPanel(int index, WarCharacter character)
        {
            UpdatePanel(index, character, EnemyPanels);
        }

        public void UpdateEnemyPanel(WarCharacter character)
        {
            UpdatePanel(character, EnemyPanels);
        }

        public void HideAllyPanel()
        {
            HidePanelCharacters(AllyPanels);
        }

        public void HideEnemyPanel()
        {
            HidePanelCharacters(EnemyPanels);
        }

        /// <summary>
        /// Hides only the first panel found with the character's ID on its faction's side.
        /// </summary>
        public void HidePanel(WarCharacter c)
        {
            bool found = false;

            if (c.FactionType == WarFaction.Ally)
            {
                for (int i = 0; i < AllyPanels.Length && !found; i++)
                {
                    if (c.UniqueID == AllyPanels[i].GetCharacterID())
                    {
                        HidePanelCharacters(AllyPanels[i]);
                        found = true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < EnemyPanels.Length && !found; i++)
                {
                    if (c.UniqueID == EnemyPanels[i].GetCharacterID())
                    {
                        HidePanelCharacters(EnemyPanels[i]);
                        found = true;
                    }
                }
            }
        }

        void ShowAllyPanel()
        {
            ShowPanelCharacters(AllyPanels);
        }

        void ShowAllyPanel(int index)
        {
            ShowPanelCharacters(AllyPanels[index]);
        }

        void ShowEnemyPanel()
        {
            ShowPanelCharacters(EnemyPanels);
        }

        void ShowEnemyPanel(int index)
        {
            ShowPanelCharacters(EnemyPanels[index]);
        }

        /// <summary>
        /// Shows the enemy panels at each listed index. Indices that are already shown are left as
        /// they are.
        /// </summary>
        public void ShowEnemyPanel(int[] index)
        {
            for (int i = 0; i < index.Length; i++)
            {
                ShowEnemyPanel(index[i]);
            }
        }

        /// <summary>
        /// Assigns a character to a free slot on the given side. A character already on a panel is
        /// skipped, so a second call does not duplicate it. Otherwise the first panel that reports
        /// an empty character ID is used; if there is none, Array.Find returns null.
        /// </summary>
        void UpdatePanel(WarCharacter character, CharacterPanel[] charPanels)
        {
            if (Array.Exists(charPanels, x => x.GetCharacterID() == character.UniqueID))
                return;

            CharacterPanel panel = Array.Find(charPanels, x => x.GetCharacterID() == string.Empty);
            
            panel.Set(character);
        }

        /// <summary>
        /// Overwrites whatever character the slot at index held, with no duplicate check.
        /// </summary>
        void UpdatePanel(int index, WarCharacter character, CharacterPanel[] charPanels)
        {
            charPanels[index].Set(character);
        }

        void ShowPanelCharacters(CharacterPanel[] charPanels)
        {
            for (int i = 0; i < charPanels.Length; i++)
            {
                ShowPanelCharacters(charPanels[i]);
            }
        }

        /// <summary>
        /// The IsShown check means Show runs only on panels that are hidden, so showing a whole
        /// side again does not replay the entrance on visible panels.
        /// </summary>
        void ShowPanelCharacters(CharacterPanel charPanel)
        {
            if (!charPanel.IsShown)
            {
                charPanel.Show();
            }
        }

        void HidePanelCharacters(CharacterPanel[] charPanels)
        {
            for (int i = 0; i < charPanels.Length; i++)
            {
                HidePanelCharacters(charPanels[i]);
            }
        }

        /// <summary>
        /// Unlike showing, hiding has no IsShown check and calls Hide on every panel it is given.
        /// </summary>
        void HidePanelCharacters(CharacterPanel charPanel)
        {
            charPanel.Hide();
        }

        /// <summary>
        /// When left is true the ally panels are the defenders. wpbd[i] fills panel i, which must
        /// hold a character. A modifier of the attacker's class against the defender's class above
        /// 1 glows weakness, below 1 glows resistance, and exactly 1 shows no glow. Example: 1.5
        /// glows weakness and 0.5 glows resistance, both using the attacker class icon from
        /// WarStrengthWeakness.
        /// </summary>
        public void ShowDefenderPreview(bool left, WarPreBattleData[] wpbd, WarClass attackerClass)
        {
            if (left)
            {
                for (int i = 0; i < wpbd.Length; i++)
                {
                    AllyPanels[i].ShowDefenderPreview(wpbd[i]);

                    if (WarInfo.WarStrengthWeakness.GetModifier(attackerClass, AllyPanels[i]._ThisPanelCharacter.WarClass) > 1)
                    {
                        AllyPanels[i].GlowWeakness(WarInfo.WarStrengthWeakness.GetClassIcon(attackerClass));
                    }
                    else if (WarInfo.WarStrengthWeakness.GetModifier(attackerClass, AllyPanels[i]._ThisPanelCharacter.WarClass) < 1)
                    {
                        AllyPanels[i].GlowResistance(WarInfo.WarStrengthWeakness.GetClassIcon(attackerClass));
                    }
                }
            }
            else
            {
                for (int i = 0; i < wpbd.Length; i++)
                {
                    EnemyPanels[i].ShowDefenderPreview(wpbd[i]);

                    if (WarInfo.WarStrengthWeakness.GetModifier(attackerClass, EnemyPanels[i]._ThisPanelCharacter.WarClass) > 1)
                    {
                        EnemyPanels[i].GlowWeakness(WarInfo.WarStrengthWeakness.GetClassIcon(attackerClass));
                    }
                    else if (WarInfo.WarStrengthWeakness.GetModifier(attackerClass, EnemyPanels[i]._ThisPanelCharacter.WarClass) < 1)
                    {
                        EnemyPanels[i].GlowResistance(WarInfo.WarStrengthWeakness.GetClassIcon(attackerClass));
                    }
                }
            }
        }

        /// <summary>
        /// Unlike ClearBattleEffects, this checks every panel on the side instead of stopping at
        /// the first hidden one.
        /// </summary>
        public void HideDefenderPreview(bool left)
        {
            if (left)
            {
                for (int i = 0; i < AllyPanels.Length; i++)
                {
                    if (AllyPanels[i].IsShown)
                        AllyPanels[i].HideDefenderPreview();
                }
            }
            else
            {
                for (int i = 0; i < EnemyPanels.Length; i++)
                {
                    if (EnemyPanels[i].IsShown)
                        EnemyPanels[i].HideDefenderPreview();
                }
            }
        }

        /// <summary>
        /// The attacker preview always goes on panel 0 of the faction, the same slot used for
        /// stat-change previews.
        /// </summary>
        public void ShowAttackerPreview(WarFaction faction, List<string> attackerData)
        {
            if (faction == WarFaction.Ally)
            {
                AllyPanels[0].ShowAttackerPreview(attackerData);
            }
            else
            {
                EnemyPanels[0].ShowAttackerPreview(attackerData);
            }
        }

        /// <summary>
        /// When immediately is false the panel's own hide is used; when true the preview panel is
        /// disabled straight away.
        /// </summary>
        public void HideAttackerPreview(WarFaction faction, bool immediately)
        {
            if (faction == WarFaction.Ally)
            {
                if (!immediately)
                {
                    AllyPanels[0].HideAttackerPreview();
                }
                else
                {
                    AllyPanels[0].DisableAttackerPreviewPanel();
                }
            }
            else
            {
                if (!immediately)
                {
                    EnemyPanels[0].HideAttackerPreview();
                }
                else
                {
                    EnemyPanels[0].DisableAttackerPreviewPanel();
                }
            }
        }

        /// <summary>
        /// Glows the defender's enemy panel using the same modifier thresholds as
        /// ShowDefenderPreview, with the icon taken from WarStrengthWeakness.GetClassIcon. Only the
        /// first matching panel is touched.
        /// </summary>
        public void EnemyPanelGlowSnW(WarCharacter attacker, WarCharacter defender)
        {
            bool found = false;

            for (int i = 0; i < EnemyPanels.Length && !found; i++)
            {
                if (defender.UniqueID == EnemyPanels[i].GetCharacterID())
                {
                    if (WarInfo.WarStrengthWeakness.GetModifier(attacker.WarClass, defender.WarClass) > 1)
                    {
                        EnemyPanels[i].GlowWeakness(WarInfo.WarStrengthWeakness.GetClassIcon(attacker.WarClass));
                    }
                    else if (WarInfo.WarStrengthWeakness.GetModifier(attacker.WarClass, defender.WarClass) < 1)
                    {
                        EnemyPanels[i].GlowResistance(WarInfo.WarStrengthWeakness.GetClassIcon(attacker.WarClass));
                    }

                    found = true;
                }
            }
        }

        /// <summary>
        /// Ally mirror of EnemyPanelGlowSnW, except that the icon comes from the attacker's own
        /// ClassIcon.
        /// </summary>
        public void AllyPanelGlowSnW(WarCharacter attacker, WarCharacter defender)
        {
            bool found = false;

            for (int i = 0; i < AllyPanels.Length && !found; i++)
            {
                if (defender.UniqueID == AllyPanels[i].GetCharacterID())
                {
                    if (WarInfo.WarStrengthWeakness.GetModifier(attacker.WarClass, defender.WarClass) > 1)
                    {
                        AllyPanels[i].GlowWeakness(attacker.ClassIcon);
                    }
                    else if (WarInfo.WarStrengthWeakness.GetModifier(attacker.WarClass, defender.WarClass) < 1)
                    {
                        AllyPanels[i].GlowResistance(attacker.ClassIcon);
                    }

                    found = true;
                }
            }
        }
    }
}
