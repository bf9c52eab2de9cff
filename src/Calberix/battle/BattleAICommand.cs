using System.Collections.Generic;
using UnityEngine;
using Calberix.core;

namespace Calberix.battle
{
    /// <summary>
    /// Chooses the enemies' commands in the AI command phase and hands them to the battle
    /// controller as commands like the ones the party enters. It sits beside the BattleController.
    /// A boss or unique enemy chooses with its own Battler.BossBehaviour, which fills
    /// SelectedTargets through AiBehaviour and calls SendCommandToTarget or EnemyGuard; any other
    /// enemy (or a boss script that sent nothing) gets the general choice below.
    /// </summary>
    public class BattleAICommand : MonoBehaviour
    {
        /// <summary>
        /// Targets of the command being built; boss scripts reset it before they choose.
        /// </summary>
        public List<Battler> SelectedTargets = new List<Battler>();

        /// <summary>
        /// The commands the enemies were given in the current turn.
        /// </summary>
        public List<CommandData> AICommandList = new List<CommandData>();

        private AIBehaviour _AiBehaviour = new AIBehaviour();
        private TargetController _TController;
        private int _CommandTurn = -1;

        public AIBehaviour AiBehaviour { get { return _AiBehaviour; } }

        /// <summary>
        /// Used for its reach rules (who a battler can attack); it takes no input here.
        /// </summary>
        public TargetController TController
        {
            get
            {
                if (_TController == null)
                {
                    _TController = new TargetController();
                }
                return _TController;
            }
        }

        /// <summary>
        /// The party members on the field.
        /// </summary>
        public List<Battler> CharList { get { return Battle.Instance.charList; } }

        /// <summary>
        /// Gives the enemy its command for this turn.
        /// </summary>
        public void Decision(Battler bat)
        {
            BattleController controller = Battle.Instance.Controller;
            if (_CommandTurn != controller.ITurn)
            {
                _CommandTurn = controller.ITurn;
                AICommandList = new List<CommandData>();
            }

            SelectedTargets = new List<Battler>();
            bat.BossBehaviour();
            if (controller.CommandList.Exists(x => x.attacker == bat))
            {
                return;
            }

            SelectedTargets = new List<Battler>();
            GeneralDecision(bat, bat.Character as Encounter);
        }

        /// <summary>
        /// An affordable ultimate first; then a healer mends a wounded ally with a healing item, a
        /// buffer strengthens an unbuffed ally with an item, a magic or debuffer enemy casts one of
        /// its spells; otherwise it attacks, and it guards when it can do nothing else.
        /// </summary>
        private void GeneralDecision(Battler bat, Encounter enc)
        {
            if (TrySkill(bat, enc)) return;

            switch (enc.enemyType)
            {
                case EnemyType.Healer:
                    if (TryItem(bat, enc, true)) return;
                    break;
                case EnemyType.Buffer:
                    if (TryItem(bat, enc, false)) return;
                    break;
                case EnemyType.Magic:
                case EnemyType.Debuffer:
                    if (TryMagic(bat, enc)) return;
                    break;
            }

            if (!bat.IsActionNegated(CommandTypes.Attack))
            {
                enc.ComTypes = CommandTypes.Attack;
                enc.attackTarget = AttackTarget.RANDOM_TARGET;
                AiBehaviour.FilteringTarget(bat, CharList);
                if (SelectedTargets.Count > 0)
                {
                    SendCommandToTarget(1, bat);
                    return;
                }
            }

            EnemyGuard(bat);
        }

        private bool TrySkill(Battler bat, Encounter enc)
        {
            if (enc.Skills == null || enc.Skills.Count == 0 || bat.IsActionNegated(CommandTypes.SkillUlti))
            {
                return false;
            }
            List<int> affordable = new List<int>();
            for (int i = 0; i < enc.Skills.Count; i++)
            {
                if (bat.GaugeCharge >= enc.Skills[i].Cost)
                {
                    affordable.Add(i);
                }
            }
            if (affordable.Count == 0)
            {
                return false;
            }
            int index = affordable[CalberixUtility.Random(0, affordable.Count)];
            enc.ComTypes = CommandTypes.SkillUlti;
            enc.attackTarget = RuleFor(enc.Skills[index].Target);
            AiBehaviour.FilteringTarget(bat, CharList);
            if (SelectedTargets.Count == 0)
            {
                return false;
            }
            SendCommandToTarget(index, bat);
            return true;
        }

        private bool TryMagic(Battler bat, Encounter enc)
        {
            if (enc.Magics == null || enc.Magics.MagicPresets.Count == 0 || bat.IsActionNegated(CommandTypes.Magic))
            {
                return false;
            }
            CharacterMagicPreset preset = enc.Magics.MagicPresets[CalberixUtility.Random(0, enc.Magics.MagicPresets.Count)];
            if (preset.MagicPreset == null)
            {
                return false;
            }
            enc.ComTypes = CommandTypes.Magic;
            enc.attackTarget = RuleFor(preset.MagicPreset.MagicTargetType);
            AiBehaviour.FilteringTarget(bat, CharList);
            if (SelectedTargets.Count == 0)
            {
                return false;
            }
            SendCommandToTarget(preset._ID, bat);
            return true;
        }

        /// <summary>
        /// healing: an item that heals, on allies at or below half health (the HEALER rule);
        /// otherwise an item that works on its own side, on allies without a buff (NON_BUFFED_ALLY).
        /// Only slots that hold an item are looked at.
        /// </summary>
        private bool TryItem(Battler bat, Encounter enc, bool healing)
        {
            if (enc.Items == null || bat.IsActionNegated(CommandTypes.Item))
            {
                return false;
            }
            for (int slot = 0; slot < enc.Items.Count; slot++)
            {
                Consumable item = enc.Items[slot].ItemMaster as Consumable;
                if (item == null || enc.Items[slot].Stack <= 0)
                {
                    continue;
                }
                bool fits;
                if (healing)
                {
                    fits = item.ConsumableType == Consumable.ConsumeType.Healing;
                }
                else
                {
                    ConsumableMagic buffItem = item as ConsumableMagic;
                    fits = buffItem != null && buffItem.TargetFormation != TargetFormation.Enemy;
                }
                if (!fits)
                {
                    continue;
                }
                enc.ComTypes = CommandTypes.Item;
                enc.attackTarget = healing ? AttackTarget.HEALER : AttackTarget.NON_BUFFED_ALLY;
                AiBehaviour.MyDamage(bat, true);
                if (SelectedTargets.Count == 0)
                {
                    return false;
                }
                // A single-target item goes to the first ally found.
                if (item.Target == TargetType.Single && SelectedTargets.Count > 1)
                {
                    SelectedTargets = new List<Battler> { SelectedTargets[0] };
                }
                SendCommandToTarget(slot, bat);
                return true;
            }
            return false;
        }

        private static AttackTarget RuleFor(TargetType type)
        {
            switch (type)
            {
                case TargetType.Row:
                    return AttackTarget.ROW_TARGET;
                case TargetType.Column:
                    return AttackTarget.COLOUMN_TARGET;
                case TargetType.Square:
                case TargetType.All:
                    return AttackTarget.ALL_TARGET;
                default:
                    return AttackTarget.RANDOM_TARGET;
            }
        }

        /// <summary>
        /// The battle slot a command runs in, as the party's commands get it: an ultimate in 1,
        /// magic in 2, an attack in 3, fleeing in 9 and everything else in 0.
        /// </summary>
        public static int TurnOf(CommandTypes type)
        {
            switch (type)
            {
                case CommandTypes.SkillUlti:
                    return 1;
                case CommandTypes.Magic:
                    return 2;
                case CommandTypes.Attack:
                    return 3;
                case CommandTypes.Flee:
                    return 9;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Queues the command the encounter has chosen (its ComTypes) against SelectedTargets;
        /// comValue is the magic preset ID, skill index or item slot the command uses.
        /// </summary>
        public void SendCommandToTarget(int comValue, Battler bat)
        {
            Encounter enc = bat.Character as Encounter;
            CommandData data = new CommandData();
            data.CharacterID = bat.Character._ID;
            data.CommandType = (int)enc.ComTypes;
            data.CommandValue = comValue;
            data.CommandName = CommandName(bat, enc.ComTypes, comValue);

            bat.BattleTurn = TurnOf(enc.ComTypes);
            if (enc.ComTypes == CommandTypes.Magic)
            {
                bat.isCasting = false;
            }

            BattleController controller = Battle.Instance.Controller;
            controller.SetAICommand(bat, data);
            controller.AddSelectedTarget(bat, new List<Battler>(SelectedTargets));
            controller.collectCommand(bat);
            AICommandList.Add(data);
        }

        /// <summary>
        /// The enemy guards this turn.
        /// </summary>
        public void EnemyGuard(Battler bat)
        {
            Encounter enc = bat.Character as Encounter;
            enc.ComTypes = CommandTypes.Guard;
            SelectedTargets = new List<Battler>();
            SendCommandToTarget(0, bat);
        }

        private static string CommandName(Battler bat, CommandTypes type, int comValue)
        {
            switch (type)
            {
                case CommandTypes.Magic:
                    Magic magic = bat.GetMagic(comValue);
                    if (magic != null) return magic.GetName();
                    break;
                case CommandTypes.SkillUlti:
                    OffensiveBattleSkill skill = bat.Character.GetOffensiveSkillByIndex(comValue);
                    if (skill != null) return skill.GetName();
                    break;
                case CommandTypes.Item:
                    Item item = bat.GetItem(comValue);
                    if (item != null) return item.GetName();
                    break;
            }
            return type.ToString();
        }
    }
}
