/*
 * Shows a score that animates toward each value posted in a ScoreCountEvent while enabled. A
 * change first appears as a coloured "+n" or "-n" label, which slides by AddScoreTransPosition
 * over half a second after Delay seconds. When the slide ends the label hides and the number
 * counts toward the new score, one step every 0.1 seconds with a sound per step. Forced events
 * skip all of this and set the number at once.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScoreCounterUI : MonoBehaviour {
  [SerializeField] private Color AddColor;
  [SerializeField] private Color DecreaseColor;
  [SerializeField] private GameObject AddScoreRoot;
  public Vector2 AddScoreTransPosition;
  Text AddScoreText;

  [SerializeField] private float Delay;
  [SerializeField] private Text scoreText;
  private int ScoreSpeed = 1;
  private int _LastScore;
  private Vector2 OriAddScorePos;
  private bool _IsGotOriPos = false;
  private int _Score;
  private int _AddScore;

  void Awake() {
    AddScoreText = AddScoreRoot.GetComponentInChildren<Text>();
  }
  /// <summary>
  /// Shows the label for one frame so its anchored position can be read and kept as the start point
  /// of every later slide.
  /// </summary>
  IEnumerator WaitToGetOriAddPos() {
    AddScoreRoot.SetActive(true);
    yield return null;
    if (AddScoreRoot.activeInHierarchy && !_IsGotOriPos) {
      OriAddScorePos = AddScoreRoot.GetComponent<RectTransform>().anchoredPosition;
      _IsGotOriPos = true;
    }

    AddScoreRoot.SetActive(false);

  }

  void AddEvent() {
    EventManager.Instance.AddListener<ScoreCountEvent>(ScoreCountEventHandler);

  }
  void RemoveEvent() {
    // Skips removal when the event manager no longer exists, as can happen during teardown.
    if (EventManager.Instance)
      EventManager.Instance.RemoveListener<ScoreCountEvent>(ScoreCountEventHandler);
  }

  void ScoreCountEventHandler(ScoreCountEvent e) {
    _Score = e.Score;
    // _LastScore is set to the target when counting starts, so a change arriving mid-count is
    // measured from that target, not from the number shown.
    _AddScore = e.Score - _LastScore;

    if (_AddScore == 0) {
      return;
    }
    // Cancels any pending delay or count so that only the newest change animates.
    StopAllCoroutines();
    AddScoreRoot.GetComponent<RectTransform>().anchoredPosition = OriAddScorePos;
    if (e.IsForced) {
      _LastScore = e.Score;
      SetScoreUI(e.Score);
      return;
    }
    StartCoroutine(SetScore(_Score));

  }

  void OnEnable() {
    if (!scoreText) {
      scoreText = GetComponent<Text>();
    }
    _Score = 0;
    _LastScore = 0;
    SetScoreUI(_Score);
    AddEvent();
    if (!_IsGotOriPos) { StartCoroutine(WaitToGetOriAddPos()); }



  }

  void OnDisable() {
    RemoveEvent();
  }
  IEnumerator SetScore(int value) {

    AddScoreText.text = _AddScore > 0 ? "+" + _AddScore : "" + _AddScore;
    if (_AddScore >= 0) {
      AddScoreText.color = AddColor;
    } else {
      AddScoreText.color = DecreaseColor;
    }
    AddScoreRoot.SetActive(true);
    AddScoreRoot.GetComponent<RectTransform>().anchoredPosition = OriAddScorePos;

    yield return new WaitForSeconds(Delay);
    AddScoreRoot.GetComponent<RectTransform>().DOAnchorPos(AddScoreRoot.GetComponent<RectTransform>().anchoredPosition + AddScoreTransPosition, 0.5f)
    .OnComplete(StartCounting);
  }

  void StartCounting() {
    AddScoreRoot.SetActive(false);
    if (_LastScore > _Score) {
      StartCoroutine(Counting(_Score, false));
    } else if (_LastScore < _Score) {
      StartCoroutine(Counting(_Score, true));
    }

  }

  IEnumerator Counting(int score, bool add) {
    // The step is a tenth of the change, using integer division, with a minimum of 3. A change of
    // +250 counts by 25 in ten steps, and +15 gives 1, which is raised to 3. Any drop also steps
    // by 3, so -200 takes 67 steps.
    ScoreSpeed = _AddScore / 10;
    int lastScore = _LastScore;
    _LastScore = score;

    if (ScoreSpeed <= 1) {
      ScoreSpeed = 3;
    }

    if (add) {
      while (lastScore < score) {
        lastScore = lastScore + ScoreSpeed;
        // Clamps the last step so the display lands exactly on the target.
        if (lastScore > score) {
          lastScore = score;
        }
        SetScoreUI(lastScore);
        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Score);
        yield return new WaitForSeconds(0.1f);
      }

    } else {
      while (lastScore > score) {
        lastScore = lastScore - ScoreSpeed;
        if (lastScore < score) {
          lastScore = score;
        }
        SetScoreUI(lastScore);
        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fencing_Score);
        yield return new WaitForSeconds(0.1f);
      }
    }
    SetScoreUI(_LastScore);

  }
  private void SetScoreUI(int value) {
    scoreText.text = value.ToString();
  }

}
