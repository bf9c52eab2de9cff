/*
 * Plays an encounter's offensive skill as a cutscene: the screen fades out, then the skill prefab
 * takes over with its own camera and layer. Damage is dealt when the skill's animation reports
 * that it is done. castSkill starts the fade, and the fader's fade-out event calls StartSkill to
 * build the scene. During the skill, the attacker's OnAttack event makes the targets flinch.
 * OnDoneSkill leads to onFadeComplete, which restores cameras, hierarchy and layers, deals the
 * damage and sets onDone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Calberix.battle;
using Calberix.core;

using DG.Tweening;

public class EncounterSkillAction : BaseAction {

    private List<Battler> targets;

    private ScreenFader fader;

    private GameObject hitEffect;

    private OffensiveBattleSkill _Skill;

    private BattleCameraController _CameraAnim;

    private Transform _SkillCamera;

    private Camera _camera;

    private GameObject gSkill;

    private BattlerSkillController encSkill;

    private Battler targetBattler;

    private GameObject particle;
    private GameObject effectParticle;

    private bool skillDone;

    private Transform dofTrans;

    #region implemented abstract members of BaseAction
    public EncounterSkillAction() {
    }

    public override void initAction( BattleCommand com ) {
        base.initAction( com );

        this.attacker = com.attacker;

        this.DestroyListener();

        this.targets = com.target;

        this.onExecuted = false;
        this.onDone = false;

        this.DestroyListener();

        // The command value indexes the attacker's offensive skills and is reused in
        // onFadeComplete as the skill number for damage.
        this._Skill = attacker.Character.GetOffensiveSkillByIndex( com.commandData.CommandValue );

        this.fader = Battle.Instance.ScreenFader;

        this.skillDone = false;

        this._CameraAnim = Battle.Instance.BattleCameraController;

        this._SkillCamera = this._CameraAnim.SkillCamera;

        this._camera = this._CameraAnim.GetComponent<Camera>();
        this._camera.fieldOfView = 28f;

        this.dofTrans = this._CameraAnim.GetDOF();

        // Picks the first living target; setting i to Count ends the loop.
        for( int i = 0 ; i < this.targets.Count ; i++ ) {
            if( this.targets[ i ].BattlerState != BattlerState.Dead ) {

                this.targetBattler = this.targets[ i ];
                i = this.targets.Count;
            }
        }


        this.attacker.StateController.timeTransition = 0;
    }

    /// <summary>
    /// Runs once. The fade and its StartSkill subscription happen only once, and only when at least
    /// one target is alive. If every target is dead, the action ends without a fade.
    /// </summary>
    private void castSkill() {
        if( !this.onExecuted ) {
            this.onExecuted = true;
            List<GameObject> TempObjList = new List<GameObject>();

            bool onOne = false;
            for( int i = 0 ; i < this.targets.Count ; i++ ) {
                Battler battler = this.targets[ i ];

                if( battler.BattlerState != BattlerState.Dead ) {
                    if( this.targets.Count > 0 && onOne == false ) {
                        onOne = true;
                        this.fader.OnFadeOut += StartSkill;
                        this.fader.FadeSpeed = 0.1f;
                        this.fader.EndScene();


                    }
                }
            }

            for( int i = 0 ; this.attacker.WeaponFX.Count > 0 && i < this.attacker.WeaponFX.Count ; i++ ) {
                this.attacker.WeaponFX[ i ].ActiveParticle();
            }

            if( this.targets.TrueForAll( x => x.BattlerState == BattlerState.Dead ) )
                this.onDone = true;
        }
    }

    private void initEncounterSkill() {
        this.attacker.SetBodyVisible( true );
    }

    private void StartSkill() {
        // Unsubscribes first so that later fades of the shared fader do not rebuild the skill
        // scene.
        this.fader.OnFadeOut -= this.StartSkill;

        this.initEncounterSkill();

        this.attacker.StateController.OnDoneSkill += HandleOnSkillDone;
        this.attacker.StateController.OnAttack += HandleOnAttack;

        this.attacker.transform.position = new Vector3( 0f , 0f , 0f );
        this.attacker.transform.eulerAngles = new Vector3( 0f , 180 , 0f );


        // Loads the prefab from Battle/SkillBoss/ by the skill's PrefabName, falling back to
        // IdSkill when the prefab name is empty.
        this.gSkill = GameObject.Instantiate( Resources.Load<GameObject>( "Battle/SkillBoss/" + ( this._Skill.PrefabName != string.Empty ? this._Skill.PrefabName : this._Skill.IdSkill ) ) as GameObject );
        this.gSkill.name = "LimitBreak";
        this.gSkill.transform.position = new Vector3( 0f , this.attacker.MyPlane.transform.position.y, this.attacker.MyPlane.transform.position.z  );
        this.encSkill = gSkill.GetComponent<BattlerSkillController>();

        this.encSkill.init( this._Skill );

        // Detaches the fader's parent from its own parent for the cutscene; onFadeComplete
        // reattaches it under Battle.Instance.
        this.fader.transform.parent.parent = null;

        this._CameraAnim.onSkill = true;

        if( this.dofTrans != null ) {
            // The depth-of-field transform follows the attacker's Bip001 bone at zero offset
            // during the cutscene.
            this.dofTrans.SetParent( this.attacker.transform.FindChild( "Bip001" ).transform );
            this.dofTrans.transform.localPosition = new Vector3( 0f , 0f , 0f );
        }

        this._SkillCamera.gameObject.SetActive( true );

        this._CameraAnim.Activate( false );


        // Living targets and the attacker move to the LimitBreak layer for the cutscene;
        // onFadeComplete returns the attacker and every target to Default.
        foreach( Battler battler in this.targets ) {
            if( battler.BattlerState != BattlerState.Dead ) {
                this.encSkill.ChangeLayer( battler , "LimitBreak" );

            }
        }
        this.encSkill.ChangeLayer( this.attacker , "LimitBreak" );

        this.encSkill.PlayCameraAnimation( attacker, this.targets );
    }

    /// <summary>
    /// Flinch only; damage is dealt once, in onFadeComplete.
    /// </summary>
    private void HandleOnAttack( string data ) {
        for( int i = 0 ; i < this.targets.Count ; i++ ) {
            this.targets[ i ].HitState();
        }
   }

    /// <summary>
    /// Both handlers are removed before cleanup so that a repeated event cannot run onFadeComplete
    /// twice.
    /// </summary>
    private void HandleOnSkillDone() {
        this.attacker.StateController.OnDoneSkill -= HandleOnSkillDone;
        this.attacker.StateController.OnAttack -= this.HandleOnAttack;

        this.attacker.SetActiveParticle( false );
        this.onFadeComplete();    
    }

    /// <summary>
    /// Restores the scene before dealing damage and moves each target back onto its own plane.
    /// onDone is set before the fade-in starts, and the skill object is destroyed half a second
    /// later.
    /// </summary>
    private void onFadeComplete() {

        #region Set Skill 2
        this.fader.transform.parent.SetParent( Battle.Instance.transform );

        this.encSkill.ChangeLayer( this.attacker , "Default" );
        this.attacker.transform.SetParent( Battle.Instance.Controller.transform );
        this.attacker.ActivateBattler( true );
        this.attacker.BattlerState = BattlerState.Idle;

        this._SkillCamera.transform.SetParent( this._CameraAnim.camTrans );
        this._CameraAnim.onSkill = false;
        this._CameraAnim.Activate( true );
        this._SkillCamera.gameObject.SetActive( false );
        this._CameraAnim.resetDOF();
        this._CameraAnim.ResetUICamera();

        for( int i = 0 ; i < this.targets.Count ; i++ ) {

            this.targets[ i ].transform.SetParent( Battle.Instance.Controller.transform );


            this.targets[ i ].transform.position = this.targets[ i ].MyPlane.transform.position;
            this.targets[ i ].transform.eulerAngles = this.targets[ i ].MyPlane.transform.eulerAngles;

            this.encSkill.ChangeLayer( this.targets[ i ] , "Default" );

            // Damage uses the same command value that selected the skill.
            this.attacker.SkillOffenseAttack( this.targets[ i ], this.command.commandData.CommandValue );

        }

        for( int i = 0 ; this.attacker.WeaponFX.Count > 0 && i < this.attacker.WeaponFX.Count ; i++ ) {
            this.attacker.WeaponFX[ i ].DeactiveParticle();
        }

        this.attacker.StateController.timeTransition = 0;

        this.onDone = true;
        this.fader.StartScene();

        this.attacker.SetBodyVisible( false );
        this.skillDone = true;

        GameObject.Destroy( this.gSkill , 0.5f );

        #endregion
    }

    private void InstantiateAPS( Battler target ) {
        // Spawns the attacker's hit particle 1.5 units above the target's position.
        BattlePoolingSystem.Instance.InstantiateAPS( this.attacker.GetParticleHit() , new Vector3( target.transform.position.x , target.transform.position.y + 1.5f , target.transform.position.z ) , new Quaternion( 0 , 0 , 0 , 0 ) );
    }

    /// <summary>
    /// Clears the attack, last-attack, done-attack and effect events so that handlers from earlier
    /// actions cannot fire during this one.
    /// </summary>
    private void DestroyListener() {
        if( this.attacker.StateController.IsOnAttackEvent() )
            this.attacker.StateController.ClearOnAttackEvent();

        if( this.attacker.StateController.IsOnLastAttackEvent() )
            this.attacker.StateController.ClearOnLastAttackEvent();

        if( this.attacker.StateController.IsDoneAttackEvent() )
            this.attacker.StateController.ClearOnDoneAttackEvent();

        if( this.attacker.StateController.IsOnEffectEvent() )
            this.attacker.StateController.ClearEffectEvent();
    }

    /// <summary>
    /// Calls castSkill every frame, but castSkill acts only once. After onDone, the coroutine waits
    /// half a second, reports completion and stops.
    /// </summary>
    public override IEnumerator Update() {

        while( onUpdate ) {
            if( !this.onDone ) {

                castSkill();

                if( this.skillDone ) {
                    yield return new WaitForSeconds( 0.25f );
                    this.attacker.BattlerState = BattlerState.Idle;
                }

            } else {

                yield return new WaitForSeconds( 0.5f );
                sendDoneAct();
                yield break;

            }

            yield return null;
        }

        this.DestroyListener();
    }
    #endregion
}
