/*
 * Maps the tentacle battler's state changes to animations on Animator layer 0, wiring itself in
 * Start from components on this object. It also exposes animation-event methods. The Tentacle*
 * methods call this controller's own base handlers. The Mother* methods forward to the core
 * controller, so clips on the tentacle can signal the core's attack, skill and timed-hit progress.
 * The state mapping follows the core controller, differing in layer and hit trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Calberix.battle
{
    public class MamoraTentacleStateController : BattlerStateController
    {
        /// <summary>
        /// Receives the Mother* events; it must be assigned, or those calls fail.
        /// </summary>
        public MamoraCoreStateController CoreStateController;

        protected override void Start()
        {
            // Looks for the Animator on this object or its children, and for the Battler on this
            // object only.
            this._Anim = base.GetComponentInChildren<Animator>();
            this.battler = (base.GetComponent<Battler>());
            this.battler.OnStateChange += this.HandleOnStateChange;
            this.battler.OnLockState += this.HandleLockState;
            this.animState = this._Anim.GetCurrentAnimatorStateInfo(0);
        }

        protected override void HandleOnStateChange(BattlerState state)
        {
            // Dead bypasses the lock, so a locked tentacle can still die.
            if (state != BattlerState.Dead && base.StateLocked)
            {
                return;
            }
            switch (state)
            {
                case BattlerState.Attack:
                    {
                        // Layer 0 is the base layer, so these crossfades replace the tentacle's
                        // main motion.
                        this._Anim.CrossFade("ATTACK", 0f, 0);
                        break;
                    }
                case BattlerState.Skill:
                    if (this.battler.BattlerType == BattlerType.Character)
                    {
                        if (_Anim.HasState(0, Animator.StringToHash("OFFENSE_SKILL")) && battler.BattleStateCondition == BattleStateCondition.SkillOffensive)
                        {
                            // This is the only crossfade with no layer given; Animator.CrossFade
                            // then uses -1, which plays the first state with that name on any
                            // layer.
                            this._Anim.CrossFade("SKILL_ULTI", 0.1f);
                        }
                    }
                    else if (this.battler.BattleStateCondition == BattleStateCondition.EnemySkillFirst)
                    {
                        // Enemies pick the skill clip from BattleStateCondition; other conditions
                        // leave the animation unchanged.
                        this._Anim.CrossFade("SKILL_FIRST", 0.1f, 0);
                    }
                    else if (this.battler.BattleStateCondition == BattleStateCondition.EnemySkillSecond)
                    {
                        this._Anim.CrossFade("SKILL_SECOND", 0.1f, 0);
                    }
                    break;
                case BattlerState.Move:
                    // Play switches immediately without a blend.
                    this._Anim.Play("RUN", 0);
                    break;
                case BattlerState.Combo:
                    this._Anim.Play("COMBO", 0);
                    break;
                case BattlerState.Casting:


                    break;
                case BattlerState.UseItem:

                    // The clip plays only if present and matching, but the reset starts
                    // regardless.
                    if (_Anim.HasState(0, Animator.StringToHash("ITEMBUFF")) && battler.BattleStateCondition == BattleStateCondition.ItemBuff)
                    {
                        this._Anim.CrossFade("ITEMBUFF", 0.1f, 0);
                    }
                    else if (_Anim.HasState(0, Animator.StringToHash("ITEMDEBUFF")) && battler.BattleStateCondition == BattleStateCondition.ItemDebuff)
                    {
                        this._Anim.CrossFade("ITEMDEBUFF", 0.1f, 0);
                    }
                    // Started by name so StopAllCoroutines in the Dead case can cancel it.
                    StartCoroutine("resetState", 2f);
                    break;
                case BattlerState.Magic:
                    if (_Anim.HasState(0, Animator.StringToHash("MAGIC")))
                    {
                        this._Anim.CrossFade("MAGIC", 0.1f, 0);
                    }
                    break;
                case BattlerState.Guard:

                    if (_Anim.HasState(0, Animator.StringToHash("GUARD")))
                    {
                        this._Anim.CrossFade("GUARD", 0.1f, 0);
                        // Set only when GUARD exists, so the next Idle plays GUARD_END.
                        battler.BattleStateCondition = BattleStateCondition.GuardEnd;
                    }


                    break;
                case BattlerState.Hit:
                    // Fires the tentacle's own TentacleHit trigger; resetState starts only while
                    // the battler lives.
                    this._Anim.SetTrigger("TentacleHit");
                    if (!battler.Health.IsDead)
                    {
                        StartCoroutine("resetState", 0.1f);

                    }

                    break;
                case BattlerState.Dead:

                    // Cancels any pending resetState before the death clip.
                    StopAllCoroutines();

                    this._Anim.CrossFade("DEATH", 0.25f, 0);

                    if (battler.BattlerType == BattlerType.Enemy && battler.IsDeadShader())
                    {
                        battler.BattlerDeadShader();
                    }

                    break;

                case BattlerState.Idle:

                    // Idle priority: GuardEnd, then a broken tentacle, then health under 20%, else
                    // normal stance; with MaxValue 1000, Value 199 plays BATTLESTANCE_LOW.
                    if (battler.BattleStateCondition == BattleStateCondition.GuardEnd)
                    {
                        this._Anim.CrossFade("GUARD_END", 0, 0);
                        this.timeTransition = .5f;
                    }
                    else if (battler.MamoraTentacleBreak())
                    {
                        // Skips the crossfade while layer 0 is in an Any State transition.
                        if (!this._Anim.GetAnimatorTransitionInfo(0).anyState)
                        {
                            this._Anim.CrossFade("BATTLESTANCE_LOW", this.timeTransition, 0);
                        }
                    }
                    else if (battler.Health.Value < ((battler.Health.MaxValue * 20) / 100))
                    {
                        if (!this._Anim.GetAnimatorTransitionInfo(0).anyState)
                        {
                            this._Anim.CrossFade("BATTLESTANCE_LOW", this.timeTransition, 0);
                        }
                    }
                    else
                    {
                        if (!this._Anim.GetAnimatorTransitionInfo(0).anyState)
                        {
                            this._Anim.CrossFade("BATTLESTANCE", this.timeTransition, 0);
                        }
                    }
                    break;

                case BattlerState.Revived:
                    this._Anim.CrossFade("REVIVE", 0.1f, 0);
                    // Lengthens the next idle blend to 1 second after reviving.
                    this.timeTransition = 1f;
                    break;

                case BattlerState.Winning:
                    this._Anim.CrossFade("WINNING", 0.5f, 0);
                    break;

                case BattlerState.Channeling:
                    this._Anim.CrossFade("CHANNELING_START", 0.2f, 0);
                    break;

                case BattlerState.Flee:
                    this._Anim.CrossFade("FLEE", 0, 0);
                    break;

                case BattlerState.Preview:
                    this._Anim.CrossFade("PREVIEW", 0.2f, 0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs this controller's base handler for the attack start.
        /// </summary>
        public void TentacleOnStartAttackEvent()
        {
            base.OnStartAttackEvent();
        }

        public void TentacleDoneAttackEvent()
        {
            base.DoneAttackEvent();
        }

        public void TentacleDoneSkillEvent()
        {
            base.DoneSkillEvent();
        }

        public void TentacleOnTimeHitEvent() {
            base.OnTimeHitEvent();
        }

        /// <summary>
        /// Runs the core controller's handler instead, so it acts on the battler bound by the
        /// core's Init.
        /// </summary>
        public void MotherOnStartAttackEvent()
        {
            this.CoreStateController.OnStartAttackEvent();
        }

        public void MotherDoneAttackEvent()
        {
            this.CoreStateController.DoneAttackEvent();
        }

        public void MotherDoneSkillEvent()
        {
            this.CoreStateController.DoneSkillEvent();
        }

        public void MotherOnTimeHitEvent()
        {
            this.CoreStateController.OnTimeHitEvent();
        }

    }
}
