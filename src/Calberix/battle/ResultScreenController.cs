using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Calberix.core;

namespace Calberix.battle
{
    /// <summary>
    /// The battle's result screen (the ResultScreenNewUI prefab under Battle). After a win the
    /// controller sets EXP and Loots and calls ResultScreenStart: the gained experience and the
    /// loot are shown and every party member's panel counts its experience in
    /// (ResultBattlerExp gives it to the character); a confirm may skip the count
    /// (ForceFinish). Members who levelled up then go through the level-up screen. After a loss
    /// or a flight (OnLoseBattle) nothing is shown and only the fader is used.
    /// </summary>
    public class ResultScreenController : MonoBehaviour
    {
        public ScreenFader ScreenFade;
        public GameObject ResultPanel;
        public Text ExpText;
        public Text LootText;
        /// <summary>One panel for each party member, field members first, then the reserve.</summary>
        public ResultBattlerExp[] BattlerExps = new ResultBattlerExp[0];
        public LevelUpInResultController LevelUpController;

        [HideInInspector]
        public List<VectorStringInteger> Loots = new List<VectorStringInteger>();
        [HideInInspector]
        public int EXP;

        private List<ResultBattlerExp> _ActivePanels = new List<ResultBattlerExp>();
        private bool _LevelUpOpened;

        public void ResultScreenStart(List<Battler> charList, List<Battler> reserveList)
        {
            _LevelUpOpened = false;
            _ActivePanels = new List<ResultBattlerExp>();
            if (ResultPanel != null)
            {
                ResultPanel.SetActive(true);
            }
            if (ExpText != null)
            {
                ExpText.text = EXP.ToString();
            }
            if (LootText != null)
            {
                StringBuilder loot = new StringBuilder();
                for (int i = 0; i < Loots.Count; i++)
                {
                    loot.Append(Loots[i].x).Append(" x").Append(Loots[i].y).Append('\n');
                }
                LootText.text = loot.ToString();
            }

            int panel = 0;
            for (int i = 0; i < charList.Count && panel < BattlerExps.Length; i++, panel++)
            {
                StartPanel(BattlerExps[panel], charList[i], false);
            }
            for (int i = 0; i < reserveList.Count && panel < BattlerExps.Length; i++, panel++)
            {
                StartPanel(BattlerExps[panel], reserveList[i], true);
            }
            for (; panel < BattlerExps.Length; panel++)
            {
                BattlerExps[panel].gameObject.SetActive(false);
            }
        }

        private void StartPanel(ResultBattlerExp expPanel, Battler battler, bool isReserve)
        {
            _ActivePanels.Add(expPanel);
            expPanel.StartCalculate(battler.Character as MainCharacter, EXP, battler.BonusExp, isReserve);
        }

        /// <summary>
        /// True once every member's experience has been counted in.
        /// </summary>
        public bool IsAnimationFinished()
        {
            for (int i = 0; i < _ActivePanels.Count; i++)
            {
                if (_ActivePanels[i].IsCalculate)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gives every member the rest of its experience at once.
        /// </summary>
        public void ForceFinish()
        {
            for (int i = 0; i < _ActivePanels.Count; i++)
            {
                if (_ActivePanels[i].IsCalculate)
                {
                    _ActivePanels[i].StopCalculate();
                }
            }
        }

        /// <summary>
        /// Before the level-up screen opens: whether any member gained a level. Once it is open:
        /// whether it is still going.
        /// </summary>
        public bool IsAnyCharacterLeveledUp()
        {
            if (_LevelUpOpened)
            {
                return LevelUpController != null && !LevelUpController.IsFinishLevelUp;
            }
            return LeveledUp().Count > 0;
        }

        public void LevelUpScreenStart()
        {
            _LevelUpOpened = true;
            List<ResultBattlerExp> leveled = LeveledUp();
            if (LevelUpController == null || leveled.Count == 0)
            {
                return;
            }
            LevelUpController.gameObject.SetActive(true);
            LevelUpController.SetLeveledUpBattlers(leveled);
            LevelUpController.OpenLevelUpScreen();
        }

        private List<ResultBattlerExp> LeveledUp()
        {
            return _ActivePanels.FindAll(x => x.IsLevelUp);
        }

        /// <summary>
        /// A lost or fled battle shows no results.
        /// </summary>
        public void OnLoseBattle()
        {
            _ActivePanels = new List<ResultBattlerExp>();
            _LevelUpOpened = false;
            Loots = new List<VectorStringInteger>();
            EXP = 0;
            if (ResultPanel != null)
            {
                ResultPanel.SetActive(false);
            }
        }
    }
}
