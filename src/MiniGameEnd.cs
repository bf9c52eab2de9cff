/*
 * Runs the end-of-game panel. On enable it hides the stamp and selects the end button one frame
 * later. Pressing close plays a sound, shows the stamp and shakes the panel. After the shake plus
 * AfterShakeTime, the panel hides and a localized yes/no question either replays the game or
 * returns the menu to normal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class MiniGameEnd : MonoBehaviour
{
    [SerializeField]
    private MiniGameMenu Menu;

    [SerializeField]
    private Button EndButton;
    [SerializeField]
    private string QuestionId;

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

    /// <summary>
    /// Blocks repeated presses while the shake and delay run; it is reset in OnEnable and
    /// OnShakeComplete.
    /// </summary>
    private bool onShake;

    private void OnEnable()
    {
        onShake = false;
        Stempel.SetActive(false);

        StartCoroutine(wait());
    }

    private IEnumerator wait()
    {
        yield return null;

        EndButton.Select();
    }

    public void CloseBtn()
    {
        if (!onShake)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Dialog_confirm);
            onShake = true;
            Stempel.SetActive(true);

            Panel.transform.DOShakePosition(ShakeDuration, ShakeStrength).OnComplete(() => ((System.Action)(() => {
                // Invoke finds OnShakeComplete by its name string, so renaming that method breaks
                // this call without a compile error.
                Invoke("OnShakeComplete", AfterShakeTime);
            }))());
        }
    }

    private void OnShakeComplete()
    {

        // The panel is hidden before the popup opens, so the popup's answer handlers run with this
        // object inactive.
        gameObject.SetActive(false);

        PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData(QuestionId, true), OnYes, OnNo);

        onShake = false;
    }

    private void OnYes()
    {
        Menu.PlayGame();
    }

    private void OnNo()
    {
        Menu.BackToNormal();
    }
}
