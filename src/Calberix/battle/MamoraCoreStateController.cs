/*
 * Maps battler state changes to animations on Animator layer 2 for the core part of a multi-part
 * enemy. Start is deliberately empty. Init must be called with an Animator and Battler to
 * subscribe to their state and lock events. While the state is locked, every change except Dead is
 * ignored. Most states crossfade to a same-named clip. Skill, UseItem, Magic and Guard play only
 * when the layer has the clip or the battle condition matches.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Calberix.battle
{
    public class MamoraCoreStateController : BattlerStateController {

        protected override void Start()
        {

        }

        /// <summary>
        /// Without this call nothing is subscribed and _Anim stays unset; calling it twice
        /// subscribes twice.
        /// </summary>
        public void Init(Animator anim, Battler bat)
        {
            this._Anim = anim;
            this.battler = bat;
            this.battler.OnStateChange += this.HandleOnStateChange;
            this.battler.OnLockState += this.HandleLockState;
            this.animState = _Anim.GetCurrentAnimatorStateInfo(0);
        }

        protected override void HandleOnStateChange(BattlerState state)
        {
            // Dead bypasses the lock, so death always plays.
            if (state != BattlerState.Dead && base.StateLocked)
            {
                return;
            }
            switch (state)
            {
                case BattlerState.Attack:
                    {
                        // A zero blend time switches instantly on layer 2.
                        this._Anim.CrossFade("ATTACK", 0f, 2);
                        break;
                    }
                case BattlerState.Skill:
                    if (this.battler.BattlerType == BattlerType.Character)
                    {
                        if (_Anim.HasState(2, Animator.StringToHash("OFFENSE_SKILL")) && battler.BattleStateCondition == BattleStateCondition.SkillOffensive)
                        {
                            this._Anim.CrossFade("SKILL_ULTI", 0.1f, 2);
                        }
                    }
                    else if (this.battler.BattleStateCondition == BattleStateCondition.EnemySkillFirst)
                    {
                        // Enemies choose the first or second skill clip from BattleStateCondition;
                        // any other condition changes nothing.
                        this._Anim.CrossFade("SKILL_FIRST", 0.1f, 2);
                    }
                    else if (this.battler.BattleStateCondition == BattleStateCondition.EnemySkillSecond)
                    {
                        this._Anim.CrossFade("SKILL_SECOND", 0.1f, 2);
                    }
                    break;
                case BattlerState.Move:
                    // Play jumps without blending, unlike the crossfades.
                    this._Anim.Play("RUN", 2);
                    break;
                case BattlerState.Combo:
                    this._Anim.Play("COMBO", 2);
                    break;
                case BattlerState.Casting:


                    break;
                case BattlerState.UseItem:

                    // Buff or debuff clip plays only if present and matching, but resetState is
                    // started with 2f either way.
                    if (_Anim.HasState(2, Animator.StringToHash("ITEMBUFF")) && battler.BattleStateCondition == BattleStateCondition.ItemBuff)
                    {
                        this._Anim.CrossFade("ITEMBUFF", 0.1f, 2);
                    }
                    else if (_Anim.HasState(2, Animator.StringToHash("ITEMDEBUFF")) && battler.BattleStateCondition == BattleStateCondition.ItemDebuff)
                    {
                        this._Anim.CrossFade("ITEMDEBUFF", 0.1f, 2);
                    }
                    StartCoroutine("resetState", 2f);
                    break;
                case BattlerState.Magic:
                    if (_Anim.HasState(2, Animator.StringToHash("MAGIC")))
                    {
                        this._Anim.CrossFade("MAGIC", 0.1f, 2);
                    }
                    break;
                case BattlerState.Guard:

                    if (_Anim.HasState(2, Animator.StringToHash("GUARD")))
                    {
                        this._Anim.CrossFade("GUARD", 0.1f, 2);
                        // Set only when GUARD exists, so the next Idle plays GUARD_END.
                        battler.BattleStateCondition = BattleStateCondition.GuardEnd;
                    }


                    break;
                case BattlerState.Hit:
                    // Fires the CoreHit trigger rather than a crossfade; resetState starts only
                    // while the battler lives.
                    this._Anim.SetTrigger("CoreHit");
                    if (!battler.Health.IsDead)
                    {
                        StartCoroutine("resetState", 0.1f);

                    }
                    break;
                case BattlerState.Dead:

                    // Stops resetState coroutines started by UseItem or Hit so none runs after
                    // death.
                    StopAllCoroutines();

                        this._Anim.CrossFade("DEATH", 0.25f, 2);

                        if (battler.BattlerType == BattlerType.Enemy && battler.IsDeadShader())
                        {
                            battler.BattlerDeadShader();
                        }

                    break;

                case BattlerState.Idle:

                    // Idle priority: GuardEnd, then broken tentacles, then health under 20%, else
                    // normal stance; with MaxValue 500 the threshold is 100, so Value 99 plays
                    // BATTLESTANCE_LOW.
                    if (battler.BattleStateCondition == BattleStateCondition.GuardEnd)
                    {
                        this._Anim.CrossFade("GUARD_END", 0, 2);
                        // Also sets the blend time later idle crossfades use.
                        this.timeTransition = .5f;
                    }
                    else if (battler.MamoraTentacleBreak())
                    {
                        // Skips the stance crossfade while layer 0 is in an Any State transition.
                        if (!this._Anim.GetAnimatorTransitionInfo(0).anyState)
                        {
                            this._Anim.CrossFade("BATTLESTANCE_LOW", this.timeTransition, 2);
                        }
                    }
                    else if (battler.Health.Value < ((battler.Health.MaxValue * 20) / 100))
                    {
                        if (!this._Anim.GetAnimatorTransitionInfo(0).anyState)
                        {
                            this._Anim.CrossFade("BATTLESTANCE_LOW", this.timeTransition, 2);
                        }
                    }
                    else
                    {
                        if (!this._Anim.GetAnimatorTransitionInfo(0).anyState)
                        {
                            this._Anim.CrossFade("BATTLESTANCE", this.timeTransition, 2);
                        }
                    }
                    break;

                case BattlerState.Revived:
                    this._Anim.CrossFade("REVIVE", 0.1f, 2);
                    // Lengthens the next idle blend to 1 second after reviving.
                    this.timeTransition = 1f;
                    break;

                case BattlerState.Winning:
                    this._Anim.CrossFade("WINNING", 0.5f, 2);
                    break;

                case BattlerState.Channeling:
                    this._Anim.CrossFade("CHANNELING_START", 0.2f, 2);
                    break;

                case BattlerState.Flee:
                    this._Anim.CrossFade("FLEE", 0, 2);
                    break;

                case BattlerState.Preview:
                    this._Anim.CrossFade("PREVIEW",0.2f, 2);
                    break;
                default:
                    break;
            }
        }
        
    }
}
