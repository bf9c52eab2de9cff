/*
 * Runs the paged tutorial pop-up: it loads a prefab from Resources whose children are the pages
 * and shows one page at a time. The player moves through the pages with the buttons, horizontal
 * input, Confirm and Cancel. Each page change waits HighlightTime and stops the current page's
 * videos. If another page exists in that direction, it then triggers a parchment hide animation,
 * and the animation's end call through TutorialAnimator performs the shift and the matching
 * entrance animation. While a shift is pending, _IsHaltOperation blocks further moves. Finishing
 * the last page undoes the halt flag, selection and time changes made in OnEnable, destroys the
 * pages and closes all pop-ups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WwiseAPI;
using UnityEngine.EventSystems;
using TMPro;

public class TutorialPopUp : MonoBehaviour {
    /// <summary>
    /// Page prefabs are loaded from Resources under this folder plus the prefab name.
    /// </summary>
    const string Path = "TutorialPrefab/";

    /// <summary>
    /// When set, OnEnable loads the tutorial named by TutorialNameTest itself instead of waiting
    /// for UpdateTutorial.
    /// </summary>
    public bool test;
    public string TutorialNameTest;

    public TextMeshProUGUI TutorialTitle;
    public TutorialAnimationListener TutorialAnimator;

    public string NextTextButtonLanguageID;

    public string PreviousTextButtonLanguageID;

    public string FinishTextButtonLanguageID;

    public Button RightButton;
    public Button LeftButton;

    public Color PressedColor;

    public float HighlightTime;

    string PrefabNameSteps;

    /// <summary>
    /// Zero-based index of the page being shown.
    /// </summary>
    int _indexStep = 0;

    /// <summary>
    /// Page count, taken from the loaded prefab's child count.
    /// </summary>
    int _indexCount;

    public GameObject TutorialParent;

    public GameObject TutorialPanel;
    
    public TextMeshProUGUI TutorialCurrentPage;

    public Button ConfirmButton;
    public Animator ParchmentAnimator;
    GameObject lastObj;

    /// <summary>
    /// Time scale saved on enable when StopTime is set, and restored on close.
    /// </summary>
    float currTimeScale = 0;

    Animator _AnimController;

    public WwiseManager.UIFX ShiftSound;

    public bool StopTime;

    TeamUtility.IO.StandaloneInputModule module;

    /// <summary>
    /// Latch that makes a held axis or button move only one page until the input is released.
    /// </summary>
    bool _CanInputDirection = true;
    /// <summary>
    /// True while a page change is in progress or after DisableInput; both move methods return
    /// early while it is set.
    /// </summary>
    bool _IsHaltOperation = false;
    bool _IsHidden = false;

    public bool IsHidden {
        get {return _IsHidden; }
    }

    TutorialTextLoader[] _TutorialPages;

    /// <summary>
    /// The subscription lasts from Awake to OnDestroy, so it remains in place while this object is
    /// disabled.
    /// </summary>
    void Awake() {
        PopUpUI.OnHidePopUp += HidePopUpObject;
        _AnimController = GetComponent<Animator>();

    }

    void OnDestroy() {
        PopUpUI.OnHidePopUp -= HidePopUpObject;
    }

    void Start()
    {
        module = EventSystem.current.GetComponent<TeamUtility.IO.StandaloneInputModule>();

    }

    void OnEnable()
    {
        if (SelectedGameObjectModule.current) SelectedGameObjectModule.current.HideMarkObject();
        if (StopTime)
        {
            currTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }


        // Resetting here means a reopened pop-up starts on the first page.
        _indexStep = 0;

		if (GlobalGameStatus.Instance) {
			GlobalGameStatus.Instance.StateStatus[(int)GameState.HaltState] = true;
		}

        if (EventSystem.current)
        {
            // Remembered so CloseTutorial can return focus to whatever was selected before the
            // pop-up opened.
            lastObj = EventSystem.current.currentSelectedGameObject;
        }

        if (test)
        {
            PrefabNameSteps = CalberixBackend.Instance.GetTutorialSteps(TutorialNameTest).TutorialPrefab;
            UpdateTutorial(PrefabNameSteps);
            ShiftStep(_indexStep);

        }

        StartCoroutine(WaitForButtonSelect());

    }

    void Update() {
        // While the pop-up is hidden, all directional and button input is ignored.
        if (IsHidden) {
            return;
        }
        InputDirection(CalberixUtility.GetAxisRawHorizontal());
    }

    /// <summary>
    /// Hiding turns off the animator and makes the CanvasGroup transparent without deactivating the
    /// object, so coroutines keep running. Showing undoes this only if the object was hidden
    /// through this path.
    /// </summary>
    void HidePopUpObject(bool isHide) {
        if (isHide) {
            if (!gameObject.activeInHierarchy) return;
            _AnimController.enabled = false;
            GetComponent<CanvasGroup>().alpha = 0;
            _IsHidden = true;
        }
        else {
            if (!_IsHidden) return;
            _AnimController.enabled = true;
            GetComponent<CanvasGroup>().alpha = 1;
            _IsHidden = false;
        }
    }


    void InputDirection(float inputValue) {
        // Example: holding right at 0.8 confirms once, and _CanInputDirection then stays false
        // until the axis returns between -0.5 and 0.5 with neither button pressed.
        if (inputValue > 0.5f || Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm")) {
            if (_CanInputDirection) {
                ConfirmAction();
            }
            _CanInputDirection = false;
        }
         else if (inputValue < -0.5f || Calberix.GameSettings.GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel")) {
            if (_CanInputDirection) {
                PreviousTutorial();
            }
            _CanInputDirection = false;
        }
        else {
            _CanInputDirection = true;
        }

    }

	public void DisableInput() {
		_IsHaltOperation = true;

	}

	public void EnableInput() {
		_IsHaltOperation = false;
	}

    IEnumerator WaitForButtonSelect()
	{
		yield return WaitFor.Frames(1);
		EventSystem.current.SetSelectedGameObject(ConfirmButton.gameObject);

    }

    public void UpdateTutorial(string prefabName)
    {
        PrefabNameSteps = prefabName;
        _indexStep = 0;
        // The prefab's direct children are the pages. It is parented under TutorialParent, and
        // SetTutorialState, DestroyTutorial and the wait coroutines reach it as child 0.
        GameObject menuStepPrefab = Instantiate(Resources.Load<GameObject>(Path + PrefabNameSteps));
        _indexCount = menuStepPrefab.transform.childCount;
        menuStepPrefab.transform.SetParent(TutorialParent.transform);
        // SetParent keeps the world transform by default, so scale and position are reset to place
        // the pages in the parent's space.
        menuStepPrefab.transform.localScale = new Vector3(1, 1, 1);
        menuStepPrefab.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        // SetTutorialCurrentPage indexes this array by page number, so it relies on one
        // TutorialTextLoader per page in child order.
        _TutorialPages = CalberixUtility.GetComponentsInChildren<TutorialTextLoader>(menuStepPrefab.gameObject);

		ShiftStep(_indexStep);

    }

    void SetTutorialState()
    {
        if (TutorialParent.transform.childCount > 0)
        {
            // Only the current page stays active. Activating a page runs its
            // TutorialTextLoader.OnEnable, which loads text, starts videos and places key sprites.
            for (int i = 0; i < _indexCount; i++)
            {
                if (i == _indexStep)
                {
                    TutorialParent.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    TutorialParent.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    void DestroyTutorial()
    {
        if (TutorialParent.transform.childCount > 0)
        {
            // Only child 0 is removed, since the pop-up holds a single page prefab at a time.
            Destroy(TutorialParent.transform.GetChild(0).gameObject);
        }
    }

    void ShiftStep(int index)
    {
        _indexStep = index;
        SetTutorialState();
        SetTutorialCurrentPage();
        SetBottomButton();
    }

    void SetBottomButton() {
        // The back button is hidden on the first page. The forward button reads Next except on the
        // last page, where it reads Finish; for example, with 3 pages, step 2 shows Finish.
        if (_indexStep == 0) {
            LeftButton.gameObject.SetActive(false);
        }
        else { 
            LeftButton.gameObject.SetActive(true);
            TextMeshProUGUI text = LeftButton.GetComponentInChildren<TextMeshProUGUI>();
            text.text = CalberixBackend.Instance.GetLanguageData(PreviousTextButtonLanguageID);
            text.font = CalberixBackend.Instance.FindFont (text.font, true );
        }
        if (_indexStep + 1 < _indexCount) {
            TextMeshProUGUI text = RightButton.GetComponentInChildren<TextMeshProUGUI>();
            text.font = CalberixBackend.Instance.FindFont (text.font, true );
            text.text = CalberixBackend.Instance.GetLanguageData(NextTextButtonLanguageID);
        }
        else {
            TextMeshProUGUI text = RightButton.GetComponentInChildren<TextMeshProUGUI>();
            text.font = CalberixBackend.Instance.FindFont (text.font, true );
            text.text = CalberixBackend.Instance.GetLanguageData(FinishTextButtonLanguageID);
        }
    }

    void SetTutorialCurrentPage()
    {
        // Example: step 0 of 3 pages shows 1/3.
        TutorialCurrentPage.text = (_indexStep + 1).ToString() + "/" + _indexCount;
        TutorialTitle.text = CalberixBackend.Instance.GetLanguageData( _TutorialPages[_indexStep].TutorialTitle);
        TutorialTitle.font = CalberixBackend.Instance.FindFont(TutorialTitle.font, true);

    }

    IEnumerator WaitPrevious() {
        // The pressed color stays visible for HighlightTime before the page turns.
        yield return WaitFor.RealTime(HighlightTime);
        TutorialParent.transform.GetChild(0).transform.GetChild(_indexStep).GetComponent<TutorialTextLoader>().StopVideos();
		// On the first page there is nothing to go back to, so PreviousActions runs at once and
		// only resets the button and the halt flag.
		if (_indexStep > 0 ) {
			// The handler is attached just before the hide trigger and removes itself when the
			// animation reports finishing, so each turn shifts exactly once.
			TutorialAnimator.OnAnimationFinished += PreviousWaitFinished;
			ParchmentAnimator.SetTrigger("Hide Left");
		}
		else {
			PreviousActions();
		}
    }

    void PreviousWaitFinished() {
		TutorialAnimator.OnAnimationFinished -= PreviousWaitFinished;
		PreviousActions();
    }

    public void PreviousTutorial()
    {
        if (_IsHaltOperation) return;
        LeftButton.GetComponent<Image>().color = PressedColor;
        // Cancel on the first page still goes through the highlight wait but plays no sound.
        if (_indexStep != 0) {
            WwiseManager.Instance.PlaySFX(ShiftSound);
        }

        _IsHaltOperation = true;
        StartCoroutine(WaitPrevious());
    }

    void PreviousActions() {
        if (_indexStep > 0)
        {
            // The pre-decrement already moves _indexStep, and ShiftStep then refreshes pages,
            // counter and buttons before the entrance animation starts.
            ShiftStep(--_indexStep);
            ParchmentAnimator.SetTrigger("In Left");
        }

        LeftButton.GetComponent<Image>().color = Color.white;
        _IsHaltOperation = false;
    }

    IEnumerator WaitConfirm() {
        yield return WaitFor.RealTime(HighlightTime);
        TutorialParent.transform.GetChild(0).transform.GetChild(_indexStep).GetComponent<TutorialTextLoader>().StopVideos();
        // On the last page, Confirm closes the tutorial without a hide animation.
        if (_indexStep < _indexCount - 1)
        {
            TutorialAnimator.OnAnimationFinished += ConfirmWaitFinished;
            ParchmentAnimator.SetTrigger("Hide Right");
        }
        else
        {
            //Close tutorial
            ConfirmActions();
        }

    }

    void ConfirmWaitFinished() {
        TutorialAnimator.OnAnimationFinished -= ConfirmWaitFinished;
        ConfirmActions();
    }

    public void ConfirmAction() {
        if (_IsHaltOperation) return;
        RightButton.GetComponent<Image>().color = PressedColor;
        WwiseManager.Instance.PlaySFX(ShiftSound);

        // Set before the coroutine starts, so presses during the wait and animation are ignored
        // until ConfirmActions clears it.
        _IsHaltOperation = true;
        StartCoroutine(WaitConfirm());

    }

    void ConfirmActions() {
        if (_indexStep < _indexCount - 1)
        {
            ShiftStep(++_indexStep);
            ParchmentAnimator.SetTrigger("In Right");
        }
        else
        {
            CloseTutorial();
        }

        RightButton.GetComponent<Image>().color = Color.white;
        _IsHaltOperation = false;
    }

    void CloseTutorial()
    {
		// Clearing HaltState here undoes the flag that OnEnable set.
		if (GlobalGameStatus.Instance) {
			GlobalGameStatus.Instance.StateStatus[(int)GameState.HaltState] = false;
		}

        if (lastObj != null)
        {
            if (lastObj.GetComponent<Button>())
            {
                // A Button is reselected through its own Select; any other object is reselected
                // through the EventSystem.
                lastObj.GetComponent<Button>().Select();
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(lastObj);
            }
            lastObj = null;

        }
        DestroyTutorial();
        PopUpUI.CloseAllPopUp(false);
        this.gameObject.SetActive(false);
        if (StopTime)
        {
            // Only restored when StopTime is set, matching the save in OnEnable.
            Time.timeScale = currTimeScale;
        }

        if (SelectedGameObjectModule.current) SelectedGameObjectModule.current.ShowMarkObject();
    }

}
