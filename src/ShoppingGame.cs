/*
 * Runs a mini-game that shows several item grids one after another, hides them, then has the
 * player answer each grid by picking one of four item icons with directional buttons. Startgame
 * resets lives, score and combo, builds every round in PrepareItems and, after RoundTime, starts
 * StartRound, which shows the sub-rounds and then opens timed input. Update turns presses into
 * ProcessInput calls. ResultProcess judges each pick, and WinProcess moves on to the next
 * sub-round, the next round, or back to round 0. EndGame handles running out of lives, a
 * score-emptying BauBau pick and timeouts, and CloseGame reports the final score.
 */
using System;
using System.Collections.Generic;
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.UI;

public class ShoppingGame : MonoBehaviour
{
	[Serializable]
	public class Grid
	{
		public string Name;

		public ShoppingGame.GridState State;

		public Sprite CharacterIcon;

		public string ItemName;

		public Sprite ItemIcon;

		public Grid()
		{
			this.Name = string.Empty;
			this.State = ShoppingGame.GridState.False;
			this.ItemName = string.Empty;
			this.ItemIcon = new Sprite();
			this.CharacterIcon = new Sprite();
		}

		public void SetItem(string itemName, Sprite itemIcon)
		{
			this.ItemName = itemName;
			this.ItemIcon = itemIcon;
		}

		/// <summary>
		/// Copies field by field into a new Grid. Sprites are references, so the copy shares them
		/// with the source.
		/// </summary>
		public static ShoppingGame.Grid CopyData(ShoppingGame.Grid data)
		{
			return new ShoppingGame.Grid
			{
				Name = data.Name,
				State = data.State,
				ItemName = data.ItemName,
				ItemIcon = data.ItemIcon,
				CharacterIcon = data.CharacterIcon
			};
		}
	}

	[Serializable]
	public class SubRound
	{
		public List<int> RandomInput;

		public List<ShoppingGame.Grid> Grids;

		public SubRound()
		{
			this.RandomInput = new List<int>();
			this.Grids = new List<ShoppingGame.Grid>();
		}
	}

	[Serializable]
	public class Round
	{
		public List<ShoppingGame.SubRound> Rounds;

		public Round()
		{
			this.Rounds = new List<ShoppingGame.SubRound>();
		}
	}

	public enum GridState
	{
		True,
		False,
		BauBau
	}

	[SerializeField]
	private bool Cheat;

	[SerializeField]
	private string DontListenToBauBauId;

	[SerializeField]
	private string YouLoseId;

	[SerializeField]
	private string TimeoutId;

	[SerializeField]
	private WwiseManager.BGM ShoppingBGM;

	[SerializeField]
	private WwiseManager.MinigameFX CorrectAnswer;

	[SerializeField]
	private WwiseManager.MinigameFX WrongAnswer;

	[SerializeField]
	private WwiseManager.MinigameFX TimeoutSFX;

	[SerializeField]
	private ShoppingGameInputTimer InputTimer;

	[SerializeField]
	private ShoppingGameLive2d Live2D;

	[SerializeField]
	private string[] Live2dPath;

	[SerializeField]
	private ShoppingGameShowImage ShowImage;

	[SerializeField]
	private int Live;

	[SerializeField]
	private int DefaultLive;

	[SerializeField]
	private float Score;

	[SerializeField]
	private int Combo;

	[SerializeField]
	private float ComboScoreMultiplier;

	[SerializeField]
	private int WinScore;

	[SerializeField]
	private int BauBauScore;

	[SerializeField]
	private ShoppingGameInputPanel InputPanel;

	[SerializeField]
	private Image[] InputImages;

	[SerializeField]
	private int TotalRound;

	[SerializeField]
	private List<Vector2Integer> SubRoundValue;

	[SerializeField]
	private float RoundTime;

	[SerializeField]
	private float SubRoundTimeDefault;

	[SerializeField]
	private float SubRoundTime;

	[SerializeField]
	private float SubRoundTimeModifier;

	[SerializeField]
	private float MinSubRoundTime;

	[SerializeField]
	private float InputTimeout;

	[SerializeField]
	private List<ShoppingGame.Grid> GridTemplate;

	/// <summary>
	/// A negative value picks the Live2D model from story progression; zero or more indexes
	/// Live2dPath directly.
	/// </summary>
	[SerializeField]
	private int FinnLevel = -1;

	private List<ShoppingGame.Round> Rounds = new List<ShoppingGame.Round>();

	private ShoppingGameItems LoadData = new ShoppingGameItems();

	private int RoundCount;

	private int CurrRound;

	/// <summary>
	/// Index of the sub-round being shown. During input, ShowInput reuses it and advances it once
	/// per displayed set of icons.
	/// </summary>
	private int CurrSubRound;

	private bool isGetInput;

	private int inputIndex;

	private float addScoreValue;

	private void Start()
	{
		// Start runs after the first OnEnable, but these values are only used once input is
		// handled in Update, which runs after Start.
		this.WinScore = (int)CalberixBackend.Instance.GetMiniGameScore("ShoppingGameScore");
		this.BauBauScore = (int)CalberixBackend.Instance.GetMiniGameScore("ShoppingGameBauBau");
		this.ComboScoreMultiplier = CalberixBackend.Instance.GetMiniGameScore("ShoppingGameComboScoreMultiplier");
	}

	private void OnEnable()
	{
		if (this.FinnLevel < 0)
		{
			int latestModelSet = PartyManager.Instance.StoryProgression.GetLatestModelSet("0");
			if (latestModelSet >= 0 && latestModelSet < this.Live2dPath.Length)
			{
				this.Live2D.Init(this.Live2dPath[latestModelSet]);
			}
			else
			{
				this.Live2D.Init(this.Live2dPath[0]);
			}
		}
		else
		{
			this.Live2D.Init(this.Live2dPath[this.FinnLevel]);
		}
		base.StartCoroutine(this.Startgame());
	}

	public void PlayBGM()
	{
		WwiseManager.Instance.PlayBG(this.ShoppingBGM);
	}

	private void PlayRightAnswer()
	{
		WwiseManager.Instance.PlaySFX(this.CorrectAnswer);
	}

	private void PlayWrongAnswer()
	{
		WwiseManager.Instance.PlaySFX(this.WrongAnswer);
	}

	private void PlayTimeoutSFX()
	{
		WwiseManager.Instance.PlaySFX(this.TimeoutSFX);
	}

	private void SetLiveUI()
	{
		this.InputPanel.SetHealth(this.Live, this.DefaultLive);
	}

	private void AddScore()
	{
		// WinProcess increments Combo before this runs. So with WinScore 10 and multiplier 1.5,
		// the third right pick in a row adds 10 × 3 × 1.5 = 45.
		this.addScoreValue = (float)this.WinScore * (float)this.Combo * this.ComboScoreMultiplier;
		this.Score += this.addScoreValue;
	}

	private string GetLanguage(string id)
	{
		if (CalberixBackend.Instance != null)
		{
			string languageData = CalberixBackend.Instance.GetLanguageData(id, true);
			if (!languageData.Equals(string.Empty))
			{
				return languageData;
			}
		}
		return id;
	}

	private void setUI()
	{
		this.SetLiveUI();
	}

	private System.Collections.IEnumerator Startgame()
	{
		this.Live = this.DefaultLive;
		this.SubRoundTime = this.SubRoundTimeDefault;
		this.AddScore(false, true);
		this.AddCombo(false);
		this.CurrRound = 0;
		this.CurrSubRound = 0;
		this.setUI();
		this.PrepareItems();
		yield return new WaitForSeconds(this.RoundTime);
		base.StopAllCoroutines();
		base.StartCoroutine(this.StartRound());
		yield break;
	}

	private void PrepareItems()
	{
		this.RoundCount = this.TotalRound;
		this.Rounds.Clear();
		for (int i = 0; i < this.RoundCount; i++)
		{
			this.Rounds.Add(new ShoppingGame.Round());
			// Rounds past the end of SubRoundValue reuse its last entry; for example, with 2
			// entries, round 4 uses entry 1.
			int index = (i < this.SubRoundValue.Count) ? i : (this.SubRoundValue.Count - 1);
			int num = CalberixUtility.Random(this.SubRoundValue[index].x, this.SubRoundValue[index].y + 1);
			for (int j = 0; j < num; j++)
			{
				this.Rounds[i].Rounds.Add(new ShoppingGame.SubRound());
				this.LoadData.LoadItems(this.Rounds[i].Rounds[j].Grids, this.GridTemplate, this.GridTemplate.Count, 1);
				this.LoadData.LoadRandomInput(this.Rounds[i].Rounds[j].RandomInput, this.GridTemplate.Count);
			}
		}
	}

	private System.Collections.IEnumerator StartRound()
	{
		for (int i = 0; i < this.Rounds[this.CurrRound].Rounds.Count; i++)
		{
			this.ShowItems();
			// SubRoundTime shrinks by SubRoundTimeModifier × CurrRound on each sub-round and
			// carries over between rounds, unless the result would fall below MinSubRoundTime;
			// round 0 never shrinks it. Example: 2.0 s, modifier 0.1, round 3 gives 1.7 s.
			if (this.SubRoundTime - this.SubRoundTimeModifier * (float)this.CurrRound >= this.MinSubRoundTime)
			{
				this.SubRoundTime -= this.SubRoundTimeModifier * (float)this.CurrRound;
			}
			yield return new WaitForSeconds(this.SubRoundTime);
			this.HideItems();
			this.CurrSubRound++;
		}
		this.CurrSubRound = 0;
		this.StartInput();
		// Input gets InputTimeout seconds per sub-round in total, and if this wait ends,
		// EndInput(true) treats it as a timeout. Finishing earlier goes through NextRound or
		// RestartRound, whose StopAllCoroutines cancels this wait.
		this.InputTimer.ShowTimer(this.InputTimeout * (float)this.Rounds[this.CurrRound].Rounds.Count);
		yield return new WaitForSeconds(this.InputTimeout * (float)this.Rounds[this.CurrRound].Rounds.Count);
		this.EndInput(true);
		yield break;
	}

	private void ShowItems()
	{
		this.ShowImage.Show(this.Rounds[this.CurrRound].Rounds[this.CurrSubRound].Grids);
	}

	private void HideItems()
	{
		this.ShowImage.Hide();
	}

	private void StartInput()
	{
		this.inputIndex = 0;
		this.ShowInput();
		this.isGetInput = true;
	}

	private void ShowInput()
	{
		for (int i = 0; i < this.InputImages.Length; i++)
		{
			// Each image slot shows the grid that RandomInput assigns to it, so RandomInput needs
			// at least as many entries as InputImages.
			int index = this.Rounds[this.CurrRound].Rounds[this.CurrSubRound].RandomInput[i];
			this.InputImages[i].sprite = this.Rounds[this.CurrRound].Rounds[this.CurrSubRound].Grids[index].ItemIcon;
		}
		this.CurrSubRound++;
		this.InputPanel.Show();
	}

	private void HideInput()
	{
		this.InputTimer.PlayerInput();
		this.InputPanel.Hide();
	}

	private void EndInput(bool fromTimeout)
	{
		if (fromTimeout)
		{
			this.InputPanel.PlayTimeoutParticle();
		}
		// Only a timeout while input is still open goes to EndGame, which costs a life; otherwise
		// input is just closed.
		if (this.isGetInput && fromTimeout)
		{
			this.HideInput();
			this.isGetInput = false;
			this.EndGame(fromTimeout, false);
			return;
		}
		this.HideInput();
		this.isGetInput = false;
	}

	private void ProcessInput(int value)
	{
		// After EndGame, CurrRound equals Rounds.Count, so this guard ignores further presses, as
		// it does presses beyond the last sub-round.
		if (this.Rounds.Count > this.CurrRound && this.inputIndex < this.Rounds[this.CurrRound].Rounds.Count)
		{
			// value is the button slot (0 Forward, 1 Left, 2 Backward, 3 Right), mapped through
			// RandomInput to the grid it picks.
			int index = this.Rounds[this.CurrRound].Rounds[this.inputIndex].RandomInput[value];
			this.ResultProcess(this.Rounds[this.CurrRound].Rounds[this.inputIndex].Grids[index].State, value);
			// Incremented only after ResultProcess, so WinProcess still sees the index of the
			// sub-round just answered.
			this.inputIndex++;
			if (this.Rounds.Count > this.CurrRound && this.inputIndex >= this.Rounds[this.CurrRound].Rounds.Count)
			{
				this.InputTimer.PlayerInput();
			}
		}
	}

	private void RestartRound()
	{
		// Keeps Score and Live. Reports the score, builds fresh items and plays from round 0
		// again.
		EventManager.Instance.TriggerEvent(new ScoreCountEvent((int)this.Score, false));
		this.CurrRound = 0;
		this.CurrSubRound = 0;
		this.PrepareItems();
		base.StopAllCoroutines();
		base.StartCoroutine(this.StartRound());
	}

	private void NextRound()
	{
		EventManager.Instance.TriggerEvent(new ScoreCountEvent((int)this.Score, false));
		// inputIndex is not reset here; StartInput does that when the next round's input opens.
		this.CurrRound++;
		this.CurrSubRound = 0;
		base.StopAllCoroutines();
		base.StartCoroutine(this.StartRound());
	}

	private void AddCombo(bool add)
	{
		if (add)
		{
			this.Combo++;
			return;
		}
		this.Combo = 0;
	}

	/// <summary>
	/// reset zeroes Score first. add true plays the win motion and adds the combo-scaled value; add
	/// false just clears addScoreValue.
	/// </summary>
	private void AddScore(bool add, bool reset = false)
	{
		if (reset)
		{
			this.Score = 0f;
		}
		if (add)
		{
			this.Live2D.Win();
			this.AddScore();
			return;
		}
		this.addScoreValue = 0f;
	}

	private void DecreaseScoreBauBau()
	{
		this.Score += (float)this.BauBauScore;
		this.Live2D.Lose();
	}

	private void WinProcess(bool addScore, bool addCombo, bool fromTimeout)
	{
		this.AddCombo(addCombo);
		this.AddScore(addScore, false);
		// With 3 sub-rounds, answering index 0 or 1 shows the next icons, while index 2 ends the
		// round.
		if (this.inputIndex < this.Rounds[this.CurrRound].Rounds.Count - 1)
		{
			if (fromTimeout)
			{
				this.NextRound();
				return;
			}
			this.ShowInput();
			return;
		}
		else
		{
			this.EndInput(false);
			this.HideItems();
			this.HideInput();
			// After the last round, play loops back to round 0 instead of ending.
			if (this.CurrRound < this.Rounds.Count - 1)
			{
				this.NextRound();
				return;
			}
			this.RestartRound();
			return;
		}
	}

	private void ResultProcess(ShoppingGame.GridState result, int value)
	{
		// Example with BauBauScore -30: at Score 50 the pick leaves 20 and play goes on. At Score
		// 20, the sum -10 is clamped to 0 and the game ends with the score reset.
		if (!this.Cheat && result == ShoppingGame.GridState.BauBau)
		{
			this.PlayWrongAnswer();
			this.InputPanel.PressButton((int)this.Score, this.Combo, value, false);
			float num = this.Score + (float)this.BauBauScore;
			if (num < 0f)
			{
				num = 0f;
			}
			if (num > 0f)
			{
				this.DecreaseScoreBauBau();
			}
			else
			{
				this.AddScore(false, true);
				this.EndGame(false, true);
				return;
			}
		}
		// A BauBau pick that did not end the game arrives here with flag false, so it is also
		// handled as a wrong pick and costs a life.
		bool flag = result == ShoppingGame.GridState.True;
		if (this.Cheat)
		{
			flag = true;
		}
		if (!flag)
		{
			this.PlayWrongAnswer();
		}
		else
		{
			this.PlayRightAnswer();
		}
		// A wrong pick costs a life and the game ends when none remain. Otherwise WinProcess runs,
		// and for a wrong pick both flags are false, which clears the combo and moves on.
		if (this.Live > 0)
		{
			if (!flag)
			{
				this.Live2D.Lose();
				this.Live--;
				this.SetLiveUI();
			}
			if (this.Live > 0)
			{
				this.WinProcess(flag, flag, false);
			}
			else
			{
				this.EndGame(false, false);
			}
		}
		else if (this.Live <= 0 && flag)
		{
			this.WinProcess(flag, flag, false);
		}
		else if (this.Live <= 0 && !flag)
		{
			this.Live2D.Lose();
			this.EndGame(false, false);
		}
		// Runs after every branch, including those that ended the game, so the particles reflect
		// the updated score and combo.
		this.InputPanel.PressButton((int)this.Score, this.Combo, value, flag);
	}

	private void EndGame(bool fromTimeout, bool baubau = false)
	{
		this.AddCombo(false);
		this.HideItems();
		this.HideInput();
		int round = this.CurrRound;
		// Pushing CurrRound past the last round makes ProcessInput ignore input; the original
		// value is kept in round for the timeout path.
		this.CurrRound = this.RoundCount;
		base.StopAllCoroutines();
		this.Live2D.Lose();
		this.InputPanel.HideCombo();
		if (!fromTimeout)
		{
			// A BauBau loss drops lives to zero, reports a score of 0 and closes the game after
			// the popup.
			if (baubau)
			{
				this.Live = 0;
				this.SetLiveUI();
				this.AddScore(false, true);
				EventManager.Instance.TriggerEvent(new ScoreCountEvent((int)this.Score, false));
				PopUpUI.CallNotifPopUp(this.GetLanguage(this.DontListenToBauBauId), this.CloseGame, 0f);
				return;
			}
			PopUpUI.CallNotifPopUp(this.GetLanguage(this.YouLoseId), this.CloseGame, 0f);
			return;
		}
		else
		{
			this.PlayTimeoutSFX();
			// A timeout costs one life. With lives left, play skips to the next round, or restarts
			// from round 0 if it was the last one.
			this.Live--;
			this.SetLiveUI();
			if (this.Live > 0)
			{
				this.AddScore(false, false);
				if (round + 1 >= this.Rounds.Count)
				{
					this.RestartRound();
					return;
				}
				this.CurrRound = round;
				this.NextRound();
				return;
			}
			else
			{
				PopUpUI.CallNotifPopUp(this.GetLanguage(this.TimeoutId), this.CloseGame, 0f);
			}
			return;
		}
	}

	private void CloseGame()
	{
		base.StartCoroutine(this.CloseGameAction());
	}

	private System.Collections.IEnumerator CloseGameAction()
	{
		yield return null;
		EventManager.Instance.TriggerEvent(new CloseMiniGameScoreEvent((int)this.Score, MiniGameType.BuyThing));
		yield break;
	}

	private void Update()
	{
		// Presses are ignored while input is closed or while global state flag 2 is set.
		if (!this.isGetInput || GlobalGameStatus.Instance.StateStatus[2])
		{
			return;
		}
		if (GameplayInputManager.Instance.GetButtonDown(ControlType.Forward, ControllerFor.Battle))
		{
			this.ProcessInput(0);
			return;
		}
		if (GameplayInputManager.Instance.GetButtonDown(ControlType.Backward, ControllerFor.Battle))
		{
			this.ProcessInput(2);
			return;
		}
		if (GameplayInputManager.Instance.GetButtonDown(ControlType.Left, ControllerFor.Battle))
		{
			this.ProcessInput(1);
			return;
		}
		if (GameplayInputManager.Instance.GetButtonDown(ControlType.Right, ControllerFor.Battle))
		{
			this.ProcessInput(3);
		}
	}
}
