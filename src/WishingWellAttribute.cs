/*
 * Drives a wishing-well donation panel, where the player picks an amount with left and right input
 * and pays it for a random item. OnEnable caps the amount at current gold, locks the party leader
 * and subscribes to the pop-up end event. Update steps the amount with acceleration and clamps it.
 * DoPay either shows an insufficient-funds notice, or fades the screen, draws an item from the
 * Chance bands that match the amount and charges the gold. When a pop-up ends, or on cancel,
 * ChangePlayerState hands control back through the parent's WishingWellTrigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Calberix.GameSettings;

public class WishingWellAttribute : MonoBehaviour
{
    public int minValue = 1;
    public int maxValue = 1000;
    private int _Value;

    PlayerController playerController;
    public Button btn;
    public Image btnLeft, btnRight;
    public Text money;
    public Sprite normal, highlight;
    private string highlighted = string.Empty;
    private bool UpAccelFirstPress = true;
    /// <summary>
    /// Step multiplier: each move changes the amount by UpAcceleration times 10.
    /// </summary>
    private int UpAcceleration;
    private int UpTime;
    private int lastDirection = 0;
    /// <summary>
    /// Countdown in unscaled seconds until the next step is allowed, so holding a direction steps
    /// at most every 0.1 seconds.
    /// </summary>
    private float TimeElapsed = 0f;

    public List<WishingWellChance> Chance = new List<WishingWellChance>();
    #region Setting
    private void OnEnable()
    {
        PopUpUI.OnEndPopUp += ChangePlayerState;

        // maxValue is the gold held at the moment the panel opens.
        maxValue = PartyManager.Instance.Inventory.Gold;

        playerController = GameObject.FindWithTag("PartyLeader").GetComponent<PlayerController>();
        playerController.ControllerState = PlayerController.PlayerControllerState.Sequence;

        _Value = minValue;

        UpdateUI();

        btn.Select();

        UpTime = 0;
        UpAcceleration = 1;
        UpAccelFirstPress = true;
        TimeElapsed = 0;
    }

    private void Update()
    {
        if (isActiveAndEnabled)
        {
            UpdateUI();

            TimeElapsed -= Time.unscaledDeltaTime;
            bool timeUp = TimeElapsed <= 0f;

            // Holding right gives 11 steps of 10, then 11 steps of 100, then steps of 1000. Each
            // time UpTime passes 10 the factor is multiplied by 10, up to the cap of 100, so after
            // 11 presses the amount has risen by 110.
            if (CalberixUtility.GetAxisRawHorizontal() > 0.1f && timeUp)
            {
                TimeElapsed = 0.1f;
                // Changing direction restarts the acceleration from 1.
                if (lastDirection != 1)
                {
                    UpTime = 0;
                    UpAcceleration = 1;
                    UpAccelFirstPress = true;
                }
                //Play sfx
                WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Wishing_Well_Danaar_Increase);

                _Value += (UpAcceleration * 10);

                UpTime++;
                if (UpTime > 10)
                {
                    UpAcceleration *= 10;
                    UpTime = 0;
                }

                if (UpAcceleration > 100)
                    UpAcceleration = 100;

                highlighted = "right";
                lastDirection = 1;
            }
            else if (CalberixUtility.GetAxisRawHorizontal() < -0.1f && timeUp)
            {
                TimeElapsed = 0.1f;
                if (lastDirection != -1)
                {
                    UpTime = 0;
                    UpAcceleration = 1;
                    UpAccelFirstPress = true;
                }
                //Play sfx

                WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Wishing_Well_Danaar_Increase);
                _Value -= (UpAcceleration * 10);

                UpTime++;
                if (UpTime > 10)
                {
                    UpAcceleration *= 10;
                    UpTime = 0;
                }

                if (UpAcceleration > 100)
                    UpAcceleration = 100;
                highlighted = "left";
                lastDirection = -1;
            }
            else if (timeUp)
            {
                UpTime = 0;
                UpAcceleration = 1;
                UpAccelFirstPress = true;
                highlighted = string.Empty;
                lastDirection = 0;
            }

            // The maximum is clamped first, so if gold is below minValue the amount ends at
            // minValue.
            if (_Value > maxValue)
                _Value = maxValue;
            if (_Value < minValue)
                _Value = minValue;
        }

        else
        {
            lastDirection = 0;
            UpTime = 0;
            UpAcceleration = 1;
            UpAccelFirstPress = true;
            highlighted = string.Empty;
        }
    }

    private void UpdateUI()
    {
        //Value arrow sprite
        if (_Value <= minValue)
            btnLeft.gameObject.SetActive(false);
        if (_Value >= maxValue)
            btnRight.gameObject.SetActive(false);

        if (_Value > minValue)
            btnLeft.gameObject.SetActive(true);
        if (_Value < maxValue)
            btnRight.gameObject.SetActive(true);

        money.GetComponent<Text>().text = _Value.ToString() + " d";

        if (highlighted.Equals("left"))
        {
            btnLeft.sprite = highlight;
            btnRight.sprite = normal;
        }
        else
        if (highlighted.Equals("right"))
        {
            btnLeft.sprite = normal;
            btnRight.sprite = highlight;
        }
        else
        {
            btnLeft.sprite = normal;
            btnRight.sprite = normal;
        }
    }
    #endregion Setting

    #region Shooting Transaction
    private System.Collections.IEnumerator GetRandomItem()
    {
        // The screen fades out, waits one second of scaled time, then fades back in before the
        // result is shown.
        AreaController.Instance.ScreenFader.EndScene();
        yield return new WaitForSeconds(1f);

        WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.Treasure);

        AreaController.Instance.ScreenFader.StartScene();
        // The panel closes before the draw, and control returns later when OnEndPopUp fires for
        // the notification.
        Close();
        string itemID = GetResult(_Value);

        if(!string.IsNullOrEmpty(itemID))
        {
            PartyManager.Instance.Inventory.AddItems(CalberixBackend.Instance.ItemData[itemID], 1);

            string parsedNotif = CalberixBackend.Instance.GetLanguageData("L_WishingWellGet", true);
            parsedNotif = parsedNotif.Replace("</itemname>", CalberixBackend.Instance.ItemData[itemID].GetName());

            PopUpUI.CallNotifPopUp(
                 parsedNotif
                , null, 0f);
        }
        else
            PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_WishingWellFail", true), null, 0f);
    }

    System.Collections.IEnumerator FailedGetItem()
    {
        yield return new WaitForSeconds(0.5f);
        Close();
        PopUpUI.CallNotifPopUp(CalberixBackend.Instance.GetLanguageData("L_InsufficientDanaar", true), null, 0f);
    }

    string GetResult(int value)
    {
        // Collects candidates from every band that contains the amount. minValue is inclusive, a
        // maxValue of -1 means no upper bound, and any other maxValue of 0 or below never matches.
        // With bands 1 to 500 and 300 to -1, an amount of 400 draws from both.
        RngCandidates rng = new RngCandidates();
        for (int i = 0; i < Chance.Count; i++)
        {
            if (_Value >= Chance[i].minValue)
            {
                if (Chance[i].maxValue == -1 || (Chance[i].maxValue > 0 && _Value <= Chance[i].maxValue))
                {
                    for (int j = 0; j < Chance[i].ItemChance.Count; j++)
                    {
                        // Each ItemChance entry passes its item ID and integer straight to
                        // RngCandidate.
                        rng.Add(new RngCandidate(Chance[i].ItemChance[j].x, Chance[i].ItemChance[j].y));
                    }
                }
            }
        }

        List<object> result = rng.Execute(1);
        // With no pick there is no charge: gold and the donation record change only when an item
        // ID comes back.
        if (result.Count == 0)
            return string.Empty;

        PartyManager.Instance.Inventory.Gold -= _Value;
        PartyManager.Instance.AchievementData.AddHighestDonation(_Value, true);
        return (string)result[0];
    }
    #endregion

    #region Buttons Action
    public void DoPay()
    {
        WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Wishing_Well_CoinFlip);
        // Gold is only compared here, and GetResult deducts it only after a successful draw.
        if (PartyManager.Instance.Inventory.Gold < _Value)
            StartCoroutine(FailedGetItem());
        else
            StartCoroutine(GetRandomItem());
    }

    public void CancelPay()
    {
        transform.gameObject.SetActive(false);
        // Cancel opens no pop-up, so control is returned directly rather than through OnEndPopUp.
        ChangePlayerState();
    }

    public void Close()
    {
        transform.gameObject.SetActive(false);
    }

    public void ChangePlayerState(bool value = true)
    {
        // Unsubscribing first keeps the handler from running again on later pop-ups.
        PopUpUI.OnEndPopUp -= ChangePlayerState;
        // The coroutine runs on the parent's WishingWellTrigger because this panel has just been
        // deactivated, and an inactive object can't run coroutines.
        transform.parent.gameObject.GetComponent<WishingWellTrigger>().StartCoroutine(transform.parent.gameObject.GetComponent<WishingWellTrigger>().ChangeState());
    }
    #endregion
}

[System.Serializable]
public class WishingWellChance
{
    /// <summary>
    /// Band bounds read by GetResult. A maxValue of -1 leaves the band open-ended, and the default
    /// maxValue of 0 never matches.
    /// </summary>
    public int minValue;
    public int maxValue;
    public List<VectorStringInteger> ItemChance = new List<VectorStringInteger>();

    public WishingWellChance()
    {
        minValue = 0;
        maxValue = 0;
    }
}
