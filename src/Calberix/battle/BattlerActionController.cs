using System.Collections;
using UnityEngine;
using Calberix.core;

namespace Calberix.battle
{
    /// <summary>
    /// Runs a battler's command in the battle phase: BattleController.executeCommand hands it the
    /// command, this picks the action for the command type and the battler's attack type, runs
    /// it, walks the battler back to its plane when the action asks for a reset, and then calls
    /// Battler.DoneAction so the controller can drop the command. A magic command that has not
    /// been cast yet only starts the cast and calls Battler.ShiftAction, which moves the command
    /// to its later cast slot. Battler.initBattler adds one to every battler.
    /// </summary>
    public class BattlerActionController : MonoBehaviour
    {
        /// <summary>
        /// The melee attack action; MeleeAttack reaches it through the attacker to cancel an
        /// interrupted attack.
        /// </summary>
        public MeleeAttack mAttackAct = new MeleeAttack();
        private CasterAttack _CasterAttackAct = new CasterAttack();
        private MeleeMagic _MagicAct = new MeleeMagic();
        private SkillNormal _NormalSkillAct = new SkillNormal();
        private SkillDefense _LimitBreakAct = new SkillDefense();
        private EncounterSkillAction _EncounterSkillAct = new EncounterSkillAction();
        private UseItem _ItemAct = new UseItem();
        private Guard _GuardAct = new Guard();
        private MoveToPos _MoveAct = new MoveToPos();
        private Flee _FleeAct = new Flee();
        private ChargingAction _ChargeAct = new ChargingAction();
        private MoveBack _MoveBackAct = new MoveBack();

        /// <summary>
        /// Units per second at which the battler runs to its target and back (the same speed a
        /// reserve member runs in with).
        /// </summary>
        public float MoveSpeed = 6f;

        /// <summary>
        /// Commands of one slot run together; the one with priority n starts n times this many
        /// seconds after the first, so they set off one after another.
        /// </summary>
        public float StartInterval = 0.5f;

        private Battler _Battler;
        private BattleCommand _Command;
        private BaseAction _CurrentAction;
        private IEnumerator _CurrentRoutine;

        /// <summary>
        /// Whether a command is being carried out (walking back to the plane included).
        /// </summary>
        public bool OnAction { get { return _Command != null; } }

        void Awake()
        {
            _Battler = GetComponent<Battler>();
        }

        public void initAct(BattleCommand bc, int prior)
        {
            StopCurrent();
            _Command = bc;
            StartCoroutine(BeginAction(bc, prior));
        }

        private IEnumerator BeginAction(BattleCommand bc, int prior)
        {
            if (prior > 0)
            {
                yield return new WaitForSeconds(prior * StartInterval);
            }
            if (_Command != bc)
            {
                yield break;
            }

            CommandTypes type = (CommandTypes)bc.commandData.CommandType;
            switch (type)
            {
                case CommandTypes.Attack:
                    if (_Battler.AttackType == AttackType.Melee)
                    {
                        mAttackAct.initAction(bc, MoveSpeed);
                        Run(mAttackAct);
                    }
                    else
                    {
                        _CasterAttackAct.initAction(bc, MoveSpeed, PlanePosition(), PlaneRotation());
                        Run(_CasterAttackAct);
                    }
                    break;
                case CommandTypes.Magic:
                    if (!bc.isCasting)
                    {
                        // The spell is only readied now; it goes off when its cast slot comes.
                        _Command = null;
                        _Battler.BattlerState = BattlerState.Casting;
                        _Battler.ShiftAction();
                    }
                    else
                    {
                        _MagicAct.initAction(bc, MoveSpeed);
                        Run(_MagicAct);
                    }
                    break;
                case CommandTypes.Skill:
                    _NormalSkillAct.initAction(bc);
                    Run(_NormalSkillAct);
                    break;
                case CommandTypes.SkillUlti:
                    if (_Battler.BattlerType == BattlerType.Player)
                    {
                        _LimitBreakAct.initAction(bc);
                        Run(_LimitBreakAct);
                    }
                    else
                    {
                        _EncounterSkillAct.initAction(bc);
                        Run(_EncounterSkillAct);
                    }
                    break;
                case CommandTypes.Item:
                    _ItemAct.initAction(bc);
                    Run(_ItemAct);
                    break;
                case CommandTypes.Guard:
                    _GuardAct.initAction(bc);
                    Run(_GuardAct);
                    break;
                case CommandTypes.Move:
                    _MoveAct.initAction(bc, MoveSpeed);
                    Run(_MoveAct);
                    break;
                case CommandTypes.Flee:
                    _FleeAct.initAction(bc);
                    Run(_FleeAct);
                    break;
                case CommandTypes.Charging:
                    _ChargeAct.initAction(bc);
                    Run(_ChargeAct);
                    break;
                default:
                    // A change of member was already made when it was chosen; nothing is left to
                    // act out.
                    Finish(false);
                    break;
            }
        }

        private void Run(BaseAction action)
        {
            _CurrentAction = action;
            action.onDoneAct -= HandleOnDoneAct;
            action.onDoneAct += HandleOnDoneAct;
            _CurrentRoutine = action.Update();
            StartCoroutine(_CurrentRoutine);
        }

        private void StopCurrent()
        {
            if (_CurrentAction != null)
            {
                _CurrentAction.onDoneAct -= HandleOnDoneAct;
                _CurrentAction.onDoneAct -= HandleOnMovedBack;
            }
            if (_CurrentRoutine != null)
            {
                StopCoroutine(_CurrentRoutine);
            }
            _CurrentAction = null;
            _CurrentRoutine = null;
        }

        private void HandleOnDoneAct(bool resetState)
        {
            StopCurrent();
            if (_Command == null)
            {
                return;
            }
            if (resetState && _Battler.BattlerState != BattlerState.Dead && !_Battler.Health.IsDead && _Battler.MyPlane != null)
            {
                // Runs back to the plane in the RUN pose; the lock keeps a hit on the way from
                // breaking the pose, and MoveBack releases it on arrival.
                _Battler.BattlerState = BattlerState.Move;
                _Battler.SetLockedState(true);
                _MoveBackAct.initAction(_Command, MoveSpeed, PlanePosition(), PlaneRotation());
                _CurrentAction = _MoveBackAct;
                _MoveBackAct.onDoneAct += HandleOnMovedBack;
                _CurrentRoutine = _MoveBackAct.Update();
                StartCoroutine(_CurrentRoutine);
            }
            else
            {
                Finish(resetState);
            }
        }

        private void HandleOnMovedBack(bool resetState)
        {
            StopCurrent();
            Finish(true);
        }

        private void Finish(bool resetState)
        {
            BattleCommand done = _Command;
            _Command = null;
            if (done != null)
            {
                done.isDone = true;
            }
            if (resetState && _Battler.BattlerState != BattlerState.Dead && !_Battler.Health.IsDead)
            {
                _Battler.BattlerState = BattlerState.Idle;
            }
            _Battler.DoneAction();
        }

        /// <summary>
        /// Called on a battler that was just hit. If it is in the middle of its own command, the
        /// hit may interrupt one side: the player side rolls the interrupt against the enemy side
        /// (Battler.CalculateInterrupt), unless the encounter cannot be interrupted.
        /// </summary>
        public void OnCheckInterrupt(Battler attacker)
        {
            if (attacker == null || _Command == null || _CurrentAction == _MoveBackAct)
            {
                return;
            }
            if (attacker.BattlerType == _Battler.BattlerType)
            {
                return;
            }
            Battler player = _Battler.BattlerType == BattlerType.Player ? _Battler : attacker;
            Battler enemy = _Battler.BattlerType == BattlerType.Player ? attacker : _Battler;
            Encounter enc = enemy.Character as Encounter;
            if (enc != null && !enc.Interruptable)
            {
                return;
            }
            player.CalculateInterrupt(enemy);
        }

        private Vector3 PlanePosition()
        {
            return _Battler.MyPlane != null ? _Battler.MyPlane.transform.position : transform.position;
        }

        private Quaternion PlaneRotation()
        {
            return _Battler.MyPlane != null ? _Battler.MyPlane.transform.rotation : transform.rotation;
        }

        void OnDisable()
        {
            StopCurrent();
            _Command = null;
        }
    }
}
