/*
 * Runs one 3-second button-mash round. Each Forward press raises a fill value that drains over
 * time, and when the time is up the value goes to FishingGame.AutoAddFishData to choose the fish.
 * OnEnable resets the value and the timer, so enabling the object again starts a new round. Input
 * and timing only move while GlobalGameStatus.Instance.StateStatus[2] is false.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FishingMashBtn : MonoBehaviour
{
    [SerializeField]
    Image MashBar;
    [SerializeField]
    float MashPower = 0.1f;
    [SerializeField]
    private float ValueTick;
    private float time;
    /// <summary>
    /// Each round starts at 0.3 rather than empty.
    /// </summary>
    float MashValue = 0.3f;

    KeyCode upButtonString;
    bool isMashing;
    [SerializeField]
    Image TimerImage;

    // Use this for initialization
    void Start()
    {

        // The key code for battle slot 0 is read once at start.
        upButtonString = Calberix.GameSettings.GameSettingHandler.Instance.GetbattleKeyCode(0);
    }

    void OnEnable()
    {
        time = 0;
        MashValue = 0.3f;
        isMashing = true;
    }

    IEnumerator ComboTimeTick()
    {

        if (!GlobalGameStatus.Instance.StateStatus[2])
        {
            bool isMashing = true;

            while (!isMashing)
            {
                yield return new WaitForSeconds(1);

                if (time < 3)
                {
                    time++;
                }
                else
                {
                    isMashing = false;
                }
            }
        }

    }

    void Timer(float time,float timeMax)
    {
        TimerImage.fillAmount = time / timeMax;
    }


    // Update is called once per frame
    void Update()
    {

        if (!GlobalGameStatus.Instance.StateStatus[2])
        {
            if (isMashing)
            {
                if (Calberix.GameSettings.GameplayInputManager.Instance.GetButtonDown(Calberix.GameSettings.ControlType.Forward, Calberix.GameSettings.ControllerFor.Battle))
                {
                    if (FishingGame.Instance.SoundOn)
                    {
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fishing_PowerBar);
                    }
                    // The value has no upper cap here. AutoAddFishData clamps it to 0–1 later, so
                    // with MashPower 0.1 and no draining, seven presses take 0.3 up to 1.0.
                    MashValue += MashPower;
                    MashBar.fillAmount = MashValue;
                }
                if (MashValue > 0)
                {
                    // Drains by ValueTick per second. It can dip below zero for one frame before
                    // the else branch resets it to 0.
                    MashValue -= ValueTick * Time.deltaTime;
                }
                else
                {
                    MashValue = 0;
                }
                MashBar.fillAmount = MashValue;

                if (time < 3.0f)
                {
                    time += Time.deltaTime;

                    // The timer image fills from 0 to 1 over the 3 seconds.
                    Timer(time, 3);
                }
                else
                {
                    FishingGame.Instance.AutoAddFishData(MashValue);
                    // Turning off isMashing makes sure the result is sent only once per round.
                    isMashing = false;
                }
            }
        }
    }
}
