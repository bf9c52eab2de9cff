/*
 * Runs endless fencing: it counts rounds, picks each round's opponent from difficulty tiers and
 * keeps the score. Init(controller) resets state, starts the music, begins round one and starts
 * the controller's timer. Each FencingNextRoundEvent stores the player's remaining HP and AP and
 * starts the next round. Each FencingAddScoreEvent adds hit or win points and broadcasts the total
 * through a ScoreCountEvent.
 */
using UnityEngine;

[System.Serializable] 
public class TierFencing
{
	public int MinRound;

	public float HitScoreMultiplier;
	public string[] EnemyParticipants;
}

public class FencingRoundController : MonoBehaviour 
{
	[SerializeField] private TierFencing[] TiersEnemies;
	[SerializeField] private float DecreaseTimeEachRound = 0.1f;
	[SerializeField] private int HealHPNextRound = 30;

	private int _CurrTier;
	private int _Round;
	private FencingController _Controller;

	private int _Scores;
	private int _ScorePerHit = 10;
	private int _BaseScorePerWin = 100;

	private int _LeftHPGauge;
	private int _LeftAPGauge;

	public int Round { get { return _Round; } }
	public int Scores { get { return _Scores; } }

	private void OnEnable()
	{
		EventManager.Instance.AddListener<FencingNextRoundEvent> (FencingNextRoundHandler);
		EventManager.Instance.AddListener<FencingAddScoreEvent> (FencingAddScoreHandler);
	}

	private void OnDisable()
	{
		if (EventManager.Instance) {
			EventManager.Instance.RemoveListener<FencingNextRoundEvent> (FencingNextRoundHandler);
			EventManager.Instance.RemoveListener<FencingAddScoreEvent> (FencingAddScoreHandler);
		}
	}

	private void Init()
	{
		_Round = 0;
		_CurrTier = 0;
		_Scores = 0;
		_LeftHPGauge = 100;
		_LeftAPGauge = 0;

		WwiseManager.Instance.PlayBG (WwiseManager.BGM.Fencing_BGM);
	}

	public void Init(FencingController controller)
	{
		_Controller = controller;
		Init ();
		NextRound ();
		_Controller.StartTimer ();
	}

	private void NextRound()
	{
		_Round++;

		string[] tier = GetEnemyTier (_Round);
		// At least one tier must have a MinRound of 1 or less; otherwise tier is empty here.
		string enemyId = tier [CalberixUtility.Random (0, tier.Length)];

		_Controller.Init (enemyId, true);

		// From round two the player carries over the AP they had and the HP they had left plus
		// HealHPNextRound. For example, 45 left plus 30 gives 75.
		if (_Round > 1) {
			_Controller.SetPlayerHP (_LeftHPGauge + HealHPNextRound, false);
			_Controller.SetPlayerAP (_LeftAPGauge);
		}

		_Controller.gameObject.SetActive (true);
		_Controller.StartRound(_Round);

		EventManager.Instance.TriggerEvent (new ScoreCountEvent (_Scores, true));
	}

	private string[] GetEnemyTier(int round)
	{
		string[] tier = new string[0];

		// The scan starts at _CurrTier, so the tier never moves backwards. The result is the last
		// tier, in array order, whose MinRound the round has reached.
		for (int i = _CurrTier; i < TiersEnemies.Length; i++) {
			TierFencing t = TiersEnemies [i];

			if (round >= t.MinRound) {
				tier = t.EnemyParticipants;
				_CurrTier = i;
			}
		}

		return tier;
	}

	#region EventHandler
	private void FencingNextRoundHandler(FencingNextRoundEvent e)
	{
		_LeftHPGauge = e.LeftHPGauge;
		_LeftAPGauge = e.LeftAPGauge;
		
		NextRound ();
	}

	private void FencingAddScoreHandler(FencingAddScoreEvent e)
	{
		if (e.IsScoreHit)
			AddScorePerHit (e.Multiplier);
		else
			AddScoreWin ();

		EventManager.Instance.TriggerEvent (new ScoreCountEvent (_Scores, false));
	}
	#endregion

	private void AddScorePerHit(float multiplier)
	{
		// For example, a multiplier of 1.5 and a tier HitScoreMultiplier of 2 give RoundToInt(10 *
		// 1.5 * 2) = 30 points.
		int scores = Mathf.RoundToInt (_ScorePerHit * multiplier * TiersEnemies[_CurrTier].HitScoreMultiplier);
		_Scores += scores;
	}

	private void AddScoreWin()
	{
		// Each round past the first adds a factor between 0.19 and 0.21. In round 3, a drawn 0.2
		// gives 1 + 2 * 0.2 = 1.4, so 140 points.
		float scoreMultiplier = 1 + (_Round - 1) * CalberixUtility.Random (0.19f, 0.21f);
		int scoreAdd = Mathf.RoundToInt (_BaseScorePerWin * scoreMultiplier);
		_Scores += scoreAdd;
	}
}
