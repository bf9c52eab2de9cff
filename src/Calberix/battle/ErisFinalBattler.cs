/*
 * Battler for a scripted fight whose energy bar fills from timed-hit results. Init must run before
 * anything else, since it caches the Animator, subscribes to bar and timed-hit events, builds the
 * buff collections and binds character "2". AttackTimedHit starts a charge timed hit in slow
 * motion, and CoUpdateHit polls until _OnTimeHit is cleared, then raises ChargeFinish. The stored
 * _LastTimedHitState selects the backend constant used by Charge and ReceiveAttack. The
 * last-attack event spawns the final magic, which marks the first encounter weak.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Calberix.core;

namespace Calberix.battle
{
    public class ErisFinalBattler : Battler
    {
        public Health EnergyBar;
        public Image EnergyImage;
        public TimedHitController TimeHit;
        public BattleCameraController BattleCam;
        public ParticleSystem Shield;

        private Animator _Anim;
        private Tween _BarTween;
        private TimedHitState _LastTimedHitState;
        private bool _OnTimeHit;
        public bool OnCharge;
        public bool OnAttack;
        /// <summary>
        /// Turns left stunned; set by ReceiveAttack on a Miss and counted down by AttackTimedHit.
        /// </summary>
        private int _SkipTurn;

        public event OnFinish ChargeFinish;
        public event OnFinish AttackFinish;

        public void Init()
        {
            _Anim = this.GetComponent<Animator>();

            EnergyBar.OnValueChange += ValueChange;
            EnergyImage.fillAmount = 0;
            // Also creates _BarTween, so later updates have a tween to kill.
            UpdateEnergyBar(0);

            TimeHit.OnTimedHit += EndTimedHit;
            TimeHit.OnTimedDef += EndTimedHit;
            _OnTimeHit = false;

            _BuffDebuffStat = new List<Buff>();
            NegatedAction = new List<CommandTypes>();
            _PrimaryBuff = new Dictionary<core.Attribute, float>();
            _SecondaryBuff = new Dictionary<core.Attribute, float>();

            var c = PartyManager.Instance.GetCharacter("2");
            // Falls back to the reserve list when character "2" is not in the active party.
            character = c == null ? PartyManager.Instance.GetReserveCharacter("2") : c;

            BattleHelper = this.GetComponent<BattleHelper>();

            RecalculateAttribute();
        }
		
        /// <summary>
        /// Restores normal time and keeps the result for ReceiveAttack and HitState.
        /// </summary>
        public void EndTimedHit(Battler battler , TimedHitState hitState, int id){
			_OnTimeHit = false;
			Time.timeScale =1;
			_LastTimedHitState = hitState;
		}

        public void EndTimedHit(BattleCommand command, TimedHitState hitState, int id){
			_OnTimeHit = false;
            
			_LastTimedHitState = hitState;
			// Consumes the result right away; Charge clears it afterwards.
			Charge();
			_LastTimedHitState = TimedHitState.None;
		}
		
		public void AttackAzgaroth(){
			OnAttack = true;
			_Anim.SetTrigger("CastMagic");
		}
		
		public void Charge(){
			// The result names the key, e.g. a Perfect result reads ErisFinalCharge_Perfect, and
			// after a reset it reads ErisFinalCharge_None.
			EnergyBar.Increase(CalberixBackend.Instance.GetConstantValueFormula("ErisFinalCharge_"+_LastTimedHitState.ToString()));
			_LastTimedHitState = TimedHitState.None;
		}

		public void ReceiveAttack(){
            // A missed defence stuns for ErisFinalStunnedTurn turns, truncated to int.
            if (_LastTimedHitState == TimedHitState.Miss) {
                _SkipTurn = (int)CalberixBackend.Instance.GetConstantValueFormula("ErisFinalStunnedTurn");
                Anim.SetTrigger("Eris Weak");
            }
            EnergyBar.Increase(CalberixBackend.Instance.GetConstantValueFormula("ErisFinalDefend_"+_LastTimedHitState.ToString()));
			_LastTimedHitState = TimedHitState.None;
		}

        private void ValueChange()
        {
            UpdateEnergyBar(EnergyBar.Value / EnergyBar.MaxValue);
        }

        private void UpdateEnergyBar(float newPercentage)
        {
            // Killing the running tween lets a new value retarget the bar; the new tween runs 1
            // second from the current fill.
            if (_BarTween != null)
            {
                _BarTween.Kill(false);
            }
            _BarTween = EnergyImage.DOFillAmount(newPercentage, 1.0f);
        }
		
		/// <summary>
		/// While the hit is pending, time stays at 0.05 and is rechecked every 0.5 real seconds; a
		/// scaled 0.5 s wait would take 10 real seconds.
		/// </summary>
		IEnumerator CoUpdateHit(){
            yield return new WaitForSeconds(1);
			while(_OnTimeHit){
				if(!TimeHit.OnTimed){
					TimeHit.startTimedHit();
					BattleCam.focusTarget(this.transform, Battle.Instance.encounterList[0].transform);
                }
                Time.timeScale = 0.05f;
                yield return StartCoroutine(WaitForRealSeconds(0.5f));
            }
			
			// ChargeFinish is raised before OnCharge is cleared, so handlers still see OnCharge
			// true.
			Time.timeScale = 1;
			if(ChargeFinish != null)
				ChargeFinish();

			OnCharge = false;
		}

        /// <summary>
        /// While stunned, a turn only decrements and finishes at once: with 2 turns, the first call
        /// leaves 1, and the second leaves 0 and triggers Start Channeling.
        /// </summary>
        public void AttackTimedHit() {
            if (_SkipTurn > 0)
            {
                _SkipTurn--;
                if(_SkipTurn==0)
                    Anim.SetTrigger("Start Channeling");
                if (ChargeFinish != null)
                    ChargeFinish();
            }
            else if (!OnCharge)
            {
                // OnCharge blocks a second charge until CoUpdateHit ends.
                OnCharge = true;
                TimeHit.setHit(this, new Battler[] { Battle.Instance.encounterList[0] }, null, CalberixUtility.Random(0, 4));
                _OnTimeHit = true;
                StartCoroutine(CoUpdateHit());
            }
        }
		
		public void DefTimedHit(){
			TimeHit.setDef(Battle.Instance.encounterList[0],this,CalberixUtility.Random(0,4));
			_OnTimeHit = true;
            TimeHit.startTimedHit();
			// No coroutine lifts this slow motion; it lasts until Time.timeScale is reset
			// elsewhere, e.g. by the Battler overload of EndTimedHit.
			Time.timeScale =0.05f;
		}
		
		 /// <summary>
		 /// Polls realtimeSinceStartup each frame, so the wait ignores Time.timeScale.
		 /// </summary>
		 IEnumerator WaitForRealSeconds(float time){
             float start = Time.realtimeSinceStartup;
             while (Time.realtimeSinceStartup < start + time)
             {
                 yield return null;
             }
         }

		private void DoneAttackEvent()
        {
			OnAttack = false;
            if (AttackFinish != null)
                AttackFinish();
        }

		private void OnLastAttackEvent()
        {
            EnergyBar.Decrease(100);
            GameObject paps_gameObject = BattlePoolingSystem.Instance.InstantiateAPS("Magic Final Eris");
            paps_gameObject.transform.position = this.transform.position;
            BattleParticle bp = paps_gameObject.GetComponent<BattleParticle>();
            // Removing before adding keeps a single subscription when a pooled particle is reused.
            if (bp.OnParticleDone != null)
                bp.OnParticleDone -= HandleOnLastMagicHit;
            bp.OnParticleDone += HandleOnLastMagicHit;
            bp.Initiate(HitRange.gameObject, Battle.Instance.encounterList[0].HitArea.gameObject, Battle.Instance.encounterList[0].transform);
		}

        void HandleOnLastMagicHit(BattleParticle bp)
        {
            // Returns the particle to the pool before marking the first encounter weak.
            bp.gameObject.DestroyBattleAPS(true);
            (Battle.Instance.encounterList[0] as AzgarothKaelBattler).SetWeak(true);
            if (bp.OnParticleDone != null)
                bp.OnParticleDone -= HandleOnLastMagicHit;
            WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Blast_Hit);
        }
		
		public override void HitState () {
            // Only a Perfect result plays the shield instead of the Hit trigger.
            if (_LastTimedHitState != TimedHitState.Perfect)
            {
                _Anim.SetTrigger("Hit");
            }
            else {
                Shield.Play();
            }
		}
		
        public delegate void OnFinish();
	}
}
