/*
 * Shows the game's popups (notifications, choices, tutorials, dialogue balloons, dialogue marks,
 * amount pickers and a money panel) when PopUpUI static events or EventManager events fire; Awake
 * subscribes to these and OnDestroy removes the subscriptions. Each kind is instantiated from its
 * prefab on first use and cached in a private field. Later calls reactivate the cached instance
 * instead of creating a new one, and notifications, choices and balloons are also recorded in
 * lists. Pause and unpause events set a flag that the button-selection coroutine reads when it
 * starts. Other code can fetch a cached instance by raising RequestObjectPopUp and reading the
 * RespondObjectPopUp event that comes back.
 */
using DG.Tweening;
using RAIN.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CalberixPopUpGUI : MonoBehaviour {

    #region Inspector
    /// <summary>
    /// Prefabs that the MakeNew and Show methods instantiate from; when one is unassigned, the
    /// matching method logs an error instead of creating anything.
    /// </summary>
    [SerializeField] GameObject NotifPopUpObj;
    [SerializeField] GameObject ChoicePopUpObj;
    [SerializeField] GameObject TutorialPopUpObj;
    [SerializeField] GameObject DialoguePopUpObj;
    [SerializeField] GameObject DialogueMarkPopUpObj;
    [SerializeField] GameObject AmountSetPopUpObj;
    [SerializeField] GameObject MoneyPopUpObj;

    #endregion

	/// <summary>
	/// Live instances, null until the first show. Because _AmountSetPopUpObj is serialized, a scene
	/// instance can be assigned to it, and then ShowAmountSetPopUp reuses that instance instead of
	/// instantiating the prefab.
	/// </summary>
	private GameObject _NotifPopUpObj = null;
	private GameObject _ChoicePopUpObj = null;
	private GameObject _TutorialPopUpObj = null;
	private GameObject _DialoguePopUpObj = null;
	private GameObject _DialogueMarkPopUpObj = null;
	[SerializeField]private GameObject _AmountSetPopUpObj = null;
	private GameObject _MoneyPopUpObj = null;
	/// <summary>
	/// Set by the pause and unpause handlers; WaitSelectPopUpButton copies it once at start, so a
	/// later change does not affect a timer that is already running.
	/// </summary>
	private bool _PopUpOnPause;


	/// <summary>
	/// Every notification, choice and balloon ever made is added here, and the count gives each new
	/// name its suffix; _Balloons is also searched when a balloon is reused.
	/// </summary>
	private List<GameObject> _Notifs = new List<GameObject>();
	private List<GameObject> _Choices = new List<GameObject>();
	private List<GameObject> _Balloons = new List<GameObject>();

	/// <summary>
	/// One response object serves every request, so its PopUp field holds whatever the latest
	/// request looked up.
	/// </summary>
	private RespondObjectPopUp respondReqObject = new RespondObjectPopUp();


	/// <summary>
	/// Seconds, measured in unscaled time, added to every button-selection wait.
	/// </summary>
	private float _DefaultDelay = 0.2f;

	private static Dictionary<string, int> ask;

	void Awake () {
		Initialize ();
		PopUpUI.OnNotifPopUp += ShowNotifPopUp;
		PopUpUI.OnChoicePopUp += ShowChoicePopUp;
		PopUpUI.OnTutorialPopUp += ShowTutorialPopUp;
		PopUpUI.OnDialoguePopUp += ShowDialoguePopUp;
		PopUpUI.OnDialogueMarkPopUp += ShowDialogueMarkPopUp;
		PopUpUI.OnAmountSetPopUp += ShowAmountSetPopUp;
		EventManager.Instance.AddListener<RequestObjectPopUp>(RequestObjectPopUpHandler);
		EventManager.Instance.AddListener<PauseEvent>(PauseEventHandler);
		EventManager.Instance.AddListener<UnPauseEvent>(UnPauseEventHandler);
		EventManager.Instance.AddListener<MoneyPopUpEvent>(ShowMoneyPopUp);
	}

	void OnDestroy(){
		PopUpUI.OnNotifPopUp -= ShowNotifPopUp;
		PopUpUI.OnChoicePopUp -= ShowChoicePopUp;
		PopUpUI.OnTutorialPopUp -= ShowTutorialPopUp;
		PopUpUI.OnDialoguePopUp -= ShowDialoguePopUp;
		PopUpUI.OnDialogueMarkPopUp -= ShowDialogueMarkPopUp;
		PopUpUI.OnAmountSetPopUp -= ShowAmountSetPopUp;
		// The EventManager singleton may already be gone during teardown, so its listeners are
		// removed only when it still exists; the PopUpUI static events are always cleared.
		if(EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<RequestObjectPopUp>(RequestObjectPopUpHandler);
			EventManager.Instance.RemoveListener<PauseEvent>(PauseEventHandler);
			EventManager.Instance.RemoveListener<UnPauseEvent>(UnPauseEventHandler);
			EventManager.Instance.RemoveListener<MoneyPopUpEvent>(ShowMoneyPopUp);
		}
	}

	void Initialize(){
		PopUpUI.Initialize();
	}

	void PauseEventHandler(PauseEvent e){
		_PopUpOnPause = true;
	}

	void UnPauseEventHandler(UnPauseEvent e){
		_PopUpOnPause = false;
	}

	/// <summary>
	/// Maps the type string to the cached instance. An unknown string, or a kind that has not been
	/// shown yet, answers null. The response is raised straight away, during the same call.
	/// </summary>
	void RequestObjectPopUpHandler(RequestObjectPopUp e){
		switch(e.TypePopUp){
		case "Notif":
			respondReqObject.PopUp = _NotifPopUpObj;
			break;
		case "Choice":
			respondReqObject.PopUp = _ChoicePopUpObj;
			break;
		case "Tutorial":
			respondReqObject.PopUp = _TutorialPopUpObj;
			break;
		case "Dialogue":
			respondReqObject.PopUp = _DialoguePopUpObj;
			break;
		case "DialogueMark":
			respondReqObject.PopUp = _DialogueMarkPopUpObj;
			break;
		case "Amount":
			respondReqObject.PopUp = _AmountSetPopUpObj;
			break;
		default :
			respondReqObject.PopUp = null;
			break;
		}
		EventManager.Instance.TriggerEvent(respondReqObject);
	}

	/// <summary>
	/// Returns null when no prefab is set; the instance keeps its world position when parented
	/// here.
	/// </summary>
	GameObject MakeNewMoneyPopUp(){
		GameObject tmpPopUp = null;
		if (MoneyPopUpObj) {
			tmpPopUp = Instantiate(MoneyPopUpObj) as GameObject;
		} else {
			Debug.LogError("No Money PopUp Prefab defined!!");
			return null;
		}
		if(tmpPopUp != null){
			tmpPopUp.transform.SetParent(transform, true);
			tmpPopUp.name = "MoneyPopUp";
		}
		return tmpPopUp;
	}

	/// <summary>
	/// The panel is created on the first open. Closing only deactivates it, so the same object is
	/// reused on the next open.
	/// </summary>
	void ShowMoneyPopUp(MoneyPopUpEvent e){
		if(e.isOpen){
			if(_MoneyPopUpObj == null){
				_MoneyPopUpObj = MakeNewMoneyPopUp();
			}
			_MoneyPopUpObj.SetActive(true);
		}else{
			if(_MoneyPopUpObj != null){
				_MoneyPopUpObj.SetActive(false);
			}
		}
		
	}

	/// <summary>
	/// Adding to the list before naming makes the suffix one-based, so the third notification ever
	/// made is named "NotifPopUp3".
	/// </summary>
	GameObject MakeNewNotif(){
		GameObject tmpPopUp = null;
		if (NotifPopUpObj) {
			tmpPopUp = Instantiate(NotifPopUpObj) as GameObject;
		} else {
			Debug.LogError("No Notif PopUp Prefab defined!!");
			return null;
		}
		tmpPopUp.transform.SetParent(transform, true);
		_Notifs.Add(tmpPopUp);
		tmpPopUp.name = "NotifPopUp" + _Notifs.Count;
		return tmpPopUp;
	}

	GameObject MakeNewChoice(){
		GameObject tmpPopUp = null;
		if (ChoicePopUpObj) {
			tmpPopUp = Instantiate(ChoicePopUpObj) as GameObject;
		} else {
			Debug.LogError("No Choice PopUp Prefab defined!!");
			return null;
		}
		tmpPopUp.transform.SetParent(transform, true);
		_Choices.Add(tmpPopUp);
		tmpPopUp.name = "ChoicePopUp" + _Choices.Count;
		return tmpPopUp;
	}

	GameObject MakeNewDialogue(){
		GameObject tmpPopUp = null;
		if (DialoguePopUpObj) {
			tmpPopUp = Instantiate(DialoguePopUpObj) as GameObject;
		} else {
			Debug.LogError("No Dialogue PopUp Prefab defined!!");
			return null;
		}
		tmpPopUp.transform.SetParent(transform, true);
		_Balloons.Add(tmpPopUp);
		tmpPopUp.name = "BalloonPopUp" + _Balloons.Count;
		return tmpPopUp;
	}

	/// <summary>
	/// If no notification exists, one is made; if it exists but is hidden, it is reactivated. While
	/// it is still visible, each call makes an extra notification that is timed but not stored in
	/// the cached field. With liveTime 1.5 the buttons stay hidden for 0.2 + 1.5 = 1.7 s of counted
	/// time.
	/// </summary>
	void ShowNotifPopUp(string message, float liveTime){
		if(_NotifPopUpObj == null){
			_NotifPopUpObj = MakeNewNotif();
		}else if(!_NotifPopUpObj.activeInHierarchy){
			_NotifPopUpObj.SetActive(true);
		}else{
			//if notif popup is already active then make another one
			GameObject newNotif = MakeNewNotif();
			newNotif.GetComponentInChildren<Text>().text = message;
			StartCoroutine(WaitSelectPopUpButton(newNotif, _DefaultDelay + liveTime, true));
			return;
		}

		_NotifPopUpObj.GetComponentInChildren<Text> ().text = message;

		StartCoroutine(WaitSelectPopUpButton(_NotifPopUpObj, _DefaultDelay + liveTime, true));
	}

	/// <summary>
	/// Hides the buttons when hideButton is set, gives EventSystem focus to the popup, waits for
	/// delay seconds of counted time, then shows the buttons again and selects the first one, so
	/// the popup needs at least one Button child.
	/// </summary>
	IEnumerator WaitSelectPopUpButton(GameObject popup, float delay, bool hideButton = false) {

		Button[] popupBtn = popup.GetComponentsInChildren<Button>();
		bool isOnPause = _PopUpOnPause;
		if (hideButton) {	
			for(int i = 0; i < popupBtn.Length; i++){
				popupBtn[i].gameObject.SetActive(false);
			}
		}
		EventSystem.current.SetSelectedGameObject(popup);
		float timeElapsed = 0f;
		// Time is unscaled so the wait still runs when timeScale is zero. A frame counts only when
		// GlobalGameStatus is missing, its StateStatus[2] is false, or the popup opened during a
		// pause; otherwise the timer stalls.
		while (timeElapsed < delay) {
			yield return null;
			if ((GlobalGameStatus.Instance != null && !GlobalGameStatus.Instance.StateStatus[2]) || isOnPause) {
				timeElapsed += Time.unscaledDeltaTime;
			} else if (GlobalGameStatus.Instance == null) {
				timeElapsed += Time.unscaledDeltaTime;
			}
		}
		if (hideButton) {
			for(int i = 0; i < popupBtn.Length; i++){
				popupBtn[i].gameObject.SetActive(true);		
			}
		}
		popupBtn[0].Select();
		
	}

	/// <summary>
	/// Only one choice popup exists. If it is already showing, all popups are closed through
	/// PopUpUI and it is reopened with the new text. Buttons stay visible, but selection waits 0.2
	/// s.
	/// </summary>
	void ShowChoicePopUp(string message){
		if(_ChoicePopUpObj == null){
			
			_ChoicePopUpObj = MakeNewChoice();
		}else if(!_ChoicePopUpObj.activeInHierarchy){
			_ChoicePopUpObj.SetActive(true);
		}else{
			PopUpUI.CloseAllPopUp(false);
			_ChoicePopUpObj.SetActive(true);
		}
		_ChoicePopUpObj.GetComponentInChildren<Text>().text = message;

		StartCoroutine(WaitSelectPopUpButton(_ChoicePopUpObj, _DefaultDelay));
	}

	IEnumerator WaitToSetActive(){
		yield return null;
		_ChoicePopUpObj.SetActive(true);
	}

	/// <summary>
	/// A tutorial already marked done closes every popup and returns, unless forceOpen is set.
	/// Showing a tutorial marks it done, so the next call without forceOpen for that name takes the
	/// close path.
	/// </summary>
	void ShowTutorialPopUp(string tutorialName, bool forceOpen){
		TutorialSteps tutorialStep = CalberixBackend.Instance.GetTutorialSteps (tutorialName);
		if (PartyManager.Instance.TutorialProgress.ContainsKey (tutorialStep.Name)) {
			if (PartyManager.Instance.TutorialProgress [tutorialStep.Name]) {
				if (!forceOpen) {
					PopUpUI.CloseAllPopUp (true);	
					return;
				}
			}
		}

		// Unlike notifications and balloons, this instance is not parented to this transform.
		if(_TutorialPopUpObj == null){
			GameObject obj = null;
			if (TutorialPopUpObj) {
				obj = Instantiate(TutorialPopUpObj) as GameObject;
			} else {
				Debug.LogError("No Tutorial PopUp Prefab defined!!");
			}
			_TutorialPopUpObj = obj;
		}else{
			_TutorialPopUpObj.SetActive(true);
		}
		_TutorialPopUpObj.GetComponentInChildren<TutorialPopUp>().UpdateTutorial(tutorialStep.TutorialPrefab);
		// A forced open fires the "SkipSplash" animator trigger.
		if (forceOpen) {
			_TutorialPopUpObj.GetComponentInChildren<Animator> ().SetTrigger ("SkipSplash");	
		}
		PartyManager.Instance.TutorialProgress [tutorialStep.Name] = true;
	}

	/// <summary>
	/// Removes destroyed balloons, then returns the first inactive one. A timed balloon whose
	/// speaker is still active is skipped. The main dialogue balloon is returned only when
	/// forMainDialogue is true, while other balloons qualify either way. Returns null when nothing
	/// fits.
	/// </summary>
	GameObject FindUnUsedDialogue(bool forMainDialogue){
		_Balloons.RemoveAll(b => b == null);
		for(int i = 0; i < _Balloons.Count; i++){
			if(!_Balloons[i].activeInHierarchy){
				if(_Balloons[i].GetComponent<DialoguePopUp>().IsDieByTime)
					if (_Balloons[i].GetComponent<DialoguePopUp>().TalkingObj1 != null)
						if(_Balloons[i].GetComponent<DialoguePopUp>().TalkingObj1.activeInHierarchy)
							continue;
				if (_Balloons [i].gameObject == _DialoguePopUpObj) {
					if (forMainDialogue)
						return _Balloons [i];
				} else {
					return _Balloons [i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns a timed balloon already bound to this speaker, whether it is active or not, so one
	/// speaker keeps reusing the same balloon.
	/// </summary>
	GameObject FindShoutDialogue(GameObject talkingObj){
		_Balloons.RemoveAll(b => b == null);
		for(int i = 0; i < _Balloons.Count; i++){
			if(_Balloons[i].GetComponent<DialoguePopUp>().IsDieByTime)
				if (_Balloons[i].GetComponent<DialoguePopUp>().TalkingObj1 == talkingObj)
				{
					return _Balloons[i];
				}
		}
		return null;
	}

	/// <summary>
	/// Normal dialogue (not shouting and not a new object) goes through the single main balloon,
	/// which is renamed "BalloonForDialogue"; timed main balloons get dialoguer events added.
	/// Shouts and new-object dialogue use side balloons instead.
	/// </summary>
	void ShowDialoguePopUp(string name, string message, GameObject talkingObj, DialoguePopUp.BalloonType balloonType, bool isNewObject, bool isShouting, float liveTime){
		if (!isShouting && !isNewObject) {
			if(_DialoguePopUpObj == null){
				_DialoguePopUpObj = FindUnUsedDialogue(true);
				if(_DialoguePopUpObj == null){
					_DialoguePopUpObj = MakeNewDialogue();
				}
				_DialoguePopUpObj.name = "BalloonForDialogue";
			}

			_DialoguePopUpObj.SetActive(true);
			DialoguePopUp balloon = _DialoguePopUpObj.GetComponent<DialoguePopUp>();
			DetermineBalloonType(_DialoguePopUpObj, balloonType);
			if(balloon != null){
				balloon.SetName(name);
				balloon.SetMessage(message);
				balloon.TalkingObj1 = talkingObj;
				if (balloon.IsDieByTime) {
					balloon.addDialoguerEvents ();
				}
			}
		} else {
			//Camera must be enabled first
			if (AreaController.Instance)
				if (AreaController.Instance.CurrRoom)
					if (AreaController.Instance.CurrRoom.cameras.Length <= 0)
						return;
			// The balloon is chosen in this order: this speaker's existing shout balloon, then an
			// unused side balloon, then a new one.
			GameObject balloonObject = FindShoutDialogue (talkingObj);	
			if(balloonObject == null){
				balloonObject = FindUnUsedDialogue(false);
				if(balloonObject == null){
					balloonObject = MakeNewDialogue();
				}
			}

			if (!balloonObject.activeInHierarchy) {				
				balloonObject.SetActive (true);
			}

			// A shout sets sorting order 0 on its canvas and may leave the screen. It drops
			// dialoguer events and gets a lifetime. A non-shout side balloon instead shows a name
			// and is destroyed when it closes.
			if(isShouting){
				balloonObject.GetComponentInParent<Canvas>().sortingOrder = 0;
			}
			DialoguePopUp balloon = balloonObject.GetComponent<DialoguePopUp>();
			DetermineBalloonType(balloonObject, balloonType);
			if(balloon != null){
				if(isShouting){
					balloon.MustInsideScreen = false;
					balloon.SetAsShoutingDialogue();
					balloon.removeDialoguerEvents();
					balloon.SetLiveTime(liveTime);
				}else{
					balloon.SetName(name);					
					balloon.CloseType = PopUpObject.ClosePopUpType.Destroy;
				}
				balloon.SetMessage(message);
				balloon.TalkingObj1 = talkingObj;

			}
		}

	}

	/// <summary>
	/// Unlisted enum values fall back to Normal; every setter gets false except SetAsMind, which
	/// takes no argument.
	/// </summary>
	private void DetermineBalloonType(GameObject dialogueObject, DialoguePopUp.BalloonType balloonType){
		switch(balloonType){
		case DialoguePopUp.BalloonType.Normal :
			dialogueObject.GetComponent<DialoguePopUp>().SetAsNormal(false);
			break;
		case DialoguePopUp.BalloonType.Shout :
			dialogueObject.GetComponent<DialoguePopUp>().SetAsShout(false);
			break;
		case DialoguePopUp.BalloonType.Mind :
			dialogueObject.GetComponent<DialoguePopUp>().SetAsMind();
			break;
		case DialoguePopUp.BalloonType.Telepathy :
			dialogueObject.GetComponent<DialoguePopUp>().SetAsTelepathy(false);
			break;
		default :
			dialogueObject.GetComponent<DialoguePopUp>().SetAsNormal(false);
			break;
		}
	}
	/// <summary>
	/// Showing creates or reactivates the mark and binds it to the speaker. Hiding with
	/// isActiveAfterDialogue keeps the mark for after the dialogue. Otherwise hiding drops its
	/// listener and deactivates it. A hide before any show does nothing.
	/// </summary>
	void ShowDialogueMarkPopUp(GameObject talkingObj, bool isVisible, bool isActiveAfterDialogue){
		if(isVisible){
			if(_DialogueMarkPopUpObj == null){
				GameObject obj = null;
				if (DialogueMarkPopUpObj) {
					obj = Instantiate(DialogueMarkPopUpObj) as GameObject;
				} else {
					Debug.LogError("No Dialogue Mark PopUp Prefab defined!!");
					return;
				}
				_DialogueMarkPopUpObj = obj;
			}else{
				_DialogueMarkPopUpObj.SetActive(true);
			}
			_DialogueMarkPopUpObj.GetComponent<DialogueMarkPopUp> ().SetData (talkingObj, isActiveAfterDialogue);
		}else{
			if(_DialogueMarkPopUpObj != null){
				if (isActiveAfterDialogue) {
					_DialogueMarkPopUpObj.GetComponent<DialogueMarkPopUp> ().HideWhileDialogue ();
				} else {
					_DialogueMarkPopUpObj.GetComponent<DialogueMarkPopUp> ().RemoveDialogueListener ();
					_DialogueMarkPopUpObj.SetActive (false);
				}
			}
		}
	}

	void ShowAmountSetPopUp(int maxAmount, GameObject parentObject, Vector2 addPosition){
		if(_AmountSetPopUpObj == null){
			GameObject obj = null;
			if (AmountSetPopUpObj) {
				obj = Instantiate(AmountSetPopUpObj) as GameObject;
			} else {
				Debug.LogError("No AmountSet PopUp Prefab defined!!");
				return;
			}
			_AmountSetPopUpObj = obj;
		}else{
			_AmountSetPopUpObj.SetActive(true);
		}
		StartCoroutine(CalculatePosition(maxAmount, parentObject,addPosition));
	}

	/// <summary>
	/// Alpha stays 0 while the popup is placed, so it never shows in a wrong spot.
	/// </summary>
	IEnumerator CalculatePosition(int maxAmount, GameObject parentObject, Vector2 addPosition){
		Vector2 position = new Vector2();
		_AmountSetPopUpObj.GetComponent<CanvasGroup>().alpha = 0;
		AmountSetData setData = _AmountSetPopUpObj.GetComponent<AmountSetData>();
		if(parentObject != null){			
			// Copies the target's world position every frame until it still matches after a frame,
			// because layout may move the root in between. The result is then turned into an
			// anchored offset.
			do {
				setData.AmountSetRoot.transform.position = parentObject.transform.position;
				yield return null;

			}	while (setData.AmountSetRoot.transform.position != parentObject.transform.position);

			position = CalculatePosition(setData.AmountSetRoot.gameObject, parentObject);
		} else {
			RectTransform parent = _AmountSetPopUpObj.GetComponent<RectTransform>();
			RectTransform target = setData.AmountSetRoot.GetComponent<RectTransform>();
			// Waits until layout gives the popup a non-zero width. Then, for example, anchorMax
			// (1,1) in an 800x600 rect gives (-400,-300).
			while(parent.rect.size.x == 0 && parent.rect.size.x == 0) {
				yield return null;	
			}
			position.x = -(target.anchorMax.x - 0.5f) * parent.rect.size.x;
			position.y = -(target.anchorMax.y - 0.5f) * parent.rect.size.y;
			target.pivot = new Vector2(0.5f,0.5f);
			target.anchoredPosition = position;
		}
		// addPosition is an offset on top of the computed point. Alpha returns to 1 only at end of
		// frame, and the amount is set up last.
		setData.AmountSetRoot.GetComponent<RectTransform>().anchoredPosition = position + addPosition;

		yield return new WaitForEndOfFrame();
		_AmountSetPopUpObj.GetComponent<CanvasGroup>().alpha = 1;

		setData.MaxAmount = maxAmount;
		setData.UpdateAmount();
	}

	/// <summary>
	/// Shifts the child by (anchorMax minus parent pivot) times parent size, then writes the result
	/// back and returns it. For example, anchorMax.x 0, pivot 0.5 and width 200 move x by -100.
	/// </summary>
	private Vector2 CalculatePosition(GameObject child, GameObject parent) {
		RectTransform parentRect = parent.GetComponent<RectTransform> ();
		RectTransform childRect = child.GetComponent<RectTransform> ();
		Vector2 childAnchoredPos = childRect.anchoredPosition;
		childAnchoredPos.x += (childRect.anchorMax.x - parentRect.pivot.x) * parentRect.rect.width;
		childAnchoredPos.y += (childRect.anchorMax.y - parentRect.pivot.y)* parentRect.rect.height;
		childRect.anchoredPosition = childAnchoredPos;
		child.GetComponent<RectTransform> ().anchoredPosition = childRect.anchoredPosition;
		return childRect.anchoredPosition;
	}

	/// <summary>
	/// Waits one frame before selecting the button.
	/// </summary>
	IEnumerator WaitToSelectButton(Button btn){
		yield return null;
		btn.Select();
	}

	
	

	
}
