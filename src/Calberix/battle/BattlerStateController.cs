using System.Collections;
using UnityEngine;

namespace Calberix.battle
{
    /// <summary>
    /// Plays a battler's animation for each BattlerState it enters (layer 0 of the Animator found
    /// under the battler), and relays the animation events of its clips (start of an attack, each
    /// hit, the last hit, attack and skill done, timed hit, effect) to the action that listens.
    /// Battler.initBattler adds one to every battler; bosses that animate another way derive from
    /// it and override Start and HandleOnStateChange.
    /// </summary>
    public class BattlerStateController : MonoBehaviour
    {
        public delegate void AttackEvent(string data);
        public delegate void AnimationDone();

        /// <summary>Raised by each hit of an attack clip; the data is the event's string.</summary>
        public event AttackEvent OnAttack;
        /// <summary>Raised by the last hit of an attack clip.</summary>
        public event AttackEvent OnLastAttack;
        public event AnimationDone OnStartAttack;
        public event AnimationDone OnDoneAttack;
        public event AnimationDone OnDoneSkill;
        public event AnimationDone OnTimeHit;
        public event AnimationDone OnEffect;

        protected Animator _Anim;
        protected Battler battler;
        protected AnimatorStateInfo animState;

        /// <summary>
        /// Blend time of the next stance crossfade; actions set it before they return the battler
        /// to Idle (0 snaps, 0.5 blends).
        /// </summary>
        public float timeTransition = 0.1f;

        private bool _StateLocked;

        public Animator Anim { get { return _Anim; } }

        /// <summary>
        /// While locked every state change except death is ignored, so an action can hold the
        /// current pose (MoveBack locks and unlocks it).
        /// </summary>
        protected bool StateLocked { get { return _StateLocked; } }

        protected virtual void Start()
        {
            this.battler = GetComponent<Battler>();
            this._Anim = battler.Anim != null ? battler.Anim : GetComponentInChildren<Animator>();
            this.battler.OnStateChange += this.HandleOnStateChange;
            this.battler.OnLockState += this.HandleLockState;
            if (_Anim != null)
            {
                this.animState = _Anim.GetCurrentAnimatorStateInfo(0);
            }
            HandleOnStateChange(battler.BattlerState);
        }

        protected virtual void OnDestroy()
        {
            if (battler != null)
            {
                battler.OnStateChange -= this.HandleOnStateChange;
                battler.OnLockState -= this.HandleLockState;
            }
        }

        protected void HandleLockState(bool state)
        {
            _StateLocked = state;
        }

        protected virtual void HandleOnStateChange(BattlerState state)
        {
            if (_Anim == null)
            {
                return;
            }
            if (state != BattlerState.Dead && StateLocked)
            {
                return;
            }
            switch (state)
            {
                case BattlerState.Attack:
                    _Anim.CrossFade("ATTACK", 0f, 0);
                    break;
                case BattlerState.Combo:
                    _Anim.Play("COMBO", 0);
                    break;
                case BattlerState.Move:
                    _Anim.Play("RUN", 0);
                    break;
                case BattlerState.Skill:
                    if (battler.BattlerType == BattlerType.Player)
                    {
                        if (battler.BattleStateCondition == BattleStateCondition.SkillOffensive)
                        {
                            _Anim.CrossFade("SKILL_ULTI", 0.1f, 0);
                        }
                    }
                    else if (battler.BattleStateCondition == BattleStateCondition.EnemySkillFirst)
                    {
                        _Anim.CrossFade("SKILL_FIRST", 0.1f, 0);
                    }
                    else if (battler.BattleStateCondition == BattleStateCondition.EnemySkillSecond)
                    {
                        _Anim.CrossFade("SKILL_SECOND", 0.1f, 0);
                    }
                    break;
                case BattlerState.UseItem:
                    if (battler.BattleStateCondition == BattleStateCondition.ItemDebuff && _Anim.HasState(0, Animator.StringToHash("ITEMDEBUFF")))
                    {
                        _Anim.CrossFade("ITEMDEBUFF", 0.1f, 0);
                    }
                    else if (_Anim.HasState(0, Animator.StringToHash("ITEMBUFF")))
                    {
                        _Anim.CrossFade("ITEMBUFF", 0.1f, 0);
                    }
                    StartCoroutine("resetState", 2f);
                    break;
                case BattlerState.Magic:
                    _Anim.CrossFade("MAGIC", 0.1f, 0);
                    break;
                case BattlerState.Guard:
                    _Anim.CrossFade("GUARD", 0.1f, 0);
                    // The next Idle plays the guard release once instead of the stance.
                    battler.BattleStateCondition = BattleStateCondition.GuardEnd;
                    break;
                case BattlerState.Hit:
                    _Anim.SetTrigger("Hit");
                    if (!battler.Health.IsDead)
                    {
                        StartCoroutine("resetState", 0.1f);
                    }
                    break;
                case BattlerState.Dead:
                    StopAllCoroutines();
                    _Anim.CrossFade("DEATH", 0.25f, 0);
                    if (battler.BattlerType == BattlerType.Enemy && battler.IsDeadShader())
                    {
                        battler.BattlerDeadShader();
                    }
                    break;
                case BattlerState.Idle:
                    if (battler.BattleStateCondition == BattleStateCondition.GuardEnd)
                    {
                        _Anim.CrossFade("GUARD_END", 0, 0);
                        battler.BattleStateCondition = BattleStateCondition.None;
                        this.timeTransition = .5f;
                    }
                    else if (battler.Health != null && battler.Health.Value < ((battler.Health.MaxValue * 20) / 100))
                    {
                        _Anim.CrossFade("BATTLESTANCE_LOW", this.timeTransition, 0);
                    }
                    else
                    {
                        _Anim.CrossFade("BATTLESTANCE", this.timeTransition, 0);
                    }
                    break;
                case BattlerState.Revived:
                    _Anim.CrossFade("REVIVE", 0.1f, 0);
                    this.timeTransition = 1f;
                    StartCoroutine("resetState", 1f);
                    break;
                case BattlerState.Winning:
                    _Anim.CrossFade("WINNING", 0.5f, 0);
                    break;
                case BattlerState.Channeling:
                    _Anim.CrossFade("CHANNELING_START", 0.2f, 0);
                    break;
                case BattlerState.Flee:
                    _Anim.CrossFade("FLEE", 0, 0);
                    break;
                case BattlerState.Preview:
                    _Anim.CrossFade("PREVIEW", 0.2f, 0);
                    break;
            }
        }

        /// <summary>
        /// Returns a battler from a passing pose (hit, item use, revive) to Idle after the delay,
        /// unless it died meanwhile or has moved on to another state.
        /// </summary>
        protected IEnumerator resetState(float delay)
        {
            BattlerState from = battler.BattlerState;
            yield return new WaitForSeconds(delay);
            if (battler.BattlerState != BattlerState.Dead && !battler.Health.IsDead && battler.BattlerState == from)
            {
                battler.BattlerState = BattlerState.Idle;
            }
        }

        /// <summary>
        /// The battler state that the clip now playing on the layer stands for; any clip not listed
        /// counts as Idle.
        /// </summary>
        public BattlerState RecheckAnimation(int layer)
        {
            if (_Anim == null)
            {
                return battler.BattlerState;
            }
            animState = _Anim.GetCurrentAnimatorStateInfo(layer);
            if (animState.IsName("RUN")) return BattlerState.Move;
            if (animState.IsName("ATTACK")) return BattlerState.Attack;
            if (animState.IsName("COMBO")) return BattlerState.Combo;
            if (animState.IsName("MAGIC")) return BattlerState.Magic;
            if (animState.IsName("GUARD")) return BattlerState.Guard;
            if (animState.IsName("DEATH")) return BattlerState.Dead;
            if (animState.IsName("WINNING")) return BattlerState.Winning;
            if (animState.IsName("CHANNELING_START")) return BattlerState.Channeling;
            return BattlerState.Idle;
        }

        /// <summary>
        /// Whether the named clip is the one playing on layer 0.
        /// </summary>
        public bool CheckAnimation(string name)
        {
            if (_Anim == null)
            {
                return false;
            }
            animState = _Anim.GetCurrentAnimatorStateInfo(0);
            return animState.IsName(name);
        }

        #region Animation events
        public void OnStartAttackEvent()
        {
            if (OnStartAttack != null) OnStartAttack();
        }

        public void OnAttackEvent(string data)
        {
            if (OnAttack != null) OnAttack(data);
        }

        public void OnLastAttackEvent(string data)
        {
            if (OnLastAttack != null) OnLastAttack(data);
        }

        public void DoneAttackEvent()
        {
            if (OnDoneAttack != null) OnDoneAttack();
        }

        public void DoneSkillEvent()
        {
            if (OnDoneSkill != null) OnDoneSkill();
        }

        public void OnTimeHitEvent()
        {
            if (OnTimeHit != null) OnTimeHit();
        }

        public void OnEffectEvent()
        {
            if (OnEffect != null) OnEffect();
        }
        #endregion

        #region Listener checks
        public bool IsOnStartAttackEvent() { return OnStartAttack != null; }
        public void ClearAttackEvent() { OnStartAttack = null; }

        public bool IsOnAttackEvent() { return OnAttack != null; }
        public void ClearOnAttackEvent() { OnAttack = null; }

        public bool IsOnLastAttackEvent() { return OnLastAttack != null; }
        public void ClearOnLastAttackEvent() { OnLastAttack = null; }

        public bool IsDoneAttackEvent() { return OnDoneAttack != null; }
        public void ClearOnDoneAttackEvent() { OnDoneAttack = null; }

        public bool IsOnEffectEvent() { return OnEffect != null; }
        public void ClearEffectEvent() { OnEffect = null; }
        #endregion
    }
}
