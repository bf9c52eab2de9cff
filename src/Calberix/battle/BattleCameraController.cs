/*
 * Drives the battle camera rig. The parent transform, camTrans, is moved with DOTween tweens for
 * idle drift, target selection, encounter info and attack focus, while a second camera takes
 * per-character command shots from the BattleCameraPosition table loaded in Awake. Methods share
 * state through setLocation, firstSelect, isIdle, onFocus and the stored tweens: selection views
 * capture the rig pose once, KillTween stops the select tweens before new ones start, and
 * resetTarget tweens home and then chains into IdleCamera and CorrectLookAt. Handlers registered
 * in OnEnable run the preview, start, end, game-over and dead-boss sequences, and OnDisable
 * unregisters them and resets the selection, focus and tween state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.CinematicEffects;
using Calberix.core;

namespace Calberix.battle
{
	public class BattleCameraController : MonoBehaviour
	{
		public enum CameraView : int
		{
			NormalViews = 0,
			MassiveViews
		}

		/// <summary>
		/// Set in Awake to the parent transform. The selection, idle, focus and follow code moves
		/// this rig; this object's own transform is only reparented for the cinematic sequences.
		/// </summary>
		public Transform camTrans;
		/// <summary>
		/// While non-null, LateUpdate runs focusTarget or focusCrit every frame, depending on
		/// onFocus and onCrit. resetTarget and resetBlinkCamera clear it.
		/// </summary>
		public Transform targetPos;
		public Transform targetLook;
		/// <summary>
		/// Home pose, first captured from the rig in Awake. positioningCamera, RandomView and
		/// resetTarget's time-hit lock replace it; resetTarget tweens back to it and GetPoint
		/// measures from it.
		/// </summary>
		protected Vector3 oriPos;
		protected Quaternion oriRot;
		/// <summary>
		/// Rig pose captured at the start of a selection, and only while setLocation is false, so
		/// repeated selection calls keep the first pose.
		/// </summary>
		protected Vector3 currentPos;
		protected Quaternion currentRot;
		protected bool onFocus;
		protected bool onCrit;
		protected bool onReset;

		public float speed = 5;
	
		/// <summary>
		/// Cycled in order by RandomView. positioningCamera reads Views[0], so the array must hold
		/// at least one entry before that call.
		/// </summary>
		public Transform[] Views;
		public Transform[] MassiveViews;
		public Transform[] NormalViews;

		protected CameraFilterPack_Blur_Focus _Focus;
		protected CC_HueSaturationValue _HueSaturation;
		protected CC_HueSaturationValue _HueSaturationSkillCamera;
		protected Transform _FollowedObject;
        public bool changePerspective = false;
        public bool firstSelect = false;
        protected int _PartyType = 0;
        public Color PlayerTimedHitColor = Color.blue;
        public Color EnemyTimedHitColor = Color.red;

        /// <summary>
        /// Kept so that OnDisable and KillTween can stop these tweens.
        /// </summary>
        protected Tween _FocusTween;
        protected Tween _SelectTweenMove;
        protected Tween _SelectTweenRot;
        protected Tween _IdleMoveTween;
        protected Tween _IdleRotTween;

        public Transform MassiveCenter;
        public Transform NormalCenter;
        protected ScreenFader _ScreenFade;
        protected CameraSecondFader _CamFader;
        protected Animator _Anim;

        public GameObject _SecondCamera;

        protected bool setLocation = false;
        /// <summary>
        /// Set by CorrectLookAt. While it is true, Update turns the rig toward the active centre
        /// each frame on top of the drifting move tween.
        /// </summary>
        protected bool isIdle = false;
        /// <summary>
        /// While true, Update aims the second camera at the first EncounterFirstMeet battler, so
        /// that list must stay non-empty until the flag is cleared.
        /// </summary>
        protected bool previewLookAt = false;
        /// <summary>
        /// Chooses MassiveCenter over NormalCenter and switches the massive offsets in the
        /// selection and preview shots.
        /// </summary>
        public bool isMassive = false;

        protected CameraEventListener _CamEvent;
        [HideInInspector]
		public bool isSelected = false;

		public int PartyType {
			get {
				return _PartyType;
			}
			set {
				_PartyType = value;
			}
		}

		protected Camera _ThisCamera;
		public Transform SkillCamera;
		protected Camera _Camera2;
		protected bool inProgress = false;
		/// <summary>
		/// Cleared by TimeHitHandler and at battle end. While false, the next OnCommandCharacter
		/// fades over 0.5 s; after that, switches are instant.
		/// </summary>
		protected bool isFirst = false;
		protected bool swap =false;
		public Camera MainCamera {
			get { return _ThisCamera; }
		}

		/// <summary>
		/// Index of the next Views entry for RandomView; it wraps back to 0.
		/// </summary>
		private int _CameraTurn = 0;

		public Camera _UICamera;
		public Transform LockedTimeHitPos;
		protected BattleSecondCameraController _SecondCameraController;
		public bool onSkill;
		/// <summary>
		/// Each child of this object paired with its active state at Awake, so OnDisable can
		/// restore those states.
		/// </summary>
		private List<VectorTransformBool> _ListObject;
		/// <summary>
		/// DOFCenter's parent and world position at Awake. resetDOF restores both after the preview
		/// and death cinematics reparent it; OnDisable and resetBlinkCamera restore only the
		/// position.
		/// </summary>
		protected Transform _DOFOriParent;
		protected Vector3 _DOFOriPos;
		public Transform DOFCenter;
		public BattleCameraPosition CameraPositions;
		/// <summary>
		/// Screen-sized ARGB32 texture, rebuilt on each OnEnable. LoadTargetTexture makes the main
		/// camera render into it.
		/// </summary>
		private RenderTexture _CameraRenderTexture;
		private AntiAliasing _AA;

		/// <summary>
		/// Resolves components from the second camera, the parent rig, this object and SkillCamera.
		/// _SecondCamera and SkillCamera must be assigned before this runs.
		/// </summary>
		void Awake(){
			_CamFader = CalberixUtility.GetComponentInChildren<CameraSecondFader>( _SecondCamera.gameObject, -1, 0 );
			_SecondCameraController = CalberixUtility.GetComponentInChildren<BattleSecondCameraController>( _SecondCamera.gameObject, -1, 0 );
			camTrans = transform.parent;
			oriPos = camTrans.position;
			oriRot = camTrans.rotation;
			_Anim = CalberixUtility.GetComponentInChildren<Animator>( camTrans.gameObject, -1, 0 );
			_CamEvent = CalberixUtility.GetComponentInChildren<CameraEventListener>( camTrans.gameObject, -1, 0 );
			// The Animator stays off until the start, end or game-over handlers enable it, so
			// tweens and LookAt control the rig until then.
			_Anim.enabled = false;
			_Focus = CalberixUtility.GetComponentInChildren<CameraFilterPack_Blur_Focus>( gameObject, -1, 0 );
			_HueSaturation = CalberixUtility.GetComponentInChildren<CC_HueSaturationValue>( gameObject, -1, 0 );
			_HueSaturationSkillCamera = CalberixUtility.GetComponentInChildren<CC_HueSaturationValue>( SkillCamera.gameObject, -1, 0 );
			_ThisCamera = CalberixUtility.GetComponentInChildren<Camera>( gameObject, -1, 0 );
			_Camera2 = CalberixUtility.GetComponentInChildren<Camera>( _SecondCamera.gameObject, -1, 0 );

			_ListObject = new List<VectorTransformBool>( );
			foreach( Transform t in transform ){
				_ListObject.Add( new VectorTransformBool( t, t.gameObject.activeInHierarchy ) );
			}

			if( DOFCenter != null ){
				_DOFOriParent = DOFCenter.parent;
				_DOFOriPos = DOFCenter.position;
			}

			// Loaded from Resources, so this replaces any value assigned in the Inspector.
			CameraPositions = Resources.Load<BattleCameraPosition>( "Battle/Player Camera Position" );
		}

		void Start(){
			// WaitPreview later sets this fader's FadeSpeed.
			_ScreenFade = Battle.Instance.ScreenFader;
		}

		/// <summary>
		/// Registers the eight camera event handlers. It then makes this camera the announced main
		/// camera, brings up the second camera in its inactive mode, sets both fields of view to 30
		/// and rebuilds the render texture.
		/// </summary>
		void OnEnable(){
			EventManager.Instance.AddListener<CameraFollowEvent>( CameraFollowHandler );
			EventManager.Instance.AddListener<SetTimeHitStatusEvent>( TimeHitHandler );
			EventManager.Instance.AddListener<CameraPreviewEncounter>( HandleOnPreviewCamera );
			EventManager.Instance.AddListener<CameraStartBattle>( HandleOnStartView );
			EventManager.Instance.AddListener<CameraEndBattle>( HandleEndBattle );
			EventManager.Instance.AddListener<CameraRandomView>( HandleRandomCamera );
			EventManager.Instance.AddListener<CameraGameOver>( HandleGameOverCamera );
			EventManager.Instance.AddListener<CameraDeadCinematic>( HandleDeadCinematicBoss );

			Activate( true );

			_SecondCamera.SetActive(true);
			_SecondCamera.GetComponent<BattleSecondCameraController>().Activate(false);


			_ThisCamera.fieldOfView = 30;
			_Camera2.fieldOfView = 30;
			initCamera( );

            // The old texture is detached from the camera before it is released and destroyed. The
            // new one is allocated at the current screen size, so a resolution change takes effect
            // on the next enable.
            UnloadTargetTexture();
            if( _CameraRenderTexture != null ){
                _CameraRenderTexture.Release();
                Destroy( _CameraRenderTexture );
            }

            _CameraRenderTexture = new RenderTexture( Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32 );
            _CameraRenderTexture.Create();
        }

		void OnDisable(){
			// Unregistering is skipped when the event manager instance is null. The reset below
			// runs either way, so a later enable starts from the default state.
			if( EventManager.Instance != null ){
				EventManager.Instance.RemoveListener<CameraFollowEvent>( CameraFollowHandler );
				EventManager.Instance.RemoveListener<SetTimeHitStatusEvent>( TimeHitHandler );
				EventManager.Instance.RemoveListener<CameraStartBattle>( HandleOnStartView );
				EventManager.Instance.RemoveListener<CameraEndBattle>( HandleEndBattle );
				EventManager.Instance.RemoveListener<CameraRandomView>( HandleRandomCamera );
				EventManager.Instance.RemoveListener<CameraPreviewEncounter>( HandleOnPreviewCamera );
				EventManager.Instance.RemoveListener<CameraGameOver>( HandleGameOverCamera );
				EventManager.Instance.RemoveListener<CameraDeadCinematic>( HandleDeadCinematicBoss );
			}
			targetPos = null;
			targetLook = null;
			onFocus = false;
			onCrit =false;
			onReset = false;
			_FollowedObject= null;
			currentPos = new Vector3();
			currentRot = new Quaternion();
			changePerspective = false;
			firstSelect =false;
			_PartyType = 0;
			if( DOFCenter != null ){
				DOFCenter.position = _DOFOriPos;
			}
			// Puts every child back to the active state recorded in Awake.
			foreach( VectorTransformBool vectorBoolPair in _ListObject ){
				vectorBoolPair.x.gameObject.SetActive( vectorBoolPair.y );
			}

			// Each of the five stored tweens is killed and its field nulled.
			if( _FocusTween != null ){
				_FocusTween.Kill();
				_FocusTween = null;
			}

			if( _SelectTweenMove != null ){
				_SelectTweenMove.Kill();
				_SelectTweenMove = null;
			}
			if( _SelectTweenRot != null ){
				_SelectTweenRot.Kill();
				_SelectTweenRot = null;
			}
			if( _IdleMoveTween != null ){
				_IdleMoveTween.Kill();
				_IdleMoveTween = null;
			}
			if( _IdleRotTween != null ){
				_IdleRotTween.Kill();
				_IdleRotTween = null;
			}
			

			setLocation = false;
			isIdle = false;
			previewLookAt = false;
			isMassive = false;
			isSelected = false;
			inProgress = false;
			isFirst = false;
			swap =false;
			_CameraTurn = 0;
			onSkill =false;
		}

		/// <summary>
		/// Snaps the rig back to oriPos without tweening and aims it at the massive or normal
		/// centre. setLocation becomes false and firstSelect true, so the next selection
		/// re-captures the pose and jumps rather than tweens.
		/// </summary>
		public virtual void resetBlinkCamera(){
			if( DOFCenter != null ){
				DOFCenter.position = _DOFOriPos;
			}
			_ThisCamera.fieldOfView = 30;
			ResetUICamera( );

			KillTween();
			setLocation=false;
			targetPos =null;
			changePerspective = false;
			firstSelect = true;

			camTrans.transform.position = oriPos;
			if(isMassive){
				camTrans.LookAt( MassiveCenter );
			}else{
				camTrans.LookAt( NormalCenter );
			}
		}

		/// <summary>
		/// Completion callback of resetTarget's move. It turns toward the centre over 5 s in
		/// massive mode or 0.25 s otherwise; CorrectLookAt then starts the idle drift.
		/// </summary>
		protected void IdleCamera(){
			if(isMassive){
				_SelectTweenRot = camTrans.DOLookAt( MassiveCenter.position, 5f ,AxisConstraint.None, Vector3.up ).OnComplete(CorrectLookAt);

			}
			else{
				_SelectTweenRot = camTrans.DOLookAt( NormalCenter.position, 0.25f, AxisConstraint.None, Vector3.up).OnComplete(CorrectLookAt);
			}
		}

		/// <summary>
		/// Ends the look tween and starts an endless yo-yo move between oriPos and oriPos plus one
		/// unit on each axis, taking 9 s per leg. For example, (0,2,-8) drifts to (1,3,-7) and
		/// back. isIdle keeps the centre in view during the drift.
		/// </summary>
		protected void CorrectLookAt(){
			KillTween();
			isIdle = true;
			_SelectTweenMove = camTrans.DOMove( new Vector3( oriPos.x +1, oriPos.y+1, oriPos.z +1 ), 9f,false ).SetLoops( -1, LoopType.Yoyo ).SetEase( Ease.InOutQuad ); 
		}

        /// <summary>
        /// Target-selection shot. Each branch works out a destination pose, puts the rig back where
        /// it was, and then either snaps (firstSelect) or tweens over 0.5 s. SetUpdate(true) runs
        /// the tweens on unscaled time, so they still move while time scale is changed.
        /// </summary>
        public virtual void pointerView(Battler target, bool isSingle){ 
			StopAllCoroutines();
			StartCoroutine(ChangeCamera(false, 0));
			if( DOFCenter != null ){
				DOFCenter.position = target.HitArea.position;
			}

			if( isMassive ){
				_ThisCamera.fieldOfView = 40.0f;
			}else{
				_ThisCamera.fieldOfView = 40.0f;
			}
			ResetUICamera( );
			// Only the first selection after a reset captures the pose; resetTarget and
			// resetBlinkCamera clear setLocation.
			if(!setLocation){
				currentPos = camTrans.transform.position;
				currentRot = camTrans.transform.rotation;
				setLocation = true;
			}

			isIdle = false;
			changePerspective = false;
			KillTween();
			if(isSingle){
				Encounter encounter = target.Character as Encounter;
				Vector3 tempRot = camTrans.transform.eulerAngles;
				Vector3 tempPos = camTrans.transform.position;

				Transform camPointingLocation = target.CameraPointingLocation;
				float xOffset = 0;
				// For a single target, the camera sits at height 1.75 and its z is shifted by
				// BattlePosition.y minus 4.5. For example, a pointing location at z 10 with
				// BattlePosition.y 2 gives z 7.5.
				float yOffset= target.BattlePosition.y - 4.5f;
				float zOffset = -7;

				Vector3 camPosition = new Vector3(camPointingLocation.transform.position.x+xOffset, 1.75f, camPointingLocation.transform.position.z+yOffset);
				// The rig is moved to the destination only so that LookAt can produce the
				// rotation; the saved pose is restored before snapping or tweening.
				camTrans.transform.position = camPosition;
				camTrans.transform.LookAt(camPointingLocation.transform);
				Vector3 camRot = camTrans.transform.eulerAngles;

				// For these three IDs the massive-mode z becomes -14 instead of -7. zOffset is
				// read only in the massive branch.
				if((target.Character._ID=="CB-03")||(target.Character._ID=="CB-04")||(target.Character._ID=="CB-05")){
					zOffset = -14;
				};

				if(isMassive){
					// Massive mode uses an absolute z and a fixed pitch of 355 degrees (that is,
					// -5) instead of the LookAt result.
					camPosition = new Vector3(camPointingLocation.transform.position.x+xOffset, camPointingLocation.transform.position.y, zOffset);
					camRot = new Vector3(355,0,0);
				}

				camTrans.transform.eulerAngles = tempRot;
				camTrans.transform.position = tempPos;

				if(firstSelect){
					camTrans.transform.position = camPosition;
					camTrans.transform.eulerAngles = camRot;
				}
				else{
					_SelectTweenMove = camTrans.DOMove( camPosition, 0.5f,false ).SetUpdate(true).SetEase(Ease.OutQuad); 
					_SelectTweenRot = camTrans.DORotate( camRot, 0.5f).SetUpdate(true); 
				}
			}else{
				Encounter encounter = target.Character as Encounter;
				Vector3 tempRot = camTrans.transform.eulerAngles;
				Vector3 tempPos = camTrans.transform.position;
				// Group targets: massive encounters get a fixed pose. Other targets are placed 9
				// units below their local z and 2 units above their world scale height, pitched 13
				// degrees. For example, lossyScale.y 1.5 and local z 4 give (0, 3.5, -5).
				if(encounter.MonsterSize == EncounterSize.Massive){
				Vector3 camPosition = new Vector3(0, 2.8f, -7); 
				Vector3 camRot = new Vector3(355,0,0);
					if(firstSelect){
						camTrans.transform.position = camPosition;
						camTrans.transform.eulerAngles = camRot;
					}else{
						_SelectTweenMove = camTrans.DOMove( camPosition, 0.5f,false ).SetUpdate(true).SetEase(Ease.OutQuad); 
						_SelectTweenRot = camTrans.DORotate( camRot, 0.5f).SetUpdate(true); 
					}
				}else{
					Vector3 camPosition = new Vector3(0, target.transform.lossyScale.y+2f, target.transform.localPosition.z-9); 
					Vector3 camRot = new Vector3(13,0,0);
					if(firstSelect){
						camTrans.transform.position = camPosition;
						camTrans.transform.eulerAngles = camRot;
					}else{
						_SelectTweenMove = camTrans.DOMove( camPosition, 0.5f,false ).SetUpdate(true).SetEase(Ease.OutQuad); 
						_SelectTweenRot = camTrans.DORotate( camRot, 0.5f).SetUpdate(true); 
					}
				}
			}
			// firstSelect is cleared only once isSelected is true, so until then every call snaps.
			if(isSelected == true){
				firstSelect = false;
			}

			// Hands the display back to the primary camera at once and stops the second camera's
			// tweens.
			_CamFader.TransToPrimaryCamera(0f);
			_SecondCameraController.KillTween();

		} 

		/// <summary>
		/// Encounter info shot. It uses the same capture, restore and snap-or-tween pattern as
		/// pointerView, but the destination is the battler's CameraInfoLocation position with that
		/// transform's local Euler angles.
		/// </summary>
		public virtual void InfoEncounterView(Battler target, bool isSingle){
			StopAllCoroutines();
			StartCoroutine(ChangeCamera(false, 0));
			if( DOFCenter != null ){
				DOFCenter.position = target.HitArea.position;
			}
			_ThisCamera.fieldOfView = 40.0f;
			ResetUICamera( );

			// When the target has a preview animation, it is entered with a 35% chance per view.
			// CalberixUtility.Random(0, 100) below 35 triggers it.
			if( target.SetPreviewAnim() ){
				int roll = CalberixUtility.Random(0, 100);
				if( roll < 35 ){
					target.BattlerState = BattlerState.Preview;
				}
			}

			if(!setLocation){
				currentPos = camTrans.transform.position;
				currentRot = camTrans.transform.rotation;
				setLocation = true;
			}

			isIdle = false;
			changePerspective = false;
			KillTween();

			Encounter encounter = target.Character as Encounter;
			Vector3 tempRot = camTrans.transform.eulerAngles;
			Vector3 tempPos = camTrans.transform.position;

			Transform camPointingLocation = target.CameraInfoLocation;
			Vector3 camPosition = new Vector3(camPointingLocation.transform.position.x, camPointingLocation.transform.position.y, camPointingLocation.transform.position.z); 
			camTrans.transform.position = camPosition;

			Vector3 camRot = camPointingLocation.transform.localEulerAngles;



			camTrans.transform.eulerAngles = tempRot;
			camTrans.transform.position = tempPos;

			if(firstSelect){
				camTrans.transform.position = camPosition;
				camTrans.transform.localEulerAngles = camRot;
			}
			else{
				_SelectTweenMove = camTrans.DOMove( camPosition, 0.5f,false ).SetUpdate(true).SetEase(Ease.OutQuad); 
				_SelectTweenRot = camTrans.DORotate( camRot, 0.5f).SetUpdate(true); 
			}
		} 



		/// <summary>
		/// Stops the two select tweens without nulling them. The idle yo-yo move is also held in
		/// _SelectTweenMove, so this ends the idle drift too.
		/// </summary>
		public void KillTween(){
			if(_SelectTweenMove!=null){
				_SelectTweenMove.Kill();
			}
			if(_SelectTweenRot!=null){
				_SelectTweenRot.Kill();
			}
		}


		 
		/// <summary>
		/// Party-member view. A single target puts the camera 0.75 above and 4 units along +z from
		/// the pointing location, looking back at it. The group case always snaps to (0, 3.5, 7.5)
		/// facing 180 degrees. This is the only view that sets changePerspective to true.
		/// </summary>
		public void  characterSelectView(Battler battler, bool isSingle){
			StopAllCoroutines();
			StartCoroutine(ChangeCamera(false, 0));
			_ThisCamera.fieldOfView = 40.0f;
			ResetUICamera( );
			if(!setLocation){
				currentPos = camTrans.transform.position;
				currentRot = camTrans.transform.rotation;
				setLocation= true;
			}

			isIdle = false;
			changePerspective = true;
			KillTween();
			if(isSingle){
				Vector3 tempRot = camTrans.transform.eulerAngles;
				Vector3 tempPos = camTrans.transform.position;
				Transform camPointingLocation = battler.CameraPointingLocation;

				Vector3 camPosition = new Vector3(camPointingLocation.transform.position.x, camPointingLocation.transform.position.y+0.75f, camPointingLocation.transform.position.z+4);
				camTrans.transform.position = camPosition;
				camTrans.transform.LookAt(camPointingLocation);
				Vector3 camRot = camTrans.transform.eulerAngles;

				camTrans.transform.eulerAngles = tempRot;
				camTrans.transform.position = tempPos;

				if(firstSelect){
					camTrans.transform.position = camPosition;
					camTrans.transform.eulerAngles = camRot;
				}
				else{
					_SelectTweenMove = camTrans.DOMove( camPosition, 0.5f,false ).SetUpdate(true).SetEase(Ease.OutQuad); 
				   _SelectTweenRot = camTrans.DORotate( camRot, 0.5f);
				}
			}else{
				changePerspective = true;
				Vector3 tempRot = camTrans.transform.eulerAngles;
				Vector3 tempPos = camTrans.transform.position;

				Vector3 camPosition = new Vector3(0, 3.5f, 7.5f);
				Vector3 camRot = new Vector3(20,180,0);
				camTrans.transform.position = camPosition;
				camTrans.transform.eulerAngles = camRot;
			}

			if(isSelected == true){
				firstSelect = false;

			}
			if( DOFCenter!= null ){
				DOFCenter.transform.position = battler.CameraPointingLocation.position;
			}

			_CamFader.TransToPrimaryCamera(0f);
			_SecondCameraController.KillTween();
		} 

		/// <summary>
		/// Makes Views[0] the home pose, tweens there through resetTarget, and marks the
		/// controller's first camera move.
		/// </summary>
		public void positioningCamera(){
			changePerspective = false;
			oriRot = Views[0].rotation;
			oriPos = Views[0].position;
			currentPos = oriPos;
			currentRot = oriRot;
			resetTarget(false);

			Battle.Instance.Controller.CameraFirstMove = true;
		}

		/// <summary>
		/// Tweens the rig home, moving over 1 s with OutQuad and rotating over 0.8 s; the move's
		/// completion starts IdleCamera. With afterTimeHit and a LockedTimeHitPos, that transform's
		/// pose first replaces the home pose for all later resets.
		/// </summary>
		public void resetTarget(bool afterTimeHit){
			KillTween();
			setLocation=false;
			isIdle = false;
			targetPos =null;
			changePerspective = false;
			firstSelect = true;

			if( afterTimeHit && LockedTimeHitPos != null ){
				oriPos = LockedTimeHitPos.position;
				oriRot = LockedTimeHitPos.rotation;
			}

			_SelectTweenMove = camTrans.DOMove( oriPos, 1f,false ).SetEase (Ease.OutQuad).OnComplete(IdleCamera); 
			_SelectTweenRot = camTrans.DORotate( oriRot.eulerAngles, 0.8f);
		}

		private void SetSkyBox(){
			SkyboxSetter skySettr = _ThisCamera.GetComponent<SkyboxSetter>();
			SkyboxSetter skySettr2 = _SecondCamera.GetComponent<SkyboxSetter>();
			// Disabling and then re-enabling the component makes Unity run its OnDisable and
			// OnEnable again.
			if( skySettr != null ){
				skySettr.enabled = false;
				skySettr.enabled = true;
			}
		}

		/// <summary>
		/// Command shot on the second camera. It activates the encounter battlers, aligns the
		/// battler with its plane, and looks up the shot by grid position. The massive table is
		/// used when _PartyType is 1 and the normal table otherwise. It then places the second
		/// camera, starts its tween view and hands the display over.
		/// </summary>
		public virtual void OnCommandCharacter( Battler battler ){
			_SecondCamera.SetActive(true);
			_SecondCamera.GetComponent<BattleSecondCameraController>().Activate(true);

            Battle.Instance.encounterList.ForEach(delegate(Battler x) { x.ActivateBattler(true); });

            battler.transform.eulerAngles = battler.MyPlane.transform.eulerAngles;

			float heightDiff = (battler.BattlePosition.x-1)*-0.75f;;
			firstSelect = true;
			if( DOFCenter != null ){
				DOFCenter.position = battler.HitRange.position;
			}

			_Camera2.fieldOfView = 50.0f;

			_CamFader.TransToPrimaryCamera(0f);
			_SecondCameraController.KillTween();
			// Row comes from BattlePosition.y and column from x, both cast to int, so fractional
			// positions truncate. The table must cover every cell a battler can occupy.
			BattleCameraPosition.CameraPosition cameraPosition = CameraPositions.Rows[(int)battler.BattlePosition.y].ColoumnMassive[(int)battler.BattlePosition.x];

			if( _PartyType==1){
				cameraPosition = CameraPositions.Rows[(int)battler.BattlePosition.y].ColoumnMassive[(int)battler.BattlePosition.x];
			}else{
				cameraPosition = CameraPositions.Rows[(int)battler.BattlePosition.y].ColoumnNormal[(int)battler.BattlePosition.x];
			}

			if( cameraPosition.IsPositionLocal ){
				// Local positions are offsets from the battler. For example, an unrotated,
				// unscaled battler at (2,0,5) with a stored offset of (0,1.5,-3) puts the camera
				// at (2,1.5,2).
				_SecondCamera.transform.position = battler.transform.TransformPoint(new Vector3(cameraPosition.Position.x, cameraPosition.Position.y, cameraPosition.Position.z));
			}else{
				_SecondCamera.transform.position = new Vector3(cameraPosition.Position.x, cameraPosition.Position.y, cameraPosition.Position.z);
			}

			if( cameraPosition.IsRotationLocal ){
				// In this branch the stored rotation is applied relative to the battler's
				// rotation. Roll is then forced to zero.
				_SecondCamera.transform.eulerAngles = (battler.transform.rotation * Quaternion.Euler(cameraPosition.Rotation.x, cameraPosition.Rotation.y, cameraPosition.Rotation.z)).eulerAngles;
				_SecondCamera.transform.eulerAngles = new Vector3( _SecondCamera.transform.eulerAngles.x, _SecondCamera.transform.eulerAngles.y, 0f );
			}else{
				_SecondCamera.transform.eulerAngles = new Vector3(cameraPosition.Rotation.x, cameraPosition.Rotation.y, cameraPosition.Rotation.z);
			}

			// A non-positive FOV keeps the 50 set above.
			if( cameraPosition.FOV > 0f){
				_Camera2.fieldOfView = cameraPosition.FOV;
			}

			_SecondCameraController.StartTweenView();
			// The first command after a reset fades for 0.5 s and disables the main camera after
			// 0.5 s. Later commands switch at once.
			if(!isFirst){
				isFirst = true;

				_CamFader.TransToSecondCamera(0.5f);
				StartCoroutine(ChangeCamera(true, 0.5f));
			}else{
				_CamFader.TransToSecondCamera(0f);
				StartCoroutine(ChangeCamera(true, 0f));
			}

		}

		/// <summary>
		/// Leaves the command shot. StopAllCoroutines also cancels a pending delayed switch to the
		/// second camera and any running WaitPreview. The rig then snaps home through
		/// resetBlinkCamera.
		/// </summary>
		public void StopCommandCharacter(){
			StopAllCoroutines();
			StartCoroutine(ChangeCamera(false, 0));

			Battle.Instance.battlerList.ForEach(delegate(Battler x) { x.ActivateBattler(true); });

			_CamFader.TransToPrimaryCamera(0f);
			_SecondCameraController.KillTween();
			resetBlinkCamera();

		} 
		/// <summary>
		/// Returns to the main camera like StopCommandCharacter, but leaves running coroutines and
		/// battler activation untouched.
		/// </summary>
		public void ChangeCharCamera(){
			StartCoroutine(ChangeCamera(false, 0f));

			_CamFader.TransToPrimaryCamera(0f);
			_SecondCameraController.KillTween();

			resetBlinkCamera();

		} 

		/// <summary>
		/// After the delay, true disables the main and UI cameras so the second camera shows. false
		/// re-enables them and deactivates the second camera, but does nothing while onSkill is
		/// true.
		/// </summary>
		public IEnumerator ChangeCamera( bool isCommand, float duration ){
				yield return new WaitForSeconds( duration );	
				if( isCommand){
					_ThisCamera.enabled = false;
					_UICamera.enabled = false;
				}else{
					if( !onSkill ){
						_ThisCamera.enabled = true;
						_UICamera.enabled = true;
						_CamFader.TransToPrimaryCamera(0f);
						_SecondCamera.SetActive(false);
						_SecondCamera.GetComponent<BattleSecondCameraController>().Activate(false);
					}
				}
		}

		/// <summary>
		/// Empty hook, called from OnEnable after both fields of view are set.
		/// </summary>
		public virtual void initCamera(){
		}

		/// <summary>
		/// Steps through Views in order; with three views, successive calls use 0, 1, 2, 0. It
		/// changes only the stored home pose, and the rig moves when resetTarget next runs.
		/// </summary>
		protected void RandomView(){
			if( Views!= null && Views.Length > 0){
				oriRot = Views[_CameraTurn].rotation;
				oriPos = Views[_CameraTurn].position;
				_CameraTurn++;
				if(_CameraTurn>Views.Length-1)
				{
					_CameraTurn =0;
				}
				currentPos = oriPos;
				currentRot = oriRot;
			}
		}

		/// <summary>
		/// Sets onFocus, so LateUpdate calls this again every frame while targetPos is set. When
		/// pos and look are the same transform, the camera goes to GetPoint's x, 1.5 above and 1.75
		/// behind the target on z. In that case it turns toward the target with only the Y axis
		/// constrained.
		/// </summary>
		public void focusTarget( Transform pos, Transform look){
			StartCoroutine(ChangeCamera(false, 0));
			isIdle = false;
			targetPos = pos;
			targetLook = look;
			onFocus = true;

			if(pos.Equals(look)){ 
				Vector3 point = GetPoint();
				camTrans.DOMove(new Vector3(point.x, targetPos.position.y+1.5f, targetPos.position.z-1.75f), 0.5f, false).SetUpdate(true);
				camTrans.DOLookAt(targetPos.position, 0.5f, AxisConstraint.Y).SetUpdate(true);

				if( DOFCenter!= null ){
					DOFCenter.transform.position = targetPos.position;
				}

			}else{

				if(_PartyType == 0){

					// Example: an unrotated target at (3,0,2) with party type 0 moves the rig
					// toward (2.75, 1.5, -1). The other party type mirrors x and pulls back to -4.
					Vector3 offset = new Vector3( -0.25f, 1.5f, -3f );
					// The target's rotation turns the offset, so the push direction follows the
					// way the target faces.
					Quaternion rotation = Quaternion.Euler( targetPos.eulerAngles );
					Vector3 pushedPosition = rotation * offset;
					camTrans.DOMove(targetPos.position + pushedPosition , 0.5f, false).SetUpdate(true);
				}else{
					Vector3 offset = new Vector3( 0.25f, 1.5f, -4f );
					Quaternion rotation = Quaternion.Euler( targetPos.eulerAngles );
					Vector3 pushedPosition = rotation * offset;
					camTrans.DOMove(targetPos.position + pushedPosition , 0.5f, false).SetUpdate(true);
				}

				if( DOFCenter!= null ){
					DOFCenter.transform.position = targetLook.position;
				}
				camTrans.DOLookAt(targetLook.position, 0.4f, AxisConstraint.Y).SetUpdate(true);
			}
		}

		/// <summary>
		/// Aims at the target and moves toward GetPoint at 1.5 times speed per second. With speed 5
		/// at 60 fps, that is 0.125 units per frame.
		/// </summary>
		public void focusCrit(Transform targetCrit){
			
			isIdle = false;
			targetPos = targetCrit;
			onCrit = true;
			camTrans.LookAt(targetPos);
			float step = speed * Time.deltaTime;
			Vector3 point = GetPoint();
			camTrans.position = Vector3.MoveTowards(camTrans.position, point, step*1.5f);
		}

		/// <summary>
		/// Midpoint between the home pose and the target, shifted one unit along the direction
		/// crossed with -forward. For example, oriPos (0,0,0) and target (4,0,0) give direction
		/// (1,0,0), cross (0,1,0) and result (2,1,0). If the direction is zero or parallel to z,
		/// the shift vanishes and the midpoint is returned.
		/// </summary>
		protected Vector3 GetPoint(){
			Vector3 pos1 =  oriPos;
			Vector3 pos2 =  targetPos.position;
			Vector3 myDirection = (pos2 - pos1).normalized;
			Vector3 upSpot = Vector3.Cross(myDirection, -Vector3.forward);
			Vector3 point = (pos1 + pos2)/2;
			Vector3 result = point+upSpot;
			return result; 
		}

		protected void LateUpdate(){
			if(targetPos!=null){
				if(onFocus){
					focusTarget(targetPos,targetLook);
				}else if(onCrit){
					focusCrit(targetPos);
				}
			}

			// Follow is applied after the focus step, so a followed object overrides any focus
			// placement made in the same frame.
			if( _FollowedObject != null ){
				camTrans.position = _FollowedObject.position;
				camTrans.eulerAngles = _FollowedObject.eulerAngles;
			}
		}

		protected void Update(){
			if(isIdle){
				if(isMassive){
					camTrans.LookAt(MassiveCenter);
				}else{
					camTrans.LookAt(NormalCenter);
				}
			}
			if(previewLookAt){
				// Reads EncounterFirstMeet[0] every frame. WaitPreview clears previewLookAt before
				// removing that battler.
				_SecondCamera.transform.LookAt(Battle.Instance.Controller.EncounterFirstMeet[ 0 ].CameraPointingLocation.transform); 
			}
		}

		protected void CameraFollowHandler( CameraFollowEvent c ){
			_FollowedObject = c.FollowedObject;

			// Clearing the followed object snaps the rig straight back to the home pose.
			if( _FollowedObject == null){
				camTrans.position = oriPos;
				camTrans.eulerAngles = oriRot.eulerAngles;
			}
		}

		protected void TimeHitHandler( SetTimeHitStatusEvent e ){
			// Resetting isFirst makes the next command shot fade again.
			isFirst = false;
			if( e.IsTimeHit !=false ){
				// Player attackers get a pooled marker and enemy attackers an enemy rim colour;
				// each defender is tinted by its side.
				if(e.Attacker.BattlerType==BattlerType.Player){
					e.Attacker.TimeHitMarker = BattlePoolingSystem.Instance.InstantiateAPS("LightUp");
				}else{
					e.Attacker.ChangeRimColor( EnemyTimedHitColor, 1f );
				}

				for( int i = 0; i < e.Defenders.Length; i++ ){
					Battler defender = e.Defenders[i];
					if( defender.BattlerType == BattlerType.Player ){
						defender.ChangeRimColor( PlayerTimedHitColor, 1f );
					}else{
						defender.ChangeRimColor( EnemyTimedHitColor, 1f );
					}
			}

				WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Zoom);
				// Both cameras desaturate to -50 over 0.25 s on unscaled time. The branch below
				// returns them to 0.
				DOTween.To( x => _HueSaturation.saturation = x, _HueSaturation.saturation, -50, 0.25f ).SetUpdate(true);
				DOTween.To( x => _HueSaturationSkillCamera.saturation = x, _HueSaturationSkillCamera.saturation, -50, 0.25f ).SetUpdate(true);
				// ChangeSize is accessed through the type, so it is static and shared by every
				// blur focus instance. It grows to 4 over 1 s.
				_FocusTween = DOTween.To( x => CameraFilterPack_Blur_Focus.ChangeSize = x, CameraFilterPack_Blur_Focus.ChangeSize, 4f, 1f ).SetUpdate(true);
				
			}else{

				WwiseManager.Instance.StopSFX(WwiseManager.BattleFX.Zoom);
				e.Attacker.StopShaderSequence();
				foreach(Battler defender in e.Defenders){
					defender.StopShaderSequence();
				}

				DOTween.To( x => _HueSaturation.saturation = x, _HueSaturation.saturation, 0, 0.25f ).SetUpdate(true);
				DOTween.To( x => _HueSaturationSkillCamera.saturation = x, _HueSaturationSkillCamera.saturation, 0, 0.25f ).SetUpdate(true);
				// Kill(true) jumps the grow tween to its end value; the shrink to 0.11 then starts
				// from that size.
				_FocusTween.Kill( true );
				DOTween.To( x => CameraFilterPack_Blur_Focus.ChangeSize = x, CameraFilterPack_Blur_Focus.ChangeSize, 0.11f, 0.25f ).SetUpdate(true);
			}
		}

		/// <summary>
		/// Plays the start animation, using the massive variant when party type is not 0. It then
		/// unsubscribes itself, so only the first start event after each enable is handled.
		/// </summary>
		private void HandleOnStartView( CameraStartBattle c ){
			_Anim.enabled = true;
			if( _PartyType == 0 ){
				_Anim.CrossFade("CameraStart", 0.3f);
			}else{
				_Anim.CrossFade("CameraStartMassive", 0.3f);
			}
			resetDOF();
			EventManager.Instance.RemoveListener<CameraStartBattle>( HandleOnStartView );
		}

		private void HandleRandomCamera( CameraRandomView c ){
			RandomView();
		}

		/// <summary>
		/// Leaves any command shot, reparents this object under the rig, and plays a randomly
		/// numbered end animation at FOV 45.
		/// </summary>
		private void HandleEndBattle( CameraEndBattle e ){
			StopCommandCharacter();
			transform.SetParent(camTrans);
			transform.position = new Vector3( 0, 0, 0 );
			resetDOF();
			isIdle = false;
			// The random integer picks one of the numbered end-of-battle animation states. The
			// lower bound is 1; whether the upper bound of 12 is reachable depends on
			// CalberixUtility.Random.
			int randInteger = CalberixUtility.Random(1, 12);
			_ThisCamera.fieldOfView = 45;
			_Anim.enabled = true;
			_Anim.CrossFade("CameraEnd_" + randInteger, 0.25f );
			resetCameraSettings();
			resetDOF();

		}

		private void HandleOnPreviewCamera( CameraPreviewEncounter p ){
			StartPreview();
		}

		/// <summary>
		/// Previews the first EncounterFirstMeet battler; the list must be non-empty and its
		/// Character an Encounter. BossUnique parents this object to the battler's preview helper
		/// and waits for DonePreview. Other types place the second camera 3 units back (2.5 higher
		/// when not massive), then dolly 1 down and 2.5 back over 1.5 s before RemoveBattlers.
		/// </summary>
		public virtual void StartPreview(){
			List<Battler> battlers = Battle.Instance.Controller.EncounterFirstMeet;

			if( DOFCenter != null ){
				DOFCenter.transform.position = battlers[ 0 ].CameraPointingLocation.position;
			}

			Encounter enc = battlers[0].Character as Encounter;
			Vector3 cameraPosition = new Vector3();
			switch( enc.enemyType ){
			case EnemyType.BossUnique:
				battlers[ 0 ].BattlerState = BattlerState.Preview;
				Transform helper = battlers[ 0 ].GetPreviewHelper();
				transform.SetParent( helper );
				if( DOFCenter != null ){
					DOFCenter.SetParent( battlers[0].transform );
					DOFCenter.transform.localPosition = new Vector3( 0, 0, 0 );
				}

				CameraPreviewListener cp = helper.GetComponent<CameraPreviewListener>();
				cp.ClearPreviewEvent();
				cp.DonePreview += HandleDonePreview;
				break;
			default:
				battlers[ 0 ].BattlerState = BattlerState.Preview;
				Transform battlerLocation = battlers[ 0 ].CameraPointingLocation;

				_CamFader.TransToSecondCamera(0.5f);

				if(isMassive){
					cameraPosition = new Vector3( battlerLocation.position.x, battlerLocation.position.y, battlerLocation.position.z-3);
				}else{
					cameraPosition = new Vector3( battlerLocation.position.x, battlerLocation.position.y + 2.5f, battlerLocation.position.z-3);
				}
					
				_SecondCamera.transform.position = cameraPosition;
				previewLookAt = true;
				_SecondCamera.transform.DOMove( new Vector3(cameraPosition.x, cameraPosition.y-1f, cameraPosition.z - 2.5f), 1.5f, false).OnComplete(() => RemoveBattlers( battlers[ 0 ] ));
				break;
			}
		}

		/// <summary>
		/// For two IDs the whole first-meet list is cleared; otherwise only this battler is
		/// removed. It restores the parent and DOF, starts the battle, and unsubscribes so a later
		/// preview on the same helper does not call it twice.
		/// </summary>
		protected void HandleDonePreview( CameraPreviewListener ce ){
			List<Battler> battlers = Battle.Instance.Controller.EncounterFirstMeet;
			if((ce.battler.Character._ID=="CB-03")||(ce.battler.Character._ID=="CB-04")){
				battlers.Clear();
			}else{
				Battle.Instance.Controller.EncounterFirstMeet.Remove( ce.battler );
			}
			Battle.Instance.Controller.PrevSequence = false;
			transform.SetParent(camTrans);
			transform.position = new Vector3( 0, 0, 0 );
			resetDOF();
			EventManager.Instance.TriggerEvent( new CameraStartBattle() );
			ce.DonePreview -= HandleDonePreview;
		}

		public void RemoveBattlers(Battler bat){
			StartCoroutine( WaitPreview( bat ) );
		}

		/// <summary>
		/// One second after the dolly, the rig copies the second camera's pose as the display
		/// switches back, so the cut keeps the framing. The battle start fires only once the
		/// first-meet list is empty.
		/// </summary>
		private IEnumerator WaitPreview(Battler bat){
			yield return new WaitForSeconds( 1f );

			_CamFader.TransToPrimaryCamera(0f);
			camTrans.position = _Camera2.transform.position;
			camTrans.eulerAngles = _Camera2.transform.eulerAngles;
			previewLookAt = false;
			Battle.Instance.Controller.EncounterFirstMeet.Remove( bat );
			Battle.Instance.Controller.PrevSequence = false;
			_ScreenFade.FadeSpeed = 1.5f;
			if( Battle.Instance.Controller.EncounterFirstMeet.Count == 0){
				EventManager.Instance.TriggerEvent( new CameraStartBattle() );
			}
		}

		private void HandleGameOverCamera( CameraGameOver c ){
			_Anim.enabled = true;
			_Anim.CrossFade("GameOverCam_1", 0.2f );
		}

		/// <summary>
		/// Reparents this object to the death helper and DOFCenter to the battler, marks the
		/// battler Dead, and waits for DoneCinematic. HandleDoneDeadCinematic unsubscribes and
		/// releases the controller's waitForCinematic flag.
		/// </summary>
		private void HandleDeadCinematicBoss( CameraDeadCinematic c ){
			StopCommandCharacter();
			Transform helper = c.deadTrans;
			transform.SetParent( helper );
			transform.position = new Vector3( 0, 0, 0 );

			if( DOFCenter != null ){
				DOFCenter.SetParent(c.bat.transform);
				DOFCenter.transform.localPosition = new Vector3( 0, 0, 0 );
			}
			c.bat.BattlerState = BattlerState.Dead;

			DeadCinematic dcp = helper.GetComponent<DeadCinematic>();
			dcp.ClearPreviewEvent();
			dcp.DoneCinematic += HandleDoneDeadCinematic;
			previewLookAt = false;
		}
		private void HandleDoneDeadCinematic( DeadCinematic c, Battler b ){
			c.DoneCinematic -= HandleDoneDeadCinematic;
			Battle.Instance.Controller.waitForCinematic = false;
		}
	
		/// <summary>
		/// Copies the main camera's FOV, which is why it follows each FOV change above.
		/// </summary>
		public void ResetUICamera(){
			if( _UICamera != null ){
				_UICamera.fieldOfView = _ThisCamera.fieldOfView;
			}
		}

		private void resetCameraSettings(){
			isFirst = false;
		}

		public virtual void resetDOF(){
			if( DOFCenter != null ){
				DOFCenter.SetParent(_DOFOriParent);
				DOFCenter.transform.position = _DOFOriPos;
			}
		}

		public Transform GetDOF(){
			return DOFCenter;
		}

		/// <summary>
		/// Only activation announces the camera and registers it as the global main camera;
		/// deactivation just disables both cameras.
		/// </summary>
		public void Activate( bool active ){
			if( active ){
				EventManager.Instance.TriggerEvent( new ChangeBattleCameraEvent( _ThisCamera ) );
				GlobalGameStatus.Instance.MainCamera = _ThisCamera;
			}
			_ThisCamera.enabled = active;
			_UICamera.enabled = active;

		}
        
        /// <summary>
        /// Anti-aliasing is switched off while rendering into the texture. UnloadTargetTexture
        /// switches it back on, and the component lookup is cached on first use.
        /// </summary>
        public void LoadTargetTexture()
        {
            if (_AA == null) _AA = GetComponent<AntiAliasing>();
            if (_AA != null) _AA.enabled = false;
            _ThisCamera.targetTexture = _CameraRenderTexture;
        }

        public void UnloadTargetTexture()
        {
            if (_AA == null) _AA = GetComponent<AntiAliasing>();
            if (_AA != null) _AA.enabled = true;
            _ThisCamera.targetTexture = null;
        }
	}
}
