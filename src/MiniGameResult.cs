/*
 * Shows a result panel with the score and training points earned. Pressing the highscore button
 * plays a sound, shows the stamp and shakes the panel. After the shake plus AfterShakeTime, the
 * panel hides and opens the info panel for the same mini-game, which fills its leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using DG.Tweening;

public class MiniGameResult : MonoBehaviour
{
    [SerializeField]
    private Text ScoreText;
    [SerializeField]
    private Text TrainingPointText;

    [SerializeField]
    private Button ToHighscoreButton;

    [SerializeField]
    private MiniGameInfo info;
    /// <summary>
    /// The game passed to SetResult, kept so OnShakeComplete can hand it to info.SetInfo.
    /// </summary>
    private MiniGameMenu.MiniGameObject miniInfo;

    [SerializeField]
    private float ShakeDuration;
    [SerializeField]
    private float ShakeStrength;
    [SerializeField]
    private float AfterShakeTime;

    [SerializeField]
    private GameObject Panel;
    [SerializeField]
    private GameObject Stempel;

    private bool onShake;

    /// <summary>
    /// The parameter info shadows the serialized info field: the parameter is the game, stored in
    /// miniInfo, and the field is the info panel.
    /// </summary>
    public void SetResult(int score, int tp, MiniGameMenu.MiniGameObject info)
    {
        Stempel.SetActive(false);

        onShake = false;
        miniInfo = info;
        // The object is activated before StartCoroutine, because Unity cannot start a coroutine on
        // an inactive object.
        gameObject.SetActive(true);
        ScoreText.text = score.ToString();
        TrainingPointText.text = tp.ToString();

        StartCoroutine(wait());
    }

    private IEnumerator wait()
    {
        yield return null;

        ToHighscoreButton.Select();
    }

    public void Openhighscore()
    {
        if (!onShake)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Dialog_confirm);
            onShake = true;

            Stempel.SetActive(true);

            Panel.transform.DOShakePosition(ShakeDuration, ShakeStrength).OnComplete(() => ((System.Action)(() => {
                // Invoke finds OnShakeComplete by name, so that method must keep this exact name.
                Invoke("OnShakeComplete", AfterShakeTime);
            }))());
        }
    }

    private void OnShakeComplete()
    {
        gameObject.SetActive(false);
        info.SetInfo(miniInfo);

        onShake = false;
    }
}
