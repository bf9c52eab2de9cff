/*
 * Runs a ranged caster's basic attack as a coroutine-driven battle action. initAction settles on a
 * living target through CheckTarget. Update then waits half a second and calls aimTarget, which
 * subscribes to the attacker's OnAttack and OnLastAttack animation events and sets the Attack or
 * Combo state. Each OnAttack spawns one pooled projectile per target, and its completion plays hit
 * reactions. The OnLastAttack projectile deals damage through attacker.Attack and sets onDone. The
 * onExecuted and onDone flags carry progress between these event handlers and Update.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Calberix.battle;
using Calberix.core;

public class CasterAttack : Calberix.battle.BaseAction {
    private Battler targetBattler;

    private Transform trans;
    private Vector3 oriPos;
    private Vector3 oriRot;

    private bool onStartAttack = false;
    /// <summary>
    /// Holds Attack or Combo as chosen in aimTarget; Update reapplies it to the attacker every half
    /// second while the action runs.
    /// </summary>
    private BattlerState _AttackType;
    private GameObject hitEffect;

    /// <summary>
    /// Battlers that every projectile is fired at; CheckTarget replaces this with a one-element
    /// list when it has to retarget.
    /// </summary>
    private List<Battler> targets;

    /// <summary>
    /// Scratch list filled by FindAnothertarget, so it must exist before CheckTarget runs.
    /// </summary>
    private List<Battler> TempTarget; 

    private Transform hitRange;

    private Animator anim;

    #region implemented abstract members of BaseAction

    public CasterAttack() { }

    public override void initAction( BattleCommand com, float speed, Vector3 oriPos, Quaternion oriRot ) {
        base.initAction( com, speed, oriPos, oriRot );
        this.attacker = this.command.attacker;
        // Clears handlers left on the attacker's OnAttack and OnLastAttack events so that an
        // earlier action's handlers cannot react to this attack's animation.
        DestroyListener();
        this.targetBattler = this.command.target[0];
        this.targets = this.command.target;

        this.oriPos = oriPos;
        this.oriRot = this.attacker.transform.eulerAngles;

        this.trans = this.attacker.transform;

        this.onStartAttack = false;
        this.anim = this.attacker.GetComponent<Animator>();

        this.hitRange = this.attacker.HitRange;

        // Created before CheckTarget because FindAnothertarget adds to it.
        this.TempTarget = new List<Battler>();

        CheckTarget();

    }

    /// <summary>
    /// When every target is alive, the loop leaves targetBattler on the last entry. If any target
    /// is dead, both targets and command.target are replaced with the first living battler on the
    /// opposing side. A player attacking at least one non-player then raises a TimedHitEvent. If
    /// all enemies are already dead, the action is marked done at once.
    /// </summary>
    private void CheckTarget(){
    	if( !this.attacker.IsEnemyDeadAll() ){
    		if( this.targets.TrueForAll( x=> x.BattlerState != BattlerState.Dead ) ){

    			for( int i = 0 ; i < targets.Count ; i++ ){

	    			if( this.targets[ i ].BattlerState != BattlerState.Dead )
	    				this.targetBattler = this.targets[ i ];
	    		}

    		} else {

    			this.targetBattler = FindAnothertarget();

    			this.targets = new List<Battler>();
    			this.command.target = new List<Battler>();

    			this.targets.Add( this.targetBattler );
    			this.command.target.Add( this.targetBattler );

    			
    		}
            if( this.command.attacker.BattlerType == BattlerType.Player ){
                if( this.targets.Any( x => x.BattlerType != BattlerType.Player ) ){
                    EventManager.Instance.TriggerEvent( new TimedHitEvent( this.command.attacker , this.targets , command ) );

                }
            }

    	} else {
            this.onDone = true;
        }
    }

    private void DestroyListener(){
		if( this.attacker.StateController.IsOnAttackEvent() )
			this.attacker.StateController.ClearOnAttackEvent();

		if( this.attacker.StateController.IsOnLastAttackEvent() )
			this.attacker.StateController.ClearOnLastAttackEvent();
    }


    /// <summary>
    /// Runs once, guarded by onExecuted. A timed hit rated Perfect or Good picks Combo; any other
    /// rating, or no timed hit, picks Attack. The attacker's state is only written when it is not
    /// Hit, but _AttackType is always stored so Update can apply it later. A dead target ends the
    /// action without subscribing.
    /// </summary>
    private void aimTarget() {

        if( !this.onExecuted ) {

            this.onExecuted = true;

	     	if( this.targetBattler.BattlerState != BattlerState.Dead ) {

	            this.attacker.StateController.OnAttack += new BattlerStateController.AttackEvent( HandleOnAttack );
	            this.attacker.StateController.OnLastAttack += new BattlerStateController.AttackEvent( HandleOnLastAttack );

	            trans.LookAt( targetBattler.transform );

	            if( this.attacker.TimedHit != null ) {
	                if( this.attacker.TimedHit.AttackHitState == TimedHitState.Perfect
	                   || this.attacker.TimedHit.AttackHitState == TimedHitState.Good ) {

	                    _AttackType = BattlerState.Combo;
	                    if( this.attacker.BattlerState != BattlerState.Hit  )
	                        this.attacker.BattlerState = BattlerState.Combo;
	                } else {

	                    _AttackType = BattlerState.Attack;
	                    if( this.attacker.BattlerState != BattlerState.Hit  )
	                        this.attacker.BattlerState = BattlerState.Attack;
	                }
	            } else {

	                _AttackType = BattlerState.Attack;
	                if( this.attacker.BattlerState != BattlerState.Hit  )
	                    this.attacker.BattlerState = BattlerState.Attack;
	            }

	        } else {

	        	this.onDone = true;

	     	}

        }
    }

    /// <summary>
    /// Turns the event string into a direction code: 0 and 3 pass through unchanged. For 1 and 2,
    /// the attacker's local right or left axis is taken in world space, giving 1 for positive world
    /// x and 2 for negative. For example, an attacker turned 180 degrees about y has its local
    /// right pointing to world -x, so data "1" yields 2. Unparsable data leaves tempDir at 0.
    /// </summary>
    private void HandleOnAttack( string data ) {

        int tempDir = 0;

        string particle = this.attacker.Character.CasterAttackParticle;

        int oneCallback = 0;

        bool hasInt = int.TryParse( data , out tempDir );

        foreach( Battler battler in targets ) {
            Vector3 dir = new Vector3();

            if( tempDir == 0 ) {
                dir = new Vector3( 0 , 0 , 0 );
            } else if( tempDir == 1 ) {
                dir = attacker.transform.TransformDirection( 1 , 0 , 0 );

                if( dir.x > 0 ) {
                    dir = new Vector3( 0 , 0 , 1 );
                } else if( dir.x < 0 ) {
                    dir = new Vector3( 0 , 0 , 2 );
                }
            } else if( tempDir == 2 ) {
                dir = attacker.transform.TransformDirection( -1 , 0 , 0 );

                if( dir.x > 0 ) {
                    dir = new Vector3( 0 , 0 , 1 );
                } else if( dir.x < 0 ) {
                    dir = new Vector3( 0 , 0 , 2 );
                }
            } else if( tempDir == 3 ) {
                dir = new Vector3( 0 , 0 , 3 );
            }

            // Each target gets its own pooled projectile, fired from the attacker's hit range
            // toward the target's hit area.
            GameObject hiteffect = BattlePoolingSystem.Instance.InstantiateAPS( particle );
            hiteffect.transform.position = this.hitRange.position;
            var particleComponent = hiteffect.GetComponent<BattleParticle>();
            // Without a BattleParticle the hit reaction is applied straight away, and the
            // remaining targets get no projectile.
            if( particleComponent == null ) {
                Debug.Log( particle + " battle particle null" );
                HandleProjectileHit( null );
                return;
            }

            // Only the first projectile is subscribed, after its old handlers are cleared, so
            // HandleProjectileHit runs once per event and handles all targets itself.
            if( oneCallback == 0 ) {
                particleComponent.ClearOnParticle();
                particleComponent.OnParticleDone += this.HandleProjectileHit;
                oneCallback++;
            }

            // Pooled particles can keep data from an earlier use, so the key is dropped before
            // AddData writes the new code.
            if( particleComponent.DataHelper.ContainsKey( "Direction" ) )
                particleComponent.DataHelper.Remove( "Direction" );

            particleComponent.AddData( "Direction" , Mathf.RoundToInt( dir.z ) );

            particleComponent.Initiate( this.hitRange.gameObject , battler.HitArea.gameObject );
        }
    }

    /// <summary>
    /// Spawns projectiles the same way as HandleOnAttack, but for the final hit. Each target first
    /// drops this attacker from its Targeted list, and the first projectile reports to
    /// HandleProjectileLastHit. Afterward the listeners are cleared so that no further animation
    /// events reach this action.
    /// </summary>
    private void HandleOnLastAttack( string data ) {

        string particle = this.attacker.Character.CasterAttackParticle;

        int oneCallback = 0;


        int tempDir = 0;

        bool hasInt = int.TryParse( data , out tempDir );

        foreach( Battler battler in targets ) {

            battler.Targeted.Remove( attacker );
            Vector3 dir = new Vector3();

            if( tempDir == 0 ) {
                dir = new Vector3( 0 , 0 , 0 );
            } else if( tempDir == 1 ) {
                dir = attacker.transform.TransformDirection( 1 , 0 , 0 );

                if( dir.x > 0 ) {
                    dir = new Vector3( 0 , 0 , 1 );
                } else if( dir.x < 0 ) {
                    dir = new Vector3( 0 , 0 , 2 );
                }
            } else if( tempDir == 2 ) {
                dir = attacker.transform.TransformDirection( -1 , 0 , 0 );

                if( dir.x > 0 ) {
                    dir = new Vector3( 0 , 0 , 1 );
                } else if( dir.x < 0 ) {
                    dir = new Vector3( 0 , 0 , 2 );
                }
            } else if( tempDir == 3 ) {
                dir = new Vector3( 0 , 0 , 3 );
            }

            GameObject hiteffect = BattlePoolingSystem.Instance.InstantiateAPS( particle );
            hiteffect.transform.position = this.hitRange.position;
            var particleComponent = hiteffect.GetComponent<BattleParticle>();
            if( particleComponent == null ) {
                Debug.Log( particle + " battle particle null" );
                HandleProjectileHit( null );
                return;
            }
            
            if( oneCallback == 0 ) {
                particleComponent.ClearOnParticle();
                particleComponent.OnParticleDone += this.HandleProjectileLastHit;
                oneCallback++;
            }

            if( particleComponent.DataHelper.ContainsKey( "Direction" ) )
                particleComponent.DataHelper.Remove( "Direction" );

            particleComponent.AddData( "Direction" , Mathf.RoundToInt( dir.z ) );

            particleComponent.Initiate( this.hitRange.gameObject , battler.HitArea.gameObject );
        
        }
        this.DestroyListener();
    }

    /// <summary>
    /// Searches encounterList for a player attacker and charList otherwise. It collects every
    /// living battler into TempTarget and returns the first one, or null when none is alive.
    /// </summary>
    private Battler FindAnothertarget(){
    	List<Battler> TempEnemy = new List<Battler>();

    	if( this.attacker.BattlerType == BattlerType.Player ){
    		TempEnemy = Battle.Instance.encounterList;
    	} else {
    		TempEnemy = Battle.Instance.charList;
    	}

    	for( int i = 0 ; i < TempEnemy.Count ; i++ ){
    		if( TempEnemy[ i ].BattlerState != BattlerState.Dead )
    			TempTarget.Add( TempEnemy[ i ] );
    	}

		if( TempTarget.Count > 0 )
			return TempTarget[ 0 ];
		else 
    		return null;
    }

    /// <summary>
    /// Ends when the target is dead and the attacker is neither attacking nor in combo, or when the
    /// attacker dies. Before the first aim it waits half a second. After that it reasserts the
    /// chosen attack state every half second, which restores Attack or Combo if another state took
    /// over. Once onDone is set, the listeners are cleared and sendDoneAct is called.
    /// </summary>
    public override IEnumerator Update() {


        while( onUpdate ) {

            if( !onDone ) {

            	if( this.targetBattler.BattlerState == BattlerState.Dead &&
                   this.attacker.BattlerState != BattlerState.Attack && this.attacker.BattlerState != BattlerState.Combo
                  && this.onDone == false ) {

            		this.onDone = true;

            	} else if( this.attacker.BattlerState == BattlerState.Dead ) {
            		this.onDone = true;
            	}
                else if( !this.onExecuted ) {

	                yield return new WaitForSeconds( 0.5f );
	                aimTarget();

	            } else if( (this.onExecuted && !this.onStartAttack) ||
	                      ( this.onStartAttack && !this.onDone ) ) {
					
					yield return new WaitForSeconds( 0.5f );

					if( _AttackType == BattlerState.Attack ) {
						this.attacker.BattlerState = BattlerState.Attack;
	                } else if( _AttackType == BattlerState.Combo ) {
	                    this.attacker.BattlerState = BattlerState.Combo;
	                }

	                yield return null;
	            } 

            } else {
				
                sendDoneAct();

                break;

            }

            yield return null;
        }
        this.DestroyListener();

        this.sendDoneAct();


    }

    /// <summary>
    /// Reaction only: living targets play their hit state and the hit sound plays. Damage and
    /// completion are left to HandleProjectileLastHit.
    /// </summary>
    private void HandleProjectileHit( BattleParticle bp ) {
        foreach( Battler battler in this.targets ) {
            if( battler.BattlerState != BattlerState.Dead )
            	battler.HitState();
        }

	    WwiseManager.Instance.PlaySFX( WwiseManager.BattleFX.Blast_Hit );
    }

    /// <summary>
    /// Deals damage to each living target and unsubscribes both handlers from the finished particle
    /// when one is given. It then sets onDone so that Update ends the action.
    /// </summary>
    private void HandleProjectileLastHit( BattleParticle bp ) {
        foreach( Battler battler in this.targets ) {
            if( battler.BattlerState != BattlerState.Dead )
            	this.attacker.Attack( battler , this.attacker );
        }

        if( bp != null ){
	        bp.OnParticleDone -= this.HandleProjectileHit;
	        bp.OnParticleDone -= this.HandleProjectileLastHit;
    	}


	    WwiseManager.Instance.PlaySFX( WwiseManager.BattleFX.Blast_Hit );

        this.onDone = true;

    }
    #endregion
}
