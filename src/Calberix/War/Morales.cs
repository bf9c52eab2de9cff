/*
 * Tracks morale for up to four war factions as one shared 0–100 pool and draws it as a horizontal
 * bar split into coloured segments. InitMorale(float[]) stores the starting values, colours the
 * bars and shows them. The parameterless InitMorale then copies the four values into the Morale
 * dictionary, which every later method reads and writes. A value of -1 marks a faction that is not
 * in the battle, and the redistribution methods skip such entries while rescaling the present
 * factions so a total of 100 is kept. UpdateMorale turns the dictionary into bar scales and
 * positions through DOTween.
 */
namespace Calberix.War
{
    #region Using Directives

    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;
    #endregion

    public class Morales : MonoBehaviour
    {
        #region Public Members

        /// <summary>
        /// Starting values that InitMorale() copies into Morale; later changes happen only in
        /// Morale, so these fields keep the initial numbers.
        /// </summary>
        public float PlayerMorale;
        public float Enemy1Morale;
        public float Enemy2Morale;
        public float Enemy3Morale;
        /// <summary>
        /// Holds all four factions once InitMorale() has run; every other method indexes it
        /// directly, so it must be built before any of them is called.
        /// </summary>
        public Dictionary<WarFaction, float> Morale;

        /// <summary>
        /// The Ally segment grows from the left and the Enemy1 segment is mirrored from the right;
        /// the two mid bars are placed by anchored position between them.
        /// </summary>
        public RectTransform LeftFactionBar;
        public RectTransform RightFactionBar;
        public RectTransform MidLeftFactionBar;
        public RectTransform MidRightFactionBar;

        #endregion

        #region Private Member

        private bool thirdPartyExist;
        private int numberOfFaction;

        #endregion

        #region Public Fields

        /// <summary>
        /// Anchored width that stands for 100 morale when the mid bars are placed.
        /// </summary>
        public float maxWidth;
        /// <summary>
        /// Extra scale per morale point on top of the base 0.01, so a side bar at 50 morale scales
        /// to 0.55 and a mid bar at 50 to 0.6.
        /// </summary>
        private float overScale_Side = 0.001f;
        private float overScale_Mid = 0.002f;

        #endregion

        private void OnDisable()
        {
        }

        #region Public Method

        /// <summary>
        /// Expects at least four entries in Ally, Enemy1, Enemy2, Enemy3 order. A negative Enemy1
        /// hides the right bar, and an Enemy2 or Enemy3 above -1 shows its mid bar; mid bars are
        /// only switched on here, never off.
        /// </summary>
        public void InitMorale(float[] morales)
        {
            //Ally
            PlayerMorale = (float)morales[0];
            LeftFactionBar.GetComponent<UnityEngine.UI.Image>().color = WarInfo.WarParticipant.TroopStarter.AllyColor;

            //Enemy1
            Enemy1Morale = (float)morales[1];
            RightFactionBar.GetComponent<UnityEngine.UI.Image>().color = WarInfo.WarParticipant.TroopStarter.Enemy1Color;

            //Decide whether to show enemy and 3rd faction UI
            MidLeftFactionBar.GetComponent<UnityEngine.UI.Image>().color = WarInfo.WarParticipant.TroopStarter.Enemy2Color;
            MidRightFactionBar.GetComponent<UnityEngine.UI.Image>().color = WarInfo.WarParticipant.TroopStarter.Enemy3Color;

            if (Enemy1Morale < 0f)
                RightFactionBar.gameObject.SetActive(false);
            else
                RightFactionBar.gameObject.SetActive(true);

            //Enemy2
            Enemy2Morale = (float)morales[2];
            if (Enemy2Morale > -1f)
            {
                numberOfFaction = 3;
                MidLeftFactionBar.gameObject.SetActive(true);
            }

            //Enemy3
            Enemy3Morale = (float)morales[3];
            if (Enemy3Morale > -1f)
            {
                MidRightFactionBar.gameObject.SetActive(true);
                numberOfFaction = 4;
            }

            // Builds the dictionary and draws the bars from the values just stored.
            InitMorale();
        }

        #endregion

        public void InitMorale()
        {
            Morale = new Dictionary<WarFaction, float>();
            Morale.Add(WarFaction.Ally, PlayerMorale);
            Morale.Add(WarFaction.Enemy1, Enemy1Morale);
            Morale.Add(WarFaction.Enemy2, Enemy2Morale);
            Morale.Add(WarFaction.Enemy3, Enemy3Morale);

            UpdateMorale();
        }

        /// <summary>
        /// Moves morale from the attacked faction to the attacker, giving only what the attacked
        /// side actually lost: attacked at 5 with a change of 10 passes on 5. Passing false for
        /// updateImmediately lets a caller apply several changes and then call UpdateMorale once.
        /// </summary>
        public void AttackMoraleModify(WarFaction attackerFaction, WarFaction attackedFaction, float moraleChanges, bool updateImmediately = true)
        {
            float oldMorale = DecreaseMorale(attackedFaction, moraleChanges);
            IncreaseMorale(attackerFaction, oldMorale);

            if (updateImmediately)
            {
                UpdateMorale();
            }
        }

        /// <summary>
        /// Returns the amount really removed. That is the full amount when morale exceeds it;
        /// otherwise it is the whole remaining morale, and morale is floored at 0.
        /// </summary>
        public float DecreaseMorale(WarFaction faction, float amount)
        {
            if (Morale[faction] > amount)
            {
                Morale[faction] -= amount;
                return amount;
            }
            else
            {
                float returned = Morale[faction];
                Morale[faction] = 0f;
                return returned;
            }
        }

        /// <summary>
        /// Caps morale at 100 but returns the requested amount in both branches.
        /// </summary>
        public float IncreaseMorale(WarFaction faction, float amount)
        {
            if (Morale[faction] + amount <= 100f)
            {
                Morale[faction] += amount;
                return amount;
            }
            else
            {
                Morale[faction] = 100f;
                return amount;
            }
        }

        /// <summary>
        /// Lowers one faction and hands the freed share to the others in proportion to their
        /// morale. With toFaction 40 and Ally and Enemy1 at 30, old is 60; toFaction drops by 10 to
        /// 30, newMoraleTotal is 70, and each other faction becomes 30 / 60 * 70 = 35, so the total
        /// stays 100. Ally is always rescaled when it is not the target; the others only when
        /// present.
        /// </summary>
        public void DecreaseAndBoostMoraleEven(WarFaction toFaction, float amount)
        {
            float old = 100f - Morale[toFaction];

            DecreaseMorale(toFaction, amount);

            float newMoraleTotal = 100f - Morale[toFaction];

            // When the target already held 100, the others' share is 0, and using 1 avoids
            // dividing by zero.
            float magic = old;
            if (magic <= 0)
                magic = 1;

            if (toFaction != WarFaction.Ally)
                Morale[WarFaction.Ally] = (Morale[WarFaction.Ally] / magic) * newMoraleTotal;
            if (toFaction != WarFaction.Enemy1 && Morale[WarFaction.Enemy1] > -1f)
                Morale[WarFaction.Enemy1] = (Morale[WarFaction.Enemy1] / magic) * newMoraleTotal;
            if (toFaction != WarFaction.Enemy2 && Morale[WarFaction.Enemy2] > -1f)
                Morale[WarFaction.Enemy2] = (Morale[WarFaction.Enemy2] / magic) * newMoraleTotal;
            if (toFaction != WarFaction.Enemy3 && Morale[WarFaction.Enemy3] > -1f)
                Morale[WarFaction.Enemy3] = (Morale[WarFaction.Enemy3] / magic) * newMoraleTotal;

            UpdateMorale();
        }

        /// <summary>
        /// Mirror of DecreaseAndBoostMoraleEven: raising toFaction from 40 to 60 with Ally and
        /// Enemy1 at 30 gives old 60 and newMoraleTotal 40, so each other faction becomes 30 / 60 *
        /// 40 = 20.
        /// </summary>
        public void BoostAndDrainMoraleEven(WarFaction toFaction, float amount)
        {
            float old = 100f - Morale[toFaction];

            IncreaseMorale(toFaction, amount);

            float newMoraleTotal = 100f - Morale[toFaction];

            float magic = old;
            if (magic <= 0)
                magic = 1;

            if (toFaction != WarFaction.Ally)
                Morale[WarFaction.Ally] = (Morale[WarFaction.Ally] / magic) * newMoraleTotal;
            if (toFaction != WarFaction.Enemy1 && Morale[WarFaction.Enemy1] > -1f)
                Morale[WarFaction.Enemy1] = (Morale[WarFaction.Enemy1] / magic) * newMoraleTotal;
            if (toFaction != WarFaction.Enemy2 && Morale[WarFaction.Enemy2] > -1f)
                Morale[WarFaction.Enemy2] = (Morale[WarFaction.Enemy2] / magic) * newMoraleTotal;
            if (toFaction != WarFaction.Enemy3 && Morale[WarFaction.Enemy3] > -1f)
                Morale[WarFaction.Enemy3] = (Morale[WarFaction.Enemy3] / magic) * newMoraleTotal;

            UpdateMorale();
        }

        /// <summary>
        /// Zeroing the newcomer first replaces its -1 and makes old 100 in BoostAndDrainMoraleEven.
        /// Every present faction is then scaled by (100 - startingMorale) / 100; with
        /// startingMorale 20, an Ally at 60 becomes 48.
        /// </summary>
        public void NewFactionArrived(WarFaction faction, float startingMorale)
        {
            Morale[faction] = 0f;

            BoostAndDrainMoraleEven(faction, startingMorale);

            if (faction == WarFaction.Enemy1)
            {
                RightFactionBar.gameObject.SetActive(true);
            }
            if (faction == WarFaction.Enemy2)
            {
                MidLeftFactionBar.gameObject.SetActive(true);
            }
            if (faction == WarFaction.Enemy3)
            {
                MidRightFactionBar.gameObject.SetActive(true);
            }

            UpdateMorale();
        }

        /// <summary>
        /// Scales the remaining factions up by 100 / (100 - removed morale) so they total 100
        /// again; removing 20 with Ally and Enemy1 at 40 gives 50 each. The faction is then marked
        /// absent with -1. Its bar is not hidden and UpdateMorale is not called, so the caller must
        /// refresh the display.
        /// </summary>
        public void RemoveFaction(WarFaction faction)
        {
            float old = 100f - Morale[faction];

            if (faction != WarFaction.Ally)
                Morale[WarFaction.Ally] = (Morale[WarFaction.Ally] / old) * 100f;
            if (faction != WarFaction.Enemy1 && Morale[WarFaction.Enemy1] > -1f)
                Morale[WarFaction.Enemy1] = (Morale[WarFaction.Enemy1] / old) * 100f;
            if (faction != WarFaction.Enemy2 && Morale[WarFaction.Enemy2] > -1f)
                Morale[WarFaction.Enemy2] = (Morale[WarFaction.Enemy2] / old) * 100f;
            if (faction != WarFaction.Enemy3 && Morale[WarFaction.Enemy3] > -1f)
                Morale[WarFaction.Enemy3] = (Morale[WarFaction.Enemy3] / old) * 100f;

            Morale[faction] = -1f;
        }

        /// <summary>
        /// Tweens the side bars' X scale over 0.5 s; the right bar's negative scale makes it grow
        /// in the opposite direction.
        /// </summary>
        public void UpdateMorale()
        {
            LeftFactionBar.DOScaleX(Morale[WarFaction.Ally] * 0.01f + Morale[WarFaction.Ally] * overScale_Side, 0.5f);
            if (Morale[WarFaction.Enemy1] > -1f)
                RightFactionBar.DOScaleX(-1f * (Morale[WarFaction.Enemy1] * 0.01f + Morale[WarFaction.Enemy1] * overScale_Side), 0.5f);

            if (Morale[WarFaction.Enemy2] > -1f)
            {
                // Centres the Enemy2 segment just after the Ally segment: with Ally 40, Enemy2 20
                // and maxWidth 1000, the anchor x is (40 + 10) / 100 * 1000 = 500. Its scale is
                // set at once, not tweened.
                float newValue = ((Morale[WarFaction.Ally] + Morale[WarFaction.Enemy2] * 0.5f) / 100f * maxWidth);
                MidLeftFactionBar.DOAnchorPos(new Vector3(newValue, 0, 0), 0.5f);
                MidLeftFactionBar.localScale = new Vector3((Morale[WarFaction.Enemy2] * 0.01f) + (Morale[WarFaction.Enemy2] * overScale_Mid), 1);
            }

            if (Morale[WarFaction.Enemy3] > -1f)
            {
                // Enemy3's centre sits after both Ally and Enemy2: Ally 40, Enemy2 20, Enemy3 20
                // and maxWidth 1000 give (40 + 20 + 10) / 100 * 1000 = 700.
                float newValue = ((Morale[WarFaction.Ally] + Morale[WarFaction.Enemy2] + Morale[WarFaction.Enemy3] * 0.5f) / 100f * maxWidth);
                MidRightFactionBar.DOAnchorPos(new Vector3(newValue, 0, 0), 0.5f);
                MidRightFactionBar.localScale = new Vector3((Morale[WarFaction.Enemy3] * 0.01f) + (Morale[WarFaction.Enemy3] * overScale_Mid), 1);
            }
        }
    }
}
