/*
 * Makes a battler spend its turn channeling: it shows a casting effect and applies an extra effect
 * chosen by character ID, then finishes after two timed waits. initAction sets the Channeling
 * state. Update runs chargeAction once, waits two seconds and marks the action done, then waits
 * two more seconds before removing the effect and calling sendDoneAct.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calberix.battle;
using Calberix.core;

public class ChargingAction : Calberix.battle.BaseAction {
    private Encounter encounter;
    private GameObject magicCast;
    #region implemented abstract members of BaseAction
    public ChargingAction() {
    }

    public override void initAction( BattleCommand com ) {
        base.initAction( com );
        this.attacker = this.command.attacker;

        this.attacker.BattlerState = BattlerState.Channeling;

    }

    private void chargeAction() {
        if( !this.onExecuted ) {

            this.onExecuted = true;

            Vector3 pos = new Vector3( this.attacker.transform.position.x , this.attacker.transform.position.y , this.attacker.transform.position.z );

            // Kept in magicCast so that DoneCharge can return it to the pool.
            this.magicCast = BattlePoolingSystem.Instance.InstantiateAPS( "CastingMagic" , pos , new Quaternion() );

            // Only the listed IDs get an extra effect; any other character just shows the casting
            // effect.
            switch( this.attacker.Character._ID ) {
                case "CB-02":
                    this.attacker.PopUp( CalberixBackend.Instance.GetLanguageData( "L_Charging", true ) , 3 );
                    // Heals 2 percent of maximum health and shows the rounded amount; for example,
                    // a maximum of 1250 gives 25.
                    float addHP = this.attacker.Health.MaxValue * 0.02f;
                    this.attacker.Health.Increase( this.attacker.Health.MaxValue * 0.02f );

                    this.attacker.PopUp( Mathf.RoundToInt( addHP ).ToString() , 3 );
                    break;
                case "HB-08-A-1":
                    this.attacker.PopUp( CalberixBackend.Instance.GetLanguageData( "L_ElementResist", true ) , 4 );
                    this.attacker.SetBossUniqueBehaviour();
                    break;
                case "CB-05":
                    this.attacker.PopUp( CalberixBackend.Instance.GetLanguageData( "L_ElectricShield", true ) , 4 );
                    this.attacker.SetBossUniqueBehaviour();
                    break;
                case "CB-07":
                    this.attacker.PopUp( "S A N T E T" , 4 );
                    this.attacker.SetBossUniqueBehaviour();
                    break;
                case "HB-14-A-1":
                    this.attacker.PopUp( "Deathly Hollow" , 4 , this.attacker.HitRange );
                    this.attacker.SetBossUniqueBehaviour();
                    break;
                case "HB-15-A-1":
                    this.attacker.PopUp( CalberixBackend.Instance.GetLanguageData( "L_Purification", true ), 4 );
                    this.attacker.SetBossUniqueBehaviour();
                    break;
                default:
                    break;
            }


        }
    }

    private void DoneCharge() {
        this.magicCast.DestroyBattleAPS();
    }

    /// <summary>
    /// The first pass executes and sets onDone after two seconds. The next pass takes the else
    /// branch, so the effect stays visible for about four seconds in total before DoneCharge.
    /// </summary>
    public override IEnumerator Update() {
        while( onUpdate ) {

            if( !this.onDone ) {
                if( !this.onExecuted ) {

                    chargeAction();
                    yield return new WaitForSeconds( 2f );
                    this.onDone = true;

                }
            } else {
                yield return new WaitForSeconds( 2f );
                DoneCharge();
                sendDoneAct();
            }
            yield return null;
        }
    }
    #endregion
}
