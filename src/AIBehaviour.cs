/*
 * Picks the targets an enemy's turn acts on and appends them to the shared
 * BattleAICommand.SelectedTargets list. Each public entry point first calls InitBehaviour to
 * re-read the battle, controller, AI command and encounter list from Battle.Instance and to give
 * TargetList a fresh empty list. FilteringTarget narrows a given list to living battlers and then
 * branches on the attacking Encounter's attackTarget mode, while MyDamage branches on the same
 * mode over the AI command's CharList and the encounter list. Row and column modes gather battlers
 * sharing a BattlePosition y or x, and the health modes sort with int-truncating comparators
 * before HighestLowest takes the first attackable one, falling back to a random pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RAIN.Core;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Calberix.battle;
using Calberix.core;
using RAIN.Action;
using RAIN.BehaviorTrees;
using RAIN.Belief;
using RAIN.Memory;
using RAIN.Minds;
using RAIN.Navigation;
using RAIN.Navigation.Graph;
using RAIN.Navigation.NavMesh;
using RAIN.Navigation.Targets;
using RAIN.Perception;
using RAIN.Serialization;
using UnityEngine.Events;
using UnityEngine.Serialization;
using RAIN.Utility;

public class AIBehaviour
{
    private AttackDataTemp _AttackData;
    private Battle _Battle;
    private BattleController _BattleController;
    /// <summary>
    /// Set from the attacker's Character at the start of each entry point; HighestLowest later
    /// writes its attackTarget.
    /// </summary>
    private Encounter encounter;
    private BattleAICommand _BattleAICommand;

    private List<AttackDataTemp> _attackData = new List<AttackDataTemp>();

    /// <summary>
    /// HighestLowest does not read this field directly but goes through
    /// _BattleAICommand.AiBehaviour.TargetList, so that reference decides which list it scans.
    /// </summary>
    public List<Battler> TargetList = new List<Battler>();

    private List<Battler> _EncounterList = new List<Battler>();

    /// <summary>
    /// Must run before any cached field is used, so each entry point calls it first. Replacing
    /// TargetList drops the previous call's candidates, but SelectedTargets is not cleared here, so
    /// every pick appends to whatever it already holds.
    /// </summary>
    private void InitBehaviour()
    {
        _Battle = Battle.Instance;
        _BattleController = _Battle.Controller;
        _BattleAICommand = _Battle.battleAICommand;
        _EncounterList = _Battle.encounterList;
        TargetList = new List<Battler>();
    }

    /// <summary>
    /// Builds TargetList from the living members of targets, then adds picks to SelectedTargets
    /// according to the mode. Requires battler.Character to be an Encounter; any other type makes
    /// encounter null and the switch throws a NullReferenceException.
    /// </summary>
    public void FilteringTarget(Battler battler, List<Battler> targets)
    {
        InitBehaviour();
        encounter = battler.Character as Encounter;
        int rand = 0;
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].BattlerState != Calberix.battle.BattlerState.Dead)
                TargetList.Add(targets[i]);
        }
        switch (encounter.attackTarget)
        {
            case AttackTarget.RANDOM_TARGET:
                // Only battlers that TController.canAttack accepts qualify; when none do, nothing
                // is added.
                List<Battler> TempBattler = new List<Battler>();
                for (int i = 0; i < TargetList.Count; i++)
                {
                    if (_BattleAICommand.TController.canAttack(battler, TargetList[i]))
                        TempBattler.Add(TargetList[i]);
                }

                if (TempBattler.Count > 1)
                {
                    // With two or more candidates, each is paired with its FinalAgro value and the
                    // single object returned by Execute(1) is cast back to Battler; a lone
                    // candidate skips the draw.
                    RngCandidates candidates = new RngCandidates();

                    for (int i = 0; i < TempBattler.Count; i++)
                    {
                        candidates.Add(new RngCandidate(TempBattler[i], TempBattler[i].FinalAgro));
                    }

                    List<object> rngResult = candidates.Execute(1);
                    _BattleAICommand.SelectedTargets.Add(rngResult[0] as Battler);
                }
                else if (TempBattler.Count == 1)
                {
                    _BattleAICommand.SelectedTargets.Add(TempBattler[0]);
                }

                break;
            case AttackTarget.SELF_TARGET:
                _BattleAICommand.SelectedTargets.Add(battler);
                break;
            // Sorting orders TargetList by current health, and HighestLowest then adds the first
            // attackable entry. Example: health 30, 12, 50 sorts to 12, 30, 50; if the 12 battler
            // cannot be attacked, the 30 one is picked.
            case AttackTarget.LOWEST_CURRENT_HEALTH:
                TargetList.Sort(AscendingCurrentHealth);
                HighestLowest(battler);
                break;
            case AttackTarget.HIGHEST_CURRENT_HEALTH:
                TargetList.Sort(DescendingCurrentHealth);
                HighestLowest(battler);
                break;
            case AttackTarget.COLOUMN_TARGET:

                // The guard keeps the random index from being drawn over an empty list. The random
                // battler only anchors the column: GetColoumnTargets returns everyone on that side
                // sharing its x, dead ones included, and the loop below drops the dead.
                if (TargetList.Count == 0) break;
                rand = CalberixUtility.Random(0, TargetList.Count);
                List<Battler> Colounm = GetColoumnTargets(TargetList[rand]);

                if (Colounm.Count > 0)
                {
                    for (int i = 0; i < Colounm.Count; i++)
                    {
                        if (Colounm[i].BattlerState != Calberix.battle.BattlerState.Dead)
                            _BattleAICommand.SelectedTargets.Add(Colounm[i]);
                    }
                }
                break;
            case AttackTarget.ROW_TARGET:
                // Same flow as the column case, but the random battler's BattlePosition.y picks a
                // row.
                if (TargetList.Count == 0) break;
                rand = CalberixUtility.Random(0, TargetList.Count);
                List<Battler> Rows = GetRowTargets(TargetList[rand]);

                if (Rows.Count > 0)
                {
                    for (int i = 0; i < Rows.Count; i++)
                    {
                        if (Rows[i].BattlerState != Calberix.battle.BattlerState.Dead)
                            _BattleAICommand.SelectedTargets.Add(Rows[i]);
                    }
                }
                break;
            case AttackTarget.ALL_TARGET:
                // Every living battler in TargetList is added; canAttack is not consulted in this
                // mode.
                for (int i = 0; i < TargetList.Count; i++)
                {
                    if (TargetList[i].BattlerState != Calberix.battle.BattlerState.Dead)
                        _BattleAICommand.SelectedTargets.Add(TargetList[i]);
                }

                break;
            // This branch reads BattleAICommand.CharList instead of the filtered TargetList.
            case AttackTarget.NON_DEBUFFED_TARGET:
                for (int i = 0; i < _BattleAICommand.CharList.Count; i++)
                {

                    Battler Char = _BattleAICommand.CharList[i];
                    // Needs no debuff among its statuses, and no one else may have
                    // claimed this battler. Claiming it adds the attacker to Targeted, so later
                    // enemies see it as taken.
                    if (!Char.BuffDebuffStat.Any(x => x.StatusType == Calberix.core.StatusType.Debuff) &&
                            Char.BattlerState != Calberix.battle.BattlerState.Dead &&
                            Char.Targeted.Count == 0)
                    {
                        _BattleAICommand.SelectedTargets.Add(Char);
                        Char.Targeted.Add(battler);
                    }
                    else if (!Char.BuffDebuffStat.Any(x => x.StatusType == Calberix.core.StatusType.Debuff) &&
                            Char.BattlerState != Calberix.battle.BattlerState.Dead &&
                            Char.Targeted.All(x => x.Character._ID == battler.Character._ID))
                    {
                        _BattleAICommand.SelectedTargets.Add(Char);
                        Char.Targeted.Add(battler);
                    }

                }
                break;
        }
    }

    /// <summary>
    /// Skips all filtering and appends the given battler as-is; InitBehaviour still resets
    /// TargetList.
    /// </summary>
    public void FilteringTarget(Battler battler, Battler targets)
    {
        InitBehaviour();
        _BattleAICommand.SelectedTargets.Add(targets);
    }

    /// <summary>
    /// The team is chosen by target.BattlerType: Enemy reads encounterList and any other type reads
    /// charList. Matching uses BattlePosition.y with ==, so the target itself is included and
    /// neither life nor canAttack is checked.
    /// </summary>
    public List<Battler> GetRowTargets(Battler target)
    {
        List<Battler> currRows = new List<Battler>();

        if (target.BattlerType == BattlerType.Enemy)
        {
            for (int i = 0; i < Battle.Instance.encounterList.Count; i++)
            {
                if (Battle.Instance.encounterList[i].BattlePosition.y == target.BattlePosition.y)
                    currRows.Add(Battle.Instance.encounterList[i]);
            }
        }
        else
        {
            for (int i = 0; i < Battle.Instance.charList.Count; i++)
            {
                if (Battle.Instance.charList[i].BattlePosition.y == target.BattlePosition.y)
                    currRows.Add(Battle.Instance.charList[i]);
            }
        }

        return currRows;
    }

    /// <summary>
    /// Mirrors GetRowTargets but matches on BattlePosition.x, with the same team choice and no life
    /// or canAttack check.
    /// </summary>
    public List<Battler> GetColoumnTargets(Battler target)
    {
        List<Battler> currColoumns = new List<Battler>();

        if (target.BattlerType == BattlerType.Enemy)
        {
            for (int i = 0; i < Battle.Instance.encounterList.Count; i++)
            {
                if (Battle.Instance.encounterList[i].BattlePosition.x == target.BattlePosition.x)
                    currColoumns.Add(Battle.Instance.encounterList[i]);
            }
        }
        else
        {
            for (int i = 0; i < Battle.Instance.charList.Count; i++)
            {
                if (Battle.Instance.charList[i].BattlePosition.x == target.BattlePosition.x)
                    currColoumns.Add(Battle.Instance.charList[i]);
            }
        }
        return currColoumns;
    }

    /// <summary>
    /// Chooses from the AI command's CharList and, for the healer and ally modes, from the
    /// encounter list. TargetList receives every CharList entry, dead ones included, and HEALER
    /// also appends its picks to it.
    /// </summary>
    public void MyDamage(Battler enc, bool isAlly)
    {
        InitBehaviour();
        encounter = enc.Character as Encounter;
        for (int i = 0; i < _BattleAICommand.CharList.Count; i++)
        {
            TargetList.Add(_BattleAICommand.CharList[i]);
        }
        switch (encounter.attackTarget)
        {
            // Unlike FilteringTarget, every attackable battler is added rather than one drawn at
            // random.
            case AttackTarget.RANDOM_TARGET:
                for (int i = 0; i < _BattleAICommand.CharList.Count; i++)
                {
                    if (_BattleAICommand.TController.canAttack(enc, _BattleAICommand.CharList[i]))
                        _BattleAICommand.SelectedTargets.Add(_BattleAICommand.CharList[i]);


                }
                break;
            case AttackTarget.UNDER_50:
                for (int i = 0; i < _BattleAICommand.CharList.Count; i++)
                {
                    Battler CurrTarget = _BattleAICommand.CharList[i];
                    // The half-health bounds overlap. Example: 40 of 80 equals MaxValue / 2f, so
                    // it passes both UNDER_50 and OVER_50, while 41 passes only OVER_50. Dead
                    // battlers are not excluded by these two modes.
                    if (_BattleAICommand.TController.canAttack(enc, CurrTarget) && (CurrTarget).Health.Value <= (CurrTarget).Health.MaxValue / 2f)
                        _BattleAICommand.SelectedTargets.Add(CurrTarget);
                }
                break;
            case AttackTarget.OVER_50:
                for (int i = 0; i < _BattleAICommand.CharList.Count; i++)
                {
                    Battler CurrTarget = _BattleAICommand.CharList[i];
                    if (_BattleAICommand.TController.canAttack(enc, CurrTarget) && (CurrTarget).Health.Value >= (CurrTarget).Health.MaxValue / 2f)
                        _BattleAICommand.SelectedTargets.Add(CurrTarget);
                }
                break;
            // Walks the enemies' own list and selects each living one at or below half health,
            // with no canAttack check.
            case AttackTarget.HEALER:
                for (int i = 0; i < _EncounterList.Count; i++)
                {
                    Battler CurrTarget = _EncounterList[i];
                    if (CurrTarget.Health.Value <= CurrTarget.Health.MaxValue / 2f && CurrTarget.BattlerState != Calberix.battle.BattlerState.Dead)
                    {
                        _BattleAICommand.SelectedTargets.Add(CurrTarget);
                        TargetList.Add(CurrTarget);
                    }
                }
                break;
            // These two modes only reorder TargetList here and add nothing to SelectedTargets.
            case AttackTarget.LOWEST_CURRENT_HEALTH:
                TargetList.Sort(AscendingCurrentHealth);
                break;
            case AttackTarget.HIGHEST_CURRENT_HEALTH:
                TargetList.Sort(DescendingCurrentHealth);
                break;
            case AttackTarget.DEBUFFED_TARGET:
                for (int i = 0; i < _BattleAICommand.CharList.Count; i++)
                {
                    Battler CurrTarget = _BattleAICommand.CharList[i];
                    // The inner break stops at the first debuff, so a battler with several debuffs
                    // is added only once.
                    for (int j = 0; j < CurrTarget.BuffDebuffStat.Count; j++)
                    {
                        Buff TargetBuff = CurrTarget.BuffDebuffStat[j];

                        if (TargetBuff.StatusType == StatusType.Debuff)
                        {
                            _BattleAICommand.SelectedTargets.Add(CurrTarget);
                            break;
                        }
                    }
                }
                break;
            case AttackTarget.NON_BUFFED_ALLY:
                // Selects enemies with no Buff-type status; an empty status list and a list
                // holding only debuffs both qualify.
                for (int i = 0; i < _EncounterList.Count; i++)
                {
                    Battler CurrTarget = _EncounterList[i];

                    if (CurrTarget.BuffDebuffStat.Count == 0)
                    {
                        _BattleAICommand.SelectedTargets.Add(CurrTarget);
                    }
                    else
                    {
                        int IsBuffCount = 0;

                        for (int j = 0; j < CurrTarget.BuffDebuffStat.Count; j++)
                        {
                            Buff TargetBuff = CurrTarget.BuffDebuffStat[j];
                            if (TargetBuff.StatusType == StatusType.Buff)
                                IsBuffCount++;

                        }
                        if (IsBuffCount == 0)
                        {
                            _BattleAICommand.SelectedTargets.Add(CurrTarget);
                        }
                    }
                }
                break;
            case AttackTarget.NON_BUFFED_TARGET:
                // Counts Debuff entries, so a battler with only Buff statuses is selected and one
                // with any debuff is not; dead battlers are not excluded.
                for (int i = 0; i < _BattleAICommand.CharList.Count; i++)
                {
                    Battler CurrTarget = _BattleAICommand.CharList[i];

                    if (CurrTarget.BuffDebuffStat.Count == 0)
                    {
                        _BattleAICommand.SelectedTargets.Add(CurrTarget);
                    }
                    else
                    {
                        int IsDebuffCount = 0;
                        for (int j = 0; j < CurrTarget.BuffDebuffStat.Count; j++)
                        {
                            Buff TargetBuff = CurrTarget.BuffDebuffStat[j];

                            if (TargetBuff.StatusType == StatusType.Debuff)
                                IsDebuffCount++;
                        }
                        if (IsDebuffCount == 0)
                            _BattleAICommand.SelectedTargets.Add(CurrTarget);
                    }
                }
                break;
            case AttackTarget.NON_DEBUFFED_TARGET:
                // Uses the same claim rule as the NON_DEBUFFED_TARGET branch of FilteringTarget,
                // with enc recorded in Targeted.
                for (int i = 0; i < _BattleAICommand.CharList.Count; i++)
                {
                    Battler CurrTarget = _BattleAICommand.CharList[i];
                    if (!CurrTarget.BuffDebuffStat.Any(x => x.StatusType == Calberix.core.StatusType.Debuff) &&
                            CurrTarget.BattlerState != Calberix.battle.BattlerState.Dead &&
                            CurrTarget.Targeted.Count == 0)
                    {
                        _BattleAICommand.SelectedTargets.Add(CurrTarget);
                        CurrTarget.Targeted.Add(enc);
                    }
                    else if (!CurrTarget.BuffDebuffStat.Any(x => x.StatusType == Calberix.core.StatusType.Debuff) &&
                            CurrTarget.BattlerState != Calberix.battle.BattlerState.Dead &&
                            CurrTarget.Targeted.All(x => x.Character._ID == enc.Character._ID))
                    {
                        _BattleAICommand.SelectedTargets.Add(CurrTarget);
                        CurrTarget.Targeted.Add(enc);
                    }

                }
                break;
        }
    }

    /// <summary>
    /// Expects the command's AiBehaviour.TargetList to be sorted already, and adds the first entry
    /// that canAttack accepts. An empty list skips the loop and adds nothing.
    /// </summary>
    private void HighestLowest(Battler enc)
    {
        bool found = false;
        int i = 0;
        while (!found && i < _BattleAICommand.AiBehaviour.TargetList.Count)
        {
            if (_BattleAICommand.TController.canAttack(enc, _BattleAICommand.AiBehaviour.TargetList[i]))
            {
                _BattleAICommand.SelectedTargets.Add(_BattleAICommand.AiBehaviour.TargetList[i]);
                found = true;
            }
            else
            {
                i++;
                // When no entry is attackable, the encounter's attackTarget is switched to
                // RANDOM_TARGET and stays that way for later turns, and FilteringTarget reruns on
                // the sorted list. That call's InitBehaviour gives TargetList a new list, while
                // the old one is passed in as targets.
                if (i >= _BattleAICommand.AiBehaviour.TargetList.Count)
                {
                    found = true;
                    encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                    FilteringTarget(enc, TargetList);
                }
            }
        }
    }

    /// <summary>
    /// Both comparators cast to int before subtracting, so 12.7 and 12.2 compare equal and their
    /// order after List.Sort, which is not stable, is not fixed. These two compare MaxValue, not
    /// current health.
    /// </summary>
    private static int DescendingHealth(Battler l1, Battler l2)
    {
        return ((int)l2.Health.MaxValue) - ((int)l1.Health.MaxValue);

    }
    private static int AscendingHealth(Battler l1, Battler l2)
    {
        return ((int)l1.Health.MaxValue) - ((int)l2.Health.MaxValue);


    }

    /// <summary>
    /// Returns a positive value when l2 has more current health, which places l1 after it. Example:
    /// l1 at 30 and l2 at 50 gives 20, so the 50 battler sorts first.
    /// </summary>
    private static int DescendingCurrentHealth(Battler l1, Battler l2)
    {
        return ((int)l2.Health.Value) - ((int)l1.Health.Value);

    }
    /// <summary>
    /// Example: l1 at 12 and l2 at 30 gives -18, so the 12 battler sorts first, as
    /// LOWEST_CURRENT_HEALTH needs.
    /// </summary>
    private static int AscendingCurrentHealth(Battler l1, Battler l2)
    {
        return ((int)l1.Health.Value) - ((int)l2.Health.Value);

    }
}
