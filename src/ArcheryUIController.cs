/*
 * Shows the state of the ArcheryGame component on this GameObject in the UI: target sprites and
 * pillar materials, the health bar, combo display, damage popup, power-up text and the countdown.
 * It subscribes to the game's events half a second after being enabled and unsubscribes in
 * OnDisable, so the handlers only run while this object is active. The player's points are not
 * written to a text field here; they go out as a ScoreCountEvent through EventManager.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArcheryUIController : MonoBehaviour
{
    [SerializeField]
    private List<SpriteRenderer> Targets;

    [SerializeField]
    private Image p_HealthBar;

    [SerializeField]
    private Text p_PointText;

    [SerializeField]
    private Text p_ComboCountText;

    [SerializeField]
    private Text comboCountText;

    [SerializeField]
    private Text minutesText;

    [SerializeField]
    private Text secondsText;

    [SerializeField]
    private GameObject combo;

    [SerializeField]
    private Text comboText;

    [SerializeField]
    private Image comboBar;

    [SerializeField]
    private Text comboMultiplier;

    [SerializeField]
    private TextMesh hpPopuptext;

    [SerializeField]
    private GameObject hpPopup;

    [SerializeField]
    private GameObject playerTarget;

    [SerializeField]
    private Text powerupPopup;

    [SerializeField]
    private List<MeshRenderer> PillarMeshRenderers;

    [SerializeField]
    private List<Material> PillarMats;

    [SerializeField]
    private Animator BarAnim;


    /// <summary>
    /// Assigned in Start. The event subscriptions in StartTick and the removals in OnDisable both
    /// depend on it.
    /// </summary>
    private ArcheryGame archeryGame;


    // Use this for initialization
    void Start()
    {
        archeryGame = this.GetComponent<ArcheryGame>();
    }

    void OnEnable()
    {
        StartCoroutine(StartTick());
    }

    void OnDisable()
    {
        archeryGame.OnChanged -= TargetOnChanged;
        archeryGame.OnStatusChanged -= StatusOnChanged;
        archeryGame.OnPopupChanged -= PopupChanged;
        archeryGame.OnTimeChanged -= TimeOnChanged;
        archeryGame.OnPowerupChanged -= PowerupChanged;
        archeryGame.OnEnd -= GameEnd;
    }

    IEnumerator StartTick()
    {
        // On first activation Unity calls OnEnable before Start. This delay lets Start assign
        // archeryGame before the handlers are attached.
        yield return new WaitForSeconds(0.5f);
        archeryGame.OnChanged += TargetOnChanged;
        archeryGame.OnStatusChanged += StatusOnChanged;
        archeryGame.OnTimeChanged += TimeOnChanged;
        archeryGame.OnPopupChanged += PopupChanged;
        archeryGame.OnPowerupChanged += PowerupChanged;
        archeryGame.OnEnd += GameEnd;
    }

    /// <summary>
    /// Uses the event list index to pick from Targets and PillarMeshRenderers, so both lists need
    /// at least e.Count entries. Prostege targets get PillarMats[1] and every other type gets
    /// PillarMats[0]. The combo bar animation is restarted every time the targets change.
    /// </summary>
    private void TargetOnChanged(List<ArcheryTargetStatus> e)
    {
        for(int i=0; i<e.Count; i++)
        {
            Targets[i].sprite = e[i].sprite;
            if(e[i].type == ArcheryTargetType.Prostege)
            {
                PillarMeshRenderers[i].material = PillarMats[1];
            }
            else
            {
                PillarMeshRenderers[i].material = PillarMats[0];
            }
        }

        BarAnim.CrossFade("ComboBar", 0.01f);
    }
    private void StatusOnChanged(ArcheryPlayer playerStatus, int comboCount)
    {
        if(playerStatus != null) { 
        // HP is treated as a 0 to 100 value. For example, HP 75 becomes a fill of 0.75, and the
        // bar tweens to it over 0.7 seconds.
        float generetedHp = float.Parse(playerStatus.HP.ToString()) / 100;
        p_HealthBar.DOFillAmount(generetedHp, 0.7f);
        EventManager.Instance.TriggerEvent(new ScoreCountEvent(playerStatus.Point));
        }


        // The combo display is hidden first and only shown again for a combo of 2 or more. A
        // comboCount of 0 or 1 leaves it hidden.
        SetActiveCombo(false);

        if (comboCount > 1)
        {
            SetActiveCombo(true);

            // Turning the text object off and on again restarts anything it runs on enable, so a
            // new combo plays its effect again even if the text was already visible.
            if (p_ComboCountText.gameObject.activeSelf)
            {
                p_ComboCountText.gameObject.SetActive(false);
                p_ComboCountText.gameObject.SetActive(true);
            }
            // The text is the count, a space, then the localized "L_Combos" string, for example "3
            // " followed by that string.
            p_ComboCountText.text = comboCount.ToString() + " " + CalberixBackend.Instance.GetLanguageData("L_Combos", true);
        }
    }

    public void SetActiveCombo(bool active) {
        combo.SetActive(active);
    }

    void GameEnd() {
        SetActiveCombo(false);
    }
    void PopupChanged(int hp)
    {
      StartCoroutine( PopupHPStart(hp));
    }

    IEnumerator PopupHPStart(int hp) {
        // The popup appears 0.5 seconds after the event and is placed at playerTarget's current
        // position at that moment.
        yield return new WaitForSeconds(0.5f);
        hpPopup.SetActive(true);
        hpPopup.transform.position = new Vector3(playerTarget.transform.position.x, playerTarget.transform.position.y, playerTarget.transform.position.z);
        hpPopuptext.text = CalberixBackend.Instance.GetLanguageData("Archery_DMG") + " " + hp.ToString();
    }

    void PowerupChanged(string poweruptext)
    {
        powerupPopup.gameObject.SetActive(true);
        powerupPopup.text = poweruptext;
    }

    void TimeOnChanged(int m, int s)
    {
        // Minutes and seconds are written as plain integers with no zero padding, so 5 seconds
        // shows as "5".
        minutesText.text = m.ToString();

        secondsText.text = s.ToString();
    }
}
