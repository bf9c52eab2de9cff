/*
 * Resolves a player's flee command with a random roll against the battler's flee chance. On
 * success it raises a FleeEvent and hands over to the battle controller's flee prompt. On failure
 * it ends the action and shows the failure panel, unless another player has also chosen to flee.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Calberix.battle;

public class Flee : BaseAction{

	private List<Battler> battlerFleeList;

	BattleController battleController;

	Image FailUI;
	Text TextUI;
	
	public Flee () {}

	#region implemented abstract members of BaseAction
	public override void initAction ( BattleCommand com )
	{
		base.initAction ( com );
		this.attacker = com.attacker;

		battleController = Battle.Instance.Controller;
		this.battlerFleeList = new List< Battler >();

		// Collects other player battlers whose queued command is also Flee; any such battler
		// suppresses the failure panel.
		for( int i = 0 ; i < this.battleController.CommandList.Count ; i++  ) {
			BattleCommand tempCom = this.battleController.CommandList[ i ];
			if( tempCom.attacker.BattlerType == BattlerType.Player && tempCom.commandData.CommandType == (int)CommandTypes.Flee && tempCom.attacker != this.attacker ){
				this.battlerFleeList.Add( tempCom.attacker );
			}
		}
		this.FailUI = Battle.Instance.StatusPanelGroup.FleeUI.GetComponentInChildren< Image >();
		this.TextUI = Battle.Instance.StatusPanelGroup.FleeUI.GetComponentInChildren< Text >();
	}

	private void FailToFlee(){
		if( this.onExecuted == false ) {
			this.onExecuted = true;
			if( this.battlerFleeList.Count == 0 ){    
				//FAILED!
				FailUI.DOColor( new Color( 1f, 1f, 1f, 1f ), 0.5f ).OnComplete( FalseUI );
				TextUI.DOColor( new Color( 0f, 0f, 0f, 1f ), 0.5f );

			}
		}
	}
    private void FalseUI(){
    FailUI.DOColor( new Color( 1f, 1f, 1f, 0f ), 0.5f ).SetDelay( 1f );
    TextUI.DOColor( new Color( 1f, 1f, 1f, 0f ), 0.5f ).SetDelay( 1f );
    }

	public override IEnumerator Update(){

		// For example, with a FleeChance of 30, a Random(0, 100) roll below 30 succeeds, as long
		// as the battler is alive.
		if( CalberixUtility.Random(0, 100) < this.attacker.FleeChance && this.attacker.BattlerState != BattlerState.Dead ) {
			if( !this.attacker.isFlee ) {
				yield return new WaitForSeconds(0.5f);
				EventManager.Instance.TriggerEvent( new FleeEvent() );
				yield return new WaitForSeconds( 0.25f );	
				this.battleController.fleePrompt();
			}
		} else {
			this.FailToFlee();
			sendDoneAct();
		}
	}
	#endregion
}
