using System;
using System.Collections.Generic;
using Calberix.core;
using Calberix.battle;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Analytics;

/// <summary>Script class for Wajhi that inherits <see cref="Battler"/>. Override various behavior of battler for Wajhi Boss</summary>
public class WajhiBattler : Battler
{
    [HeaderAttribute("Wajhi")]
    private BattleAICommand _BattleAICommand;
    private Encounter _Encounter;
    private int Act;
    private int _BattleTurn;
    private bool _CalledOnce1;
    private bool _CalledOnce2;
    private bool DoneSkill;

    private Transform CameraPreview;
    public Animator PreviewCameraAnimator;

    private Battler deathTarget;

    /// <summary>To get Wajhi's cinematic preview to display</summary>
    public override Transform GetPreviewHelper() { return CameraPreview; }

    /// <summary>To set up Wajhi behaviour when the battle and spawn process just done</summary>
    public override void BossOnInit()
    {
        // Wajhi alone does not wait for a cinematic at battle start and has no dead camera.
        Battle.Instance.Controller.waitForCinematic = false;
        _BattleAICommand = Battle.Instance.battleAICommand;
        _Encounter = character as Encounter;
        // The helper is fetched here rather than assumed, because the cast on the next line needs
        // a BattleHelperBoss.
        _BattleHelper = GetComponent<BattleHelperBoss>();
        CameraPreview = ((BattleHelperBoss)_BattleHelper).PreviewAnimation;
        PreviewCameraAnimator = CameraPreview.GetComponent<Animator>();
        Act = 1;
        _CalledOnce1 = false;
        _CalledOnce2 = false;
        // Wajhi gets a flat +50 evasion rate for the whole battle.
        SecondaryBuff.Add(Calberix.core.Attribute.EvasionRate, 50f);
        DoneSkill = false;

        // The death attacker list is replaced at each init, so ids from earlier battles do not
        // carry over.
        ItemController._Instance.DeathAttackerId = new List<int>();
    }

    /// <summary>To set the shading to go dead</summary>
    public override bool IsDeadShader() { return true;}

    /// <summary>To set if the battle will end when Wajhi is dead</summary>
    public override bool IsForceEnd() { return false;}

    /// <summary>Wajhi's cinematic behavior to set up when it is the first time Wajhi want to perform attack on player's turn</summary>
    public override void BossBehaviour()
    {

        _BattleAICommand.SelectedTargets = new List<Battler>();
        if (TestAI)
        {
            BossAiDecision(TestCase);
        }
        else if (RollChance() < 80 && Act <= 2)
        {
            Act++;
            BossAiDecision(1);
        }
        else if (RollChance() < 60 && Act <= 3)
        {
            Act++;
            BossAiDecision(2);
        }
        else if (RollChance() < 60 && Act <= 4)
        {
            Act++;
            BossAiDecision(4);
        }
        else if (Act >= 5)
        {
            BossAiDecision(3);
        }
        else
        {
            Act++;
            BossAiDecision(1);
        }
    }

    /// <summary> To give go to Wajhi next behaviour too perform</summary>
    /// <param name="id"> The integer 'decision' chosen at RngCandidate for AI Decision </param>
    private void BossAiDecision(int id)
    {
        switch (id)
        {
            //Attack
            case 1:
                _Encounter.ComTypes = CommandTypes.Attack; //set the command type of boss as attack command
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss attack target

                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);

                }
                else
                {
                    BossBehaviour();
                }
                break;

            //Healing Waves
            case 2:
                _Encounter.ComTypes = CommandTypes.Magic; //set the command type of boss as magic command
                _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss ultimate target

                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(1);

                }
                else
                {
                    BossBehaviour();
                }
                break;

            //Death Blessing
            case 3:
                _Encounter.ComTypes = CommandTypes.Magic; //set the command type of boss as magic command
                _Encounter.attackTarget = AttackTarget.HIGHEST_CURRENT_HEALTH;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss ultimate target


                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    // The boss id is recorded before the command is sent, so the death event can
                    // name this attacker.
                    ItemController._Instance.DeathAttackerId.Add(BattleID);
                    SendCommandTarget(2);
                    // Only the first selected target is kept, though deathTarget is not read in
                    // this class.
                    deathTarget = _BattleAICommand.SelectedTargets[0];
                    // Any earlier listener is removed before adding, so repeated casts keep a
                    // single listener until a DeathEvent removes it.
                    EventManager.Instance.RemoveListener<DeathEvent>(Death);
                    EventManager.Instance.AddListener<DeathEvent>(Death); // register to a specific event (ForceDeath)
                }
                else
                {
                    LastAct(_Encounter);
                }
                break;

            //Wajhi's Song
            case 4:
                _Encounter.ComTypes = CommandTypes.Magic; //set the command type of boss as magic command
                _Encounter.attackTarget = AttackTarget.HIGHEST_CURRENT_HEALTH;
                _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss magic target

                if (_BattleAICommand.SelectedTargets.Count > 0)
                {
                    SendCommandTarget(3);

                }
                else
                {
                    BossBehaviour();
                }
                break;

        }
    }

    private void SendCommandTarget(int comValue)
    {
        _BattleTurn++;
        _BattleAICommand.SendCommandToTarget(comValue, this); //to send the boss behaviour command to target
    }
    /// <summary>Wajhi's attack behavior when AI can not find the available target to attack</summary>
    /// <param name="encounter">The encounter to store attack decision information</param>
    public void LastAct(Encounter encounter)
    {
        _Encounter.ComTypes = CommandTypes.Attack; //set the command type of boss as attack command
        _Encounter.attackTarget = AttackTarget.RANDOM_TARGET;
        _BattleAICommand.AiBehaviour.FilteringTarget(this, Battle.Instance.charList); //find and filter the boss attack target

        if (_BattleAICommand.SelectedTargets.Count > 0)
        {
            SendCommandTarget(1);
            Act = 1;
        }
        else
        {
            _BattleAICommand.EnemyGuard(this);
        }
    }
    
    /// <summary> To roll the boss action chance</summary>
    /// <returns> The decision / percent chance of boss attack action </returns>
    private int RollChance()
    {
        var decision = CalberixUtility.Random(1, 100);
        return decision;
    }
    private void Death(DeathEvent e)
    { // listen to specific event
        // Only death events raised by this boss apply: Wajhi then loses its full max health, which
        // kills itself.
        if (e.AttackerId == BattleID)
        {
            health.Decrease(health.MaxValue);
            EventManager.Instance.RemoveListener<DeathEvent>(Death); // unregister to a specific event (ForceDeath)
        }
    }
    private void OnDestroy()
    { // a listener whose death event never came goes with the boss
        if (EventManager.Instance != null)
            EventManager.Instance.RemoveListener<DeathEvent>(Death);
    }
}

[Serializable]
public class CollectDamage
{
    public int IDAttacker;
    public Battler Attacker;
    public int IDTarget;
    public Battler Target;
    public float ReceiveDamage;
}
