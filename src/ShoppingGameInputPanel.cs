/*
 * Drives the input panel's visuals: showing and hiding the panel, per-button win and lose
 * particles, a timeout particle, and a tweened health bar. It also handles a combo badge that
 * shakes, shrinks and hides itself after a delay.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShoppingGameInputPanel : MonoBehaviour
{
	[SerializeField]
	private float ComboSmallScale;

	[SerializeField]
	private float ShakeStrength;

	[SerializeField]
	private float ShakeTime;

	[SerializeField]
	private Text ComboText;

	[SerializeField]
	private float ShowComboDuration;

	[SerializeField]
	private GameObject Combo;

	[SerializeField]
	private float ComboDuration;

	[SerializeField]
	private float ComboWaitToScale;

	[SerializeField]
	private GameObject InputPanel;

	[SerializeField]
	private ParticleSystem TimeoutParticle;

	[SerializeField]
	private ParticleSystem[] WinParticles;

	[SerializeField]
	private ParticleSystem[] LoseParticles;

	[SerializeField]
	private Image HealthBar;

	private Coroutine hideComboRoutine;

	private Vector3 comboRestPosition;

	private void Awake()
	{
		// Saved once so each ShowCombo can return the badge to where it started after a shake.
		this.comboRestPosition = this.Combo.transform.localPosition;
	}

	private void OnEnable()
	{
		this.HideCombo();
	}

	public void PlayTimeoutParticle()
	{
		this.TimeoutParticle.Play();
	}

	public void Show()
	{
		this.InputPanel.SetActive(true);
	}

	public void Hide()
	{
		this.InputPanel.SetActive(false);
	}

	public void HideCombo()
	{
		this.Combo.SetActive(false);
	}

	private void ShowCombo()
	{
		// A new combo cancels a pending hide and kills running tweens, then restores scale and
		// position so an interrupted shake or shrink does not carry over.
		if (this.hideComboRoutine != null)
		{
			base.StopCoroutine(this.hideComboRoutine);
			this.hideComboRoutine = null;
		}
		this.Combo.transform.localScale = new Vector3(1f, 1f, 1f);
		this.Combo.transform.DOKill(false);
		this.Combo.transform.localPosition = this.comboRestPosition;
		this.Combo.SetActive(true);
		// Chain: shake, then shrink to ComboSmallScale, then hide after ShowComboDuration seconds.
		this.Combo.transform.DOShakePosition(this.ShakeTime, this.ShakeStrength, 10, 90f, false, true).OnComplete(delegate
		{
			this.Combo.transform.DOScale(this.ComboSmallScale, this.ComboDuration).OnComplete(delegate
			{
				this.hideComboRoutine = base.StartCoroutine(this.WaitHideCombo());
			});
		});
	}

	private System.Collections.IEnumerator WaitHideCombo()
	{
		yield return new WaitForSeconds(this.ShowComboDuration);
		this.Combo.SetActive(false);
		yield break;
	}

	public void SetHealth(int hp, int max)
	{
		float num = (float)hp;
		float num2 = (float)max;
		// Fill is the fraction of lives left; for example, 2 of 3 tweens the bar to about 0.67
		// over 0.7 s.
		float fillAmount = num / num2;
		this.HealthBar.DOFillAmount(fillAmount, 0.7f);
	}

	public void PressButton(int score, int combo, int index, bool win)
	{
		if (win)
		{
			// index is the button slot from ShoppingGame, so each particle array needs an entry
			// per button. The combo badge only shows on a win with combo above 1.
			this.WinParticles[index].Play();
			if (combo > 1)
			{
				this.ComboText.text = "x" + combo.ToString();
				this.ShowCombo();
				return;
			}
		}
		else
		{
			this.LoseParticles[index].Play();
		}
	}
}
