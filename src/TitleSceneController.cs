/*
 * Drives the title menu. On Start it clears the cover, restarts audio with the main-menu music,
 * resets the time scale and shows the verse matching saved progress. A new game waits for the
 * loading fade to report ready, starts the backend's new-game coroutine, and switches to the world
 * scene once the party manager reports ready. The settings screen returns to this menu through a
 * callback. Instance points at the last controller to run Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Calberix.GameSettings;

public class TitleSceneController : MonoBehaviour
{
    public static TitleSceneController Instance;

    private bool _NewGameStarted;

    public Image BackGroundDark;

    public GameObject MainCanvas;

    public Button LoadGameButton;
    public Button SettingGameButton;

	public Image cover;

	public float darkAlpha;
	public float fadeSpeed;
	public float delayTime;

	public GameObject[] Verses;

	void Awake()
	{
		Instance = this;
	}

	public void OpenSetting()
	{
    Calberix.GameSettings.GameSettingHandler.Instance.Activate(OnGameSettingExit);
	}

    /// <summary>
    /// Reselecting the settings button puts keyboard or controller focus back where the player left
    /// it.
    /// </summary>
    void OnGameSettingExit()
    {
		Activate();
        SettingGameButton.Select();
    }

    void OnEnable()
	{
		GameplayInputManager.Instance.AddChangeControllerListener();
	}

    void Start()
    {
		TransToClear();
        WwiseManager.Instance.StopAll();
		WwiseManager.Instance.Resume();
		//Reset Timescale
        Time.timeScale = 1.0f ;
        WwiseManager.Instance.PlayBG(WwiseManager.BGM.Main_Menu);		
		GameplayInputManager.Instance.AddChangeControllerListener();

        //Load Verse
        SetVerse();        
    }

    public void NewGame()
    {
        // Keeps repeated presses from starting several loads.
        if(!_NewGameStarted)
        {
            //Reset Timescale
            Time.timeScale = 1.0f;
            
            _NewGameStarted = true;

            //play UI SFX here
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);

            //Start Fade Loading Here
            LoadingManager._Instance.OnStartLoading += LoadingReady;
            LoadingManager.StartFadeLoading();
        }
    }

    void LoadingReady()
    {
        // Unsubscribed first, so a later loading start does not run this again.
        LoadingManager._Instance.OnStartLoading -= LoadingReady;

        //Start New Game Here
        StartCoroutine(CalberixBackend.Instance.NewGame());
        StartCoroutine(WaitUntilGameReady());       
    }

    private IEnumerator WaitUntilGameReady()
    {
		// Polls once per frame. Both coroutines run on this component and stop if its object is
		// deactivated or destroyed.
		while (!PartyManager.Instance._ReadyToPlay)
		{
			yield return null;
		}

        //Start Ketika PartyManager Ready To Play
        SceneManager.SwitchScene("WorldScene");
    }

	public void Activate()
	{
		MainCanvas.SetActive(true);
	}

	public void ToDark()
	{  
		var tempColor = new Color(0f , 0f , 0f ,darkAlpha);
		// fadeSpeed is the tween's duration in seconds, and the tween starts after delayTime
		// seconds.
		cover.DOColor(tempColor , fadeSpeed).SetDelay(delayTime);
	}

	public void ToClear()
	{  
		cover.DOColor(Color.clear , fadeSpeed).SetDelay(delayTime);
	}

	public void TransToClear()
	{
		cover.color = Color.clear;
	}

	void SetVerse()
	{
		// A missing key gives 0. Values past the end clamp to the last verse: progress 7 with 5
		// verses shows index 4.
		int verseIndex = PlayerPrefs.GetInt("VerseProgress");
		if(verseIndex >= Verses.Length)
		{
			verseIndex = Verses.Length - 1;
		}
		
		// When the chosen verse is already active, the other verses are left as they are.
		if(!Verses[verseIndex].activeInHierarchy)
		{
			for (int i = 0; i < Verses.Length; i++) {
				if (i != verseIndex) {
					if (Verses [i].activeInHierarchy) {
						Verses [i].SetActive (false);
					}
				} else {
					Verses [i].SetActive (true);
				}
			}
		}
	}
}
