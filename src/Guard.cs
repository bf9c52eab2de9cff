/*
 * Puts a battler into the guard state for its turn and adds guard gauge. For player battlers it
 * also raises a timed-defence event, shows a guard particle and may apply the character's guard
 * buff. Update calls guard once, then reports completion with sendDoneAct(false) after half a
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Calberix.battle;
using Calberix.core;

public class Guard : BaseAction {
    MainCharacter _MainChar;
    GuardBuff _GuardBuff;
    BattleGuardAction _BattleGuard = new BattleGuardAction();

	public Guard () {}

	#region implemented abstract members of BaseAction
	public override void initAction ( BattleCommand com )
	{
        // Reset first so that an enemy, or a character without a guard skill, never keeps a buff
        // from an earlier command.
        _GuardBuff = null;
        this.command = com;
		base.initAction ( com );
		this.attacker = com.attacker;

        if( this.attacker.BattlerType == BattlerType.Player ) {
            this._MainChar = this.attacker.Character as MainCharacter;
            if( this._MainChar != null && this._MainChar.GuardSkill != null ) {
                this._GuardBuff = this._MainChar.GuardSkill;
            }
        }

	}

    private void guard() {

        if( !this.onExecuted ) {

            if( this.command.attacker.BattlerType == BattlerType.Player ) {
                EventManager.Instance.TriggerEvent( new TimedDefEvent( this.command.attacker , this.command.attacker ) );
            }
            this.onExecuted = true;

            // Players take their guard gauge speed from MainCharacter and enemies from the battler
            // itself; other battler types gain nothing.
            int tempGauge = 0;

            if( this.attacker.BattlerType == BattlerType.Player ) {
                tempGauge += ( this.attacker.Character as MainCharacter ).GetGaugeSpeed( GaugeType.Guard );
                this.attacker.ChangeGauge( tempGauge );
            } else if( this.attacker.BattlerType == BattlerType.Enemy ) {
                tempGauge += this.attacker.GetGaugeSpeed( GaugeType.Guard );
                this.attacker.ChangeGauge( tempGauge );
            }

            this.attacker.BattlerState = BattlerState.Guard;

            if( this.attacker.BattlerType == BattlerType.Player ){
                this.attacker.ParticleGuard = BattlePoolingSystem.Instance.InstantiateAPS( "FinnGuard" );
                this.attacker.ParticleGuard.transform.position = new Vector3 (this.attacker.transform.position.x, this.attacker.transform.position.y + 0.5f,this.attacker.transform.position.z);

                // Rolls against BuffPercentage; for example, a value of 25 grants the buff when
                // the roll is below 25.
                if (_GuardBuff != null && CalberixUtility.Random(0, 100) < this._GuardBuff.BuffPercentage ) {
                    this.attacker.GuardAction(this._GuardBuff);
                }
            }

        }

    }

    public override IEnumerator Update() {


        while( onUpdate ) {
            // onExecuted is checked before guard runs, so the half-second wait starts on the frame
            // after guarding.
            if( onExecuted ) {
                yield return new WaitForSeconds( 0.5f );
                sendDoneAct( false );
                break;
            }
            guard();

            yield return null;
        }

    }
	#endregion
}
