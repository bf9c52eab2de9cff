/*
 * Runs a turn-based fencing minigame. Each turn, the player has a shrinking preparation window to
 * pick one of three attacks against an attack the enemy has already chosen. Super-skill state and
 * each skill's strength and weakness lists decide the outcome. ChangeState drives the Preparation,
 * Battle and Finish phases, and Update counts down the window and reads input. Coroutines then
 * chain the clash animation, the damage applied through FencingHitEvent and the return to
 * Preparation. Init must run before the object is enabled and before StartRound, because the state
 * code uses the participant statuses it caches; endless mode adds a timer and score events and
 * carries HP and AP into the next round through screen-fader callbacks, while story mode ends in a
 * gold reward or a game over.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using RainTree;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Calberix.GameSettings;

public class FencingController : MonoBehaviour {
	/// <summary>
	/// Current phase; endless mode sits in None after OnEnable until StartRound reaches
	/// Preparation.
	/// </summary>
	enum BattleState
	{
		Preparation,
		Battle,
		Finish,
		None,
	}

	#region UI
	[SerializeField]
	GameObject ScoreRoot;
	[SerializeField]
	RectTransform RoundRoot;
	[SerializeField]
	Text RoundText;
	[SerializeField]
	GameObject TimeBar;
	[SerializeField]
	GameOverBar GameOverBar;
	#endregion

	#region Time
	[SerializeField]
	float InitialTime = 1.5f;
	[SerializeField]
	float TurnDecreaseTime = 0.1f;
	[SerializeField]
	float RoundDecreaseTime = 0.1f;
	[SerializeField]
	float MinPrepTime = 0.75f;
	[SerializeField]
	GameObject _Battler;
	/// <summary>
	/// Base preparation window for the current round, before ChangeState subtracts the per-turn
	/// reduction.
	/// </summary>
	float CurrentRoundTime;
	/// <summary>
	/// Seconds left in this turn's window; Update counts it down and draws the time bar from it.
	/// </summary>
	float PreparationTime;
	#endregion

	#region Player
	[SerializeField]
	GameObject _Player;
	[SerializeField]
	int TestPlayerModelsId;
	[SerializeField]
	bool IsTestModel = false;
	[SerializeField]
	GameObject[] PlayerModels;
	[SerializeField]
	Image PlayerPortrait;
	#endregion

	#region Enemy Configuration
	/// <summary>
	/// Only the length, 3, is read: it bounds the loops that hide the highlight buttons.
	/// </summary>
	int[] _Inputs = new int[] { (int)KeyCode.A, (int)KeyCode.D, (int)KeyCode.S };
	[SerializeField]
	GameObject _Enemy;
	[SerializeField]
	EnemyModel[] EnemyModels;    
    [SerializeField]
	Image EnemyPortrait;
	[SerializeField]
    GameObject EnemyDialogueHelper;
	#endregion

	#region Battle pattern
	public ScreenFader FencingScreenFader;
	[SerializeField]
	Light UltimateLight;
	[SerializeField]
	GameObject UltimateDarkCover;
	[SerializeField]
	CounterTime _Timer;
	bool _IsEndless;

	/// <summary>
	/// Enemy skill index for the current turn, picked once per turn in Preparation.
	/// </summary>
	int enemyAttack;
	/// <summary>
	/// Player skill index 0, 1 or 2 from the Forward, Right or Backward input; a value of -1 skips
	/// winner resolution in Battle.
	/// </summary>
	int playerAttack;
	/// <summary>
	/// Set on the first Battle entry of a turn so a key press and the timeout can't resolve the
	/// same turn twice; Preparation clears it.
	/// </summary>
	bool battleCalculation = false;
	/// <summary>
	/// Stops a second Preparation entry in the same turn from picking a new enemy attack or
	/// starting another timeout; Battle clears it.
	/// </summary>
	bool enemyAttackChoiced = false;
	/// <summary>
	/// Lets the first OnEnable skip the missing-animator error.
	/// </summary>
	bool _IsFirstEnable = true;
	/// <summary>
	/// Score factor sent with each enemy hit: 1.5 during the first half of the input window, 1
	/// afterwards.
	/// </summary>
	float _MultiplierScore = 1f;
	#endregion

	FencingParticipantStatus playerStatus;
	FencingParticipantStatus enemyStatus;
	Animator playerAnim, enemyAnim;
	int turn = 0;
	/// <summary>
	/// Full length of the current window, used as the denominator for the time bar width.
	/// </summary>
	float tempTime = 0f;
	float maxWidthTimeBar;
	GameObject currentNPCBattler;
	BattleState currState;
	/// <summary>
	/// The side that loses the current clash and takes damage in FencingHitEvent; null on a draw.
	/// </summary>
	FencingParticipantStatus _HittedFencer;
	Vector2 _RefResolution;
	Tween AddScoreTween;
	float AddScoreOriLocalY;

	/// <summary>
	/// Caches the time bar's full width for the countdown scaling, and the canvas reference
	/// resolution used to place the round banner.
	/// </summary>
	void Awake()
	{
		RectTransform rt = TimeBar.GetComponent<RectTransform>();
		maxWidthTimeBar = rt.GetWidth();
		if(UltimateDarkCover)
		{
			UltimateDarkCover.SetActive(false);
		}
		_RefResolution = GetComponentInChildren<CanvasScaler>().referenceResolution;
	}

	#region GETTER AND SETTER
	public GameObject Battler {
		get {
			return _Battler;
		}
	}

	public GameObject Player {
		get {
			return _Player;
		}
	}

	public GameObject Enemy {
		get {
			return _Enemy;
		}
	}

	public CounterTime Timer {
		get {
			return _Timer;
		}
	}

	public GameObject CurrentNPCBattler {
		get {
			return currentNPCBattler;
		}
		set {
			currentNPCBattler = value;
		}
	}
	#endregion

	public void StartTimer()
	{
		if(_IsEndless && Timer)
			Timer.Init();
	}

	/// <summary>
	/// Must run before StartRound and Update, since they use both participant statuses. PartyModels
	/// values are one-based: a stored 1 selects PlayerModels[0].
	/// </summary>
	public void Init(string IdEnemy, bool isEndless)
	{
		_IsEndless = isEndless;
		playerStatus = Player.GetComponent<FencingParticipantStatus>();
		enemyStatus = Enemy.GetComponent<FencingParticipantStatus>();
		playerStatus.InitData("Player");
		if(IsTestModel)
		{
			ChangePlayerModel( TestPlayerModelsId - 1);
		}
		else
		{
			ChangePlayerModel(PartyManager.Instance.StoryProgression.PartyModels[(int)PartyMember.Leader] - 1);
		}
		enemyAttackChoiced = false;
		enemyStatus.InitData(IdEnemy);
		ChangeEnemyModel(enemyStatus.Model);
	}

	/// <summary>
	/// Reads the tuning values from the backend, overwriting the serialized ones, then sets this
	/// round's base window. Example: InitialTime 1.5 and RoundDecreaseTime 0.1 give round 3 a base
	/// of 1.5 - 2 × 0.1 = 1.3. The clamp keeps late rounds at or above MinPrepTime and round 0 from
	/// exceeding InitialTime.
	/// </summary>
	public void StartRound( int round )
	{
		InitialTime = CalberixBackend.Instance.GetMiniGameScore("Fencing_InitialTime");
		RoundDecreaseTime = CalberixBackend.Instance.GetMiniGameScore("Fencing_RoundDecreaseTime");
		TurnDecreaseTime = CalberixBackend.Instance.GetMiniGameScore("Fencing_TurnDecreaseTime");
		MinPrepTime = CalberixBackend.Instance.GetMiniGameScore("Fencing_MinimumTime");

		if(RoundText)
		{
			RoundText.text = round.ToString();
			RoundText.gameObject.SetActive(true);
			RoundText.rectTransform.localScale = Vector3.one;
		}

		// Mathf.Abs makes a negative tuning value shrink the window as well.
		CurrentRoundTime = InitialTime - (round - 1) * Mathf.Abs(RoundDecreaseTime);
		CurrentRoundTime = Mathf.Clamp(CurrentRoundTime, MinPrepTime, InitialTime);

		StartCoroutine(WaitToStartRound());
	}

	/// <summary>
	/// Shows the round banner, then enters Preparation and starts the endless timer.
	/// </summary>
	IEnumerator WaitToStartRound()
	{
		if(RoundRoot)
		{
			// Half the reference resolution with y negated; 1920 × 1080 gives (960, -540).
			Vector2 center = _RefResolution;
			center.x /= 2;
			center.y /= -2;
			RoundRoot.anchoredPosition = center;
			RoundRoot.DOScale(1,0);
			// Holds the banner at full size for one second, then over one second slides it to y =
			// -100 and halves its scale.
			yield return new WaitForSeconds(1);
			RoundRoot.DOAnchorPosY(-100, 1);
			RoundRoot.DOScale(0.5f,1);
			yield return new WaitForSeconds(1);

			WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Start);
		}
		else
		{
			// Without a banner the same one-second delay is kept, in real time so timeScale
			// doesn't stretch it.
			yield return CalberixUtility.WaitForRealTime(1f);
		}

		ChangeState(BattleState.Preparation);
		if(_IsEndless && Timer)
		{
			Timer.Play();
		}
	}

	/// <summary>
	/// Runs on every activation, including after TransToNextRound deactivates the object, so it
	/// resets the round time and the turn count. When an animator is missing it stops here,
	/// silently on the first enable and with an error after that.
	/// </summary>
	void OnEnable()
	{
		playerAnim = Player.GetComponentInChildren<Animator>();
		enemyAnim = Enemy.GetComponentInChildren<Animator>();

		CurrentRoundTime = InitialTime;
		turn = 0;

		if(playerAnim == null || enemyAnim == null)
		{
			if(_IsFirstEnable)
			{
				_IsFirstEnable = false;
			} else {
				Debug.LogError("Player or Enemy Animator has not been found!! Fencing won't play!!");
			}
			return;
		}

		if(RoundText)
		{
			RoundText.gameObject.SetActive(false);
		}

		// Endless mode waits in None for StartRound; story mode starts the first turn at once.
		if(_IsEndless)
		{
			ChangeState(BattleState.None);
			ScoreRoot.SetActive(true);
			Timer.gameObject.SetActive(true);
		} else {
			ChangeState(BattleState.Preparation);
			ScoreRoot.SetActive(false);
			Timer.gameObject.SetActive(false);
		}

		tempTime = PreparationTime;

		//Trick. Move to Atrirbutes Idle State.
		StartCoroutine(WaitToRebind());
	
		// Zooms the current room's first camera to its main field of view when an area is loaded.
		if( AreaController.Instance != null && AreaController.Instance.CurrRoom != null )
		{
			CameraPanning cp;
			cp = AreaController.Instance.CurrRoom.cameras[0].GetComponent<CameraPanning>();
			if(cp != null)
			{
				cp.ZoomIn( AreaController.Instance.CurrRoom.ConvertToVerticalFOV( AreaController.Instance.CurrRoom.subArea.mainHorizontalFOV));
			}
		}

		if(_IsFirstEnable)
		{
			_IsFirstEnable = false;
		}
	}

	/// <summary>
	/// Applies a state's entry actions. currState is only updated after the switch, so code run
	/// inside the switch still sees the previous state.
	/// </summary>
	void ChangeState(BattleState state)
	{		
		switch (state) {
		case BattleState.None:
			break;
		case BattleState.Preparation:
			#region Preparation State
			ClashEvent = 0;
			// The window shrinks with each completed turn. Example: a base of 1.3 and
			// TurnDecreaseTime 0.1 give 0.9 on turn 4; on turn 6 the result, 0.7, is clamped up to
			// MinPrepTime 0.75.
			PreparationTime = CurrentRoundTime - turn * Mathf.Abs(TurnDecreaseTime);
			PreparationTime = Mathf.Clamp(PreparationTime, MinPrepTime, InitialTime);
			tempTime = PreparationTime;
			playerAnim.SetInteger("State", 0);
			enemyAnim.SetInteger("State", 0);
			playerStatus.UpdateAPStatus();
			playerStatus.UpdateNameSkill();
			enemyStatus.UpdateAPStatus();
			enemyStatus.UpdateNameSkill();

			battleCalculation = false;
			// The enemy commits its attack before the player chooses. The timeout is started by
			// name so StopCoroutine with the same name can cancel it.
			if(!enemyAttackChoiced)
			{
				enemyAttack = enemyStatus.getAttackChoice();
				enemyAttackChoiced = true;
				StartCoroutine("WaitForInputTimeout",PreparationTime);
				foreach(PingPongMoveOverTime obj in TimeBar.GetComponentsInChildren<PingPongMoveOverTime>())
				{
					obj.Resume();
				}
			}

			// Clears last turn's shown choices for both sides.
			for(int i = 0 ; i < _Inputs.Length ; i++)
			{
				playerStatus.ListHighlightButton[i].SetActive(false);
			}
			for(int i = 0; i < enemyStatus.ListHighlightButton.Count; i++)
			{
				enemyStatus.ListHighlightButton[i].SetActive(false);
			}
			break;
			#endregion
		case BattleState.Battle:
			// Both sides must report ready again before WaitForAnimation returns to Preparation.
			playerStatus.NotReadyNextTurn();
			enemyStatus.NotReadyNextTurn();
			enemyAttackChoiced = false;
			#region Battle State
			if(!battleCalculation)
			{
				// Cancels the input timeout and any other running coroutine before resolving the
				// turn.
				StopAllCoroutines();
				battleCalculation = true;
				turn++;
				string winner = "draw";
				FencingAttribute.FencingSkillAttribute eSkill = enemyStatus.SkillAttribute[enemyAttack];
				// Reveals the enemy's choice whether or not the player picked one.
				enemyStatus.ListHighlightButton[enemyAttack].SetActive(true);
				if(playerAttack != -1)
				{
					FencingAttribute.FencingSkillAttribute pSkill = playerStatus.SkillAttribute[playerAttack];
					// A super skill beats any normal attack; two super skills draw.
					if(playerStatus.SuperSkill && enemyStatus.SuperSkill)
					{
						winner = "draw";
					}
					else if(playerStatus.SuperSkill)
					{
						winner = "player";
					}
					else if(enemyStatus.SuperSkill)
					{
						winner = "enemy";
					}
					else
					{
						// Strength is checked first and weakness second, so an enemy attack listed
						// in both makes the enemy win; an attack listed in neither stays a draw.
						for(int i = 0 ; i < pSkill.skillStrengthID.Count ; i++)
						{
							if(pSkill.skillStrengthID[i] == enemyAttack)
							{
								winner = "player";
							}
						}
						for(int i = 0 ; i < pSkill.skillWeaknessID.Count ; i++)
						{
							if(pSkill.skillWeaknessID[i] == enemyAttack)	
							{
								winner = "enemy";
							}
						}
					}

					// Animator State 6 plays the super attack, and the other side is marked
					// finished so the clash wait doesn't hold for it. Normal attacks use State
					// attack + 1, so indices 0, 1 and 2 become 1, 2 and 3.
					if(playerStatus.SuperSkill || enemyStatus.SuperSkill)
					{
						if(playerStatus.SuperSkill)
						{							
							playerAnim.SetInteger("State", 6);
							enemyStatus.FinishAnimationState();
						}
						if(enemyStatus.SuperSkill)
						{
							enemyAnim.SetInteger("State", 6);
							playerStatus.FinishAnimationState();
						}
					}
					else
					{
						playerAnim.SetInteger("State", playerAttack + 1);
						enemyAnim.SetInteger("State", enemyAttack + 1);
					}

					StartCoroutine(WaitToCalculateWinnerClash(pSkill, eSkill, winner));
				}

				// Super skills spend all AP, even when playerAttack is -1.
				if(playerStatus.SuperSkill)
				{
					playerStatus.ChangeAP(0, false);
				}

				if(enemyStatus.SuperSkill)
				{
					enemyStatus.ChangeAP(0, false);
				}

				// Freezes the time bar's moving parts; Preparation resumes them on the next turn.
				foreach(PingPongMoveOverTime obj in TimeBar.GetComponentsInChildren<PingPongMoveOverTime>())
				{
					obj.Stop(true);
				}
			}
			break;
			#endregion
		case BattleState.Finish:
			#region FINISH STATE
			// Stops both named coroutines so no further turn can start.
			StopCoroutine("WaitForAnimation");
			StopCoroutine("WaitForInputTimeout");
			playerAnim.GetComponent<FencingAnimEventConnector>().DisableWeaponTrail();
			enemyAnim.GetComponent<FencingAnimEventConnector>().DisableWeaponTrail();

			for(int i = 0 ; i < _Inputs.Length ; i++)
			{
				playerStatus.ListHighlightButton[i].SetActive(false);
				enemyStatus.ListHighlightButton[i].SetActive(false);
			}

			// A player at 0 HP loses even if the enemy is also at 0.
			if(playerStatus.Hp <= 0)
			{
				WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Lose);

				if(!_IsEndless) {
					WwiseManager.Instance.StopAll();
					WwiseManager.Instance.PlayBG(WwiseManager.BGM.Game_Over);

					// In story mode the fade-out triggers TransToTitle, which leads to the title
					// scene.
					FencingScreenFader.OnFadeOut += TransToTitle;
					FencingScreenFader.EndScene();
					GameOverBar.FadeInText();
					enemyAnim.CrossFade("WinBattle", 0.25f);
				}
				else
				{
					// Endless mode reports the loss through an event instead of a scene change.
					EventManager.Instance.TriggerEvent(new FencingEndEvent(false));
					if(_IsEndless && Timer)
					{
						Timer.Stop();
					}
				}
			}
			else
			{
				WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Win);
				playerAnim.Play ("WinBattle");
                if (!_IsEndless)
				{			
					// Substitutes the enemy's gold for the </goldamount> tag; NotifEvents is
					// passed as the popup's callback.
					string message = CalberixBackend.Instance.GetLanguageData("L_FencingWonWGold", true).Replace("</goldamount>", enemyStatus.GetGold().ToString());
					PopUpUI.CallNotifPopUp(message, NotifEvents, 0f);
				    // Turns the defeated world NPC into a static body playing its death animation;
				    // FencingEnemyController disables its trigger when enabled.
				    if (currentNPCBattler)
				    {
				        currentNPCBattler.GetComponent<FencingEnemyController>().enabled = true;
				        currentNPCBattler.GetComponent<Rigidbody>().useGravity = false;
						currentNPCBattler.GetComponent<Collider>().enabled = false;
				        currentNPCBattler.GetComponent<RoamingNPC>().enabled = false;
				        FencingTrigger tr = currentNPCBattler.GetComponent<FencingTrigger>();
				        tr.ExecuteDeadAnimation();
				    }
				}
				else
				{
					PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_FencingWon", true), NotifEvents, 0f);
					// Endless win: sends a score event with false and stops the timer; NotifEvents
					// then fades to the next round.
					EventManager.Instance.TriggerEvent(new FencingAddScoreEvent(false));
					if(Timer)
						Timer.Stop();
				}
			}
			break;
			#endregion
		}
		currState = state;
	}

	/// <summary>
	/// Runs the end check and the countdown until Finish. Finish only starts once both sides report
	/// their animation finished, so a killing blow plays out first.
	/// </summary>
	void Update () {
		if(currState != BattleState.Finish)
		{
			#region Not Finish State
			if(playerStatus.Hp <= 0 || enemyStatus.Hp <= 0)
			{
				if(playerStatus.IsFinishAnimation && enemyStatus.IsFinishAnimation)
				{
					ChangeState(BattleState.Finish);
				}
			}
			if(currState == BattleState.Preparation){

				// While the game is paused, the window neither shrinks nor reads input.
				if ((bool)GlobalGameStatus.Instance && GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.StateType.Paused] == true) {
					return;
				}

				PreparationTime -= Time.deltaTime;
				RectTransform rt = TimeBar.GetComponent<RectTransform>();
				// Scales the bar by the fraction of time left: 0.45 s left of a 0.9 s window gives
				// half width.
				float width = maxWidthTimeBar * PreparationTime / tempTime;
				rt.SetWidth(width);

				// Only one press is read per frame, with Forward taking priority.
				if(GameplayInputManager.Instance.GetButtonDown(ControlType.Forward, ControllerFor.Battle))
				{
					PressBattle(0);
				}
				else if(GameplayInputManager.Instance.GetButtonDown(ControlType.Right, ControllerFor.Battle))
				{
					PressBattle(1);
				}
				else if(GameplayInputManager.Instance.GetButtonDown(ControlType.Backward, ControllerFor.Battle))
				{
					PressBattle(2);
				}
			}
		#endregion
		}
	}
	
	/// <summary>
	/// Locks in the player's attack, cancels the timeout and resolves the turn.
	/// </summary>
	void PressBattle(int i)
	{
		playerAttack = i;		
		playerStatus.SetHighlightButton(playerAttack);
		WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Select);
		StopCoroutine("WaitForInputTimeout");
		ChangeState(BattleState.Battle);
	}

	public void SetPlayerHP(int value, bool changeMaxHP)
	{
		playerStatus.ChangeHP(value, changeMaxHP);
	}

	public void SetPlayerAP(int ap)
	{
		playerStatus.ChangeAP(ap, true);
	}

	/// <summary>
	/// The clamp limits selection to the first three models. The portrait always comes from
	/// character "0", whatever id is chosen.
	/// </summary>
	void ChangePlayerModel(int id)
	{
		id = Mathf.Clamp(id, 0, 2);
		PlayerPortrait.sprite = PartyManager.Instance.GetCharacter("0").GetAvatar();
		for(int i = 0; i < PlayerModels.Length; i++)
		{
			if(i == id)
			{
				PlayerModels[i].SetActive(true);
			}
			else
			{
				PlayerModels[i].SetActive(false);
			}
		} 
	}
	
	/// <summary>
	/// Shows every model whose Name equals id and hides the rest. With no match, all are hidden and
	/// the portrait keeps its old sprite.
	/// </summary>
	void ChangeEnemyModel(string id)
	{
		for(int i = 0; i < EnemyModels.Length; i++)
		{
			if(EnemyModels[i].Name.Equals(id))
			{
				EnemyModels[i].Model.SetActive(true);
				EnemyPortrait.sprite = EnemyModels[i].Portrait;
			}
			else
			{
				EnemyModels[i].Model.SetActive(false);
			}
		} 
	}

	/// <summary>
	/// Rebinding at the end of the frame resets both animators to their default state.
	/// </summary>
	IEnumerator WaitToRebind()
	{
		yield return new WaitForEndOfFrame();
		playerAnim.Rebind();
		enemyAnim.Rebind();
	}

	/// <summary>
	/// Runs after Battle. It waits for both attack animations, then starts the winner's follow-up
	/// and the loser's State 5, records who gets hit, and hands over to WaitForAnimation. winner is
	/// the string computed in ChangeState.
	/// </summary>
	IEnumerator WaitToCalculateWinnerClash( FencingAttribute.FencingSkillAttribute playerSkillAttribute, FencingAttribute.FencingSkillAttribute enemySkillAttribute, string winner) {
		if(!playerStatus.SuperSkill && !enemyStatus.SuperSkill)
		{
			playerStatus.StartAnimationState();
			enemyStatus.StartAnimationState();
		}
		else
		{
			WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Ulti_Start);
		}
		// Skips a frame before polling the finish flags.
		yield return null;
		while(!playerStatus.IsFinishAnimation || !enemyStatus.IsFinishAnimation) {
			yield return null;
		}

		_HittedFencer = null;

		if(winner == "player")
		{
			enemyAnim.SetInteger("State", 5);
			if(!playerStatus.SuperSkill)
			{
				playerAnim.SetInteger("State", playerAttack + 1);
			}
			else
			{
				#region Ultimate Preparation
				// Time runs at 0.2 while the attacker's animator runs at speed 5, so 0.2 × 5 keeps
				// the ultimate at normal pace while everything else slows to a fifth.
				// FencingHitEvent restores both values.
				Time.timeScale = 0.2f;
				playerAnim.speed = 5;

				// The LimitBreak layer, dark cover and light single out the attacker.
				CalberixUtility.SetLayer(playerStatus.gameObject, LayerMask.NameToLayer("LimitBreak"));
				if(UltimateDarkCover)
				{
					UltimateDarkCover.SetActive(true);
				}
				UltimateLight.enabled = true;
				#endregion
			}

			playerAnim.GetComponent<FencingAnimEventConnector>().EnableWeaponTrail();
			playerAnim.SetTrigger("Continue");
			_HittedFencer = enemyStatus;
		}
		if(winner == "enemy")
		{
			playerAnim.SetInteger("State", 5);
			if(!enemyStatus.SuperSkill)
			{
				enemyAnim.SetInteger("State", enemyAttack + 1);
			}
			else
			{
				#region Ultimate Preparation
				Time.timeScale = 0.2f;
				enemyAnim.speed = 5;

				CalberixUtility.SetLayer(enemyStatus.gameObject, LayerMask.NameToLayer("LimitBreak"));
				if(UltimateDarkCover)
				{
					UltimateDarkCover.SetActive(true);
				}
				UltimateLight.enabled = true;
				#endregion
			}

			enemyAnim.GetComponent<FencingAnimEventConnector>().EnableWeaponTrail();
			enemyAnim.SetTrigger("Continue");
			_HittedFencer = playerStatus;
		}
		if(winner == "draw")
		{
			// In a draw, trails show only if neither side chose attack index 2.
			if(playerAttack != 2 && enemyAttack !=2)
			{
				playerAnim.GetComponent<FencingAnimEventConnector>().EnableWeaponTrail();
				enemyAnim.GetComponent<FencingAnimEventConnector>().EnableWeaponTrail();
			}

			if(playerStatus.SuperSkill && enemyStatus.SuperSkill)
			{
				Time.timeScale = 0.2f;
				playerAnim.speed = 5;
				enemyAnim.speed = 5;

				if(UltimateDarkCover)
				{
					UltimateDarkCover.SetActive(true);
				}
				UltimateLight.enabled = true;

				CalberixUtility.SetLayer(playerStatus.gameObject, LayerMask.NameToLayer("LimitBreak"));
				CalberixUtility.SetLayer(enemyStatus.gameObject, LayerMask.NameToLayer("LimitBreak"));
				
				playerAnim.SetTrigger("Continue");
				enemyAnim.SetTrigger("Continue");
			}
			else
			{
				// State 4 plays the draw exchange for both sides.
				playerAnim.SetInteger("State", 4);
				enemyAnim.SetInteger("State", 4);
				playerAnim.SetTrigger("Continue");
				enemyAnim.SetTrigger("Continue");
			}
		}
		// Started by name so the Finish state can stop it.
		StartCoroutine("WaitForAnimation");
	}

	/// <summary>
	/// Applies a landed hit. It damages _HittedFencer, undoes the ultimate slow-motion effects, and
	/// gives the attacker AP for a normal hit. Score is sent only when the enemy is hit, using
	/// _MultiplierScore. With no target, it either ends a double ultimate or counts a clash.
	/// </summary>
	public void FencingHitEvent()
	{
		if(_HittedFencer != null) {
			if(_HittedFencer == playerStatus) {
				if(enemyStatus.SuperSkill)
				{
					playerStatus.ReceiveDamage(enemyStatus.getUltiDamage());
					enemyAnim.speed = 1;

					Time.timeScale = 1;
					CalberixUtility.SetLayer(enemyStatus.gameObject, LayerMask.NameToLayer("Default"));
					if(UltimateDarkCover)
					{
						UltimateDarkCover.SetActive(false);
					}
					UltimateLight.enabled = false;
				}
				else
				{
					playerStatus.ReceiveDamage(enemyStatus.NormalDamage);
					enemyStatus.GainAp(enemyStatus.GainActionAP);
				}
				
				// A killed fencer plays Dead and is marked finished, which lets Update enter
				// Finish.
				if (playerStatus.Hp <= 0) {
					playerAnim.Play("Dead");
					playerStatus.FinishAnimationState ();
				} else {
					playerAnim.SetTrigger("Continue");
				}
			} else if(_HittedFencer == enemyStatus) {
				if(playerStatus.SuperSkill)
				{
					enemyStatus.ReceiveDamage(playerStatus.getUltiDamage());
					playerAnim.speed = 1;

					Time.timeScale = 1;
					CalberixUtility.SetLayer(playerStatus.gameObject, LayerMask.NameToLayer("Default"));
					if(UltimateDarkCover)
					{
						UltimateDarkCover.SetActive(false);
					}
					UltimateLight.enabled = false;

				}
				else
				{
					enemyStatus.ReceiveDamage(playerStatus.NormalDamage);
					playerStatus.GainAp(playerStatus.GainActionAP);
				}

				if (enemyStatus.Hp <= 0) {
					enemyAnim.Play("Dead");
					enemyStatus.FinishAnimationState ();
				} else {
					enemyAnim.SetTrigger("Continue");
				}
				EventManager.Instance.TriggerEvent(new FencingAddScoreEvent(true, _MultiplierScore));
			}
		} else if(playerStatus.SuperSkill && enemyStatus.SuperSkill)
		{
			Time.timeScale = 1;
			playerAnim.speed = 1;
			enemyAnim.speed = 1;
			if(UltimateDarkCover)
			{
				UltimateDarkCover.SetActive(false);
			}
			UltimateLight.enabled = false;
			CalberixUtility.SetLayer(playerStatus.gameObject, LayerMask.NameToLayer("Default"));
			CalberixUtility.SetLayer(enemyStatus.gameObject, LayerMask.NameToLayer("Default"));
		}
		else
		{
			Clashing();
		}
	}

	/// <summary>
	/// Counts hits with no target since the last Preparation; only the second one plays the clash
	/// sound.
	/// </summary>
	int ClashEvent = 0;
	void Clashing()
	{
		ClashEvent++;
		if(ClashEvent == 2)
		{
			WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Clash);
		}
	}

	/// <summary>
	/// Leaves for the title scene after Confirm is released or after about 3 seconds of scaled
	/// time, whichever comes first.
	/// </summary>
	IEnumerator gameOverScreenHandler()
	{
		bool changeState = false;
		float time = 0;
		while(!changeState && time < 3)
		{
			if(GameSettingHandler.Instance.ControlPlayer.GetButtonUp ("Confirm"))
			{
				changeState = true;
			}
			yield return null;
			time+=Time.deltaTime;
		}
		SceneManager.SwitchScene("TitleScene");
	}

	/// <summary>
	/// Each fader handler unsubscribes itself first, so it runs once per fade.
	/// </summary>
	void TransToTitle()
	{
		FencingScreenFader.OnFadeOut -= TransToTitle;
		StartCoroutine(gameOverScreenHandler());
	}

	/// <summary>
	/// Deactivating stops this object's coroutines and makes OnEnable reset the turn and round time
	/// on reactivation. The fade-in then calls RequestNextRound.
	/// </summary>
	void TransToNextRound()
	{
		FencingScreenFader.OnFadeOut -= TransToNextRound;
		FencingScreenFader.StartFadeIn += RequestNextRound;
		gameObject.SetActive(false);
		FencingScreenFader.StartScene();
	}

	/// <summary>
	/// Passes the player's current HP and AP to whoever starts the next round.
	/// </summary>
	void RequestNextRound()
	{
		FencingScreenFader.StartFadeIn -= RequestNextRound;
		EventManager.Instance.TriggerEvent(new FencingNextRoundEvent(playerStatus.Hp, playerStatus.Ap));
	}

	/// <summary>
	/// Callback for the win popup: resets both fencers to idle, then fades out to the world in
	/// story mode or to the next round in endless mode.
	/// </summary>
	void NotifEvents()
	{
		WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.Fencing_Win);
		playerAnim.SetInteger("State", 0);
		enemyAnim.SetInteger("State", 0);
		turn = 0;
		if(!_IsEndless)
		{
			WorldSceneManager._Instance.ScreenFader.OnFadeOut += WaitToClose;
			WorldSceneManager._Instance.ScreenFader.EndScene();
		}
		else
		{
			FencingScreenFader.OnFadeOut += TransToNextRound;
			FencingScreenFader.EndScene();
		}
	}

	/// <summary>
	/// Returns to the world after a story win. It hides the minigame, restores NPCs, places the
	/// party leader where the player fencer stood, gives back control, adds the enemy's gold and
	/// fades in.
	/// </summary>
	void WaitToClose()
	{
		WorldSceneManager._Instance.ScreenFader.OnFadeOut -= WaitToClose;
		FencingSetupArea setup = transform.parent.GetComponent<FencingSetupArea>();
		setup.MinigameBattle.SetActive(false);
		setup.SetEnableNPC(true);
		setup.PlayerLeader.transform.position = playerStatus.transform.position;
		setup.PlayerLeader.transform.rotation = playerStatus.transform.rotation;
		setup.PlayerLeader.SetActive(true);
		if(AreaController.Instance)
			AreaController.Instance.CurrPlayer.GetComponent<PlayerController>().ControllerState = PlayerController.PlayerControllerState.Normal;
		PartyManager.Instance.Inventory.Gold += enemyStatus.GetGold();
		WorldSceneManager._Instance.ScreenFader.StartScene();
	}

	/// <summary>
	/// Waits for both sides to finish their animations, returns them to idle, then waits for both
	/// to be ready before entering Preparation for the next turn.
	/// </summary>
	IEnumerator WaitForAnimation() {
		playerStatus.StartAnimationState();
		enemyStatus.StartAnimationState();
		yield return null;
		while(!playerStatus.IsFinishAnimation || !enemyStatus.IsFinishAnimation) {
			yield return null;
		}
		playerAnim.SetInteger("State", 0);
		enemyAnim.SetInteger("State", 0);
		playerAnim.GetComponent<FencingAnimEventConnector>().DisableWeaponTrail();
		enemyAnim.GetComponent<FencingAnimEventConnector>().DisableWeaponTrail();

		yield return null;
		while(!playerStatus.IsReadyNextTurn || !enemyStatus.IsReadyNextTurn)
		{
			yield return null;
		}

		ChangeState(BattleState.Preparation);
	}

	/// <summary>
	/// Picks the first player skill whose weakness list holds the enemy's attack, so a timed-out
	/// turn loses. With no such skill, playerAttack keeps its last value.
	/// </summary>
	void PlayerLoseCommand()
	{
		bool Found = false;
		for(int i = 0; i < playerStatus.SkillAttribute.Count; i++)
		{
			for(int j = 0; j < playerStatus.SkillAttribute[i].skillWeaknessID.Count; j++)
			{
				if(playerStatus.SkillAttribute[i].skillWeaknessID[j] == enemyAttack)
				{
					playerAttack = i;
					Found = true;
					break;
				}
			}
			if(Found) break;
		}
	}

	/// <summary>
	/// Started with the window length. For a 0.9 s window, hits in the first 0.45 s score ×1.5. The
	/// enemy then shouts a clue for its attack for the remaining 0.45 s, after which a losing
	/// attack is forced.
	/// </summary>
	IEnumerator WaitForInputTimeout(float value)
	{
		_MultiplierScore = 1.5f;
		yield return new WaitForSeconds(value / 2);
		_MultiplierScore = 1f;
        // The clue is drawn from the enemy skill's DialogueClues. The shout is attached to
        // EnemyDialogueHelper if set, otherwise to the enemy.
        PopUpUI.CallDialoguePopUp(string.Empty,
					CalberixBackend.Instance.GetLanguageData(enemyStatus.SkillAttribute[enemyAttack].DialogueClues[CalberixUtility.Random(0, enemyStatus.SkillAttribute[enemyAttack].DialogueClues.Count)], true),
					DialoguePopUp.BalloonType.Shout,
					EnemyDialogueHelper != null ? EnemyDialogueHelper : enemyStatus.gameObject,
					value / 2);
		yield return new WaitForSeconds(value / 2);
		PlayerLoseCommand();
		playerStatus.SetHighlightButton(playerAttack);
		ChangeState(BattleState.Battle);
	}
}
