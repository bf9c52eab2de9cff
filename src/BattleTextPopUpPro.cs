/*
 * Shows a floating battle pop-up with TextMeshPro. It is sized by hit type, criticality and
 * whether the text is a number, and coloured from a single colour table. OnEnable resets the alpha
 * and starts a timer. The timer fades the text after 0.8 s and, 0.3 s later, completes the rise
 * tween and gives the object back to the pool. SetPopUp chooses scale, font and colour, then
 * starts the rise and the coroutine that follows the target.
 */
using DG.Tweening;
using Calberix.battle;
using Calberix.core;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class BattleTextPopUpPro : MonoBehaviour
{
	public enum BattleTextType
	{
		Weak,
		Resist,
		Normal,
		Heal,
		Buff,
		Debuff,
		Interrupt
	}

	[SerializeField]
	private TextMeshProUGUI TextComponent;
	[SerializeField]
    private Color[] Colors;

    [SerializeField]
    private TMP_ColorGradient[] PopColor;
	
    private int TypeDamage;

    private List<Tween> _T;

    private void OnEnable()
    {
        _T = new List<Tween>();
        // CrossFadeAlpha at the end of the last use left the renderer transparent, so a pooled
        // instance must be made opaque again here.
        TextComponent.canvasRenderer.SetAlpha(1f);
        StartCoroutine(DisableObject());
    }

    private IEnumerator DisableObject()
    {
        // 0.8 s visible, a 0.2 s fade, then 0.3 s before return, about 1.1 s in all.
        yield return new WaitForSeconds(0.8f);
        TextComponent.CrossFadeAlpha(0, 0.2f, false);
        yield return new WaitForSeconds(0.3f);
        OnCompletePopUp();
    }

    public void SetPopUp(string text, int types, bool isCritical, Battler target)
    {
        int colorType = types;
        float scaleText = 1f;
        // Types above 3 (Buff, Debuff, Interrupt) and any non-numeric text are drawn at half size.
        // Numbers use 0.9, or 1.1 when critical. For example, "250" critical gives 0.015 × 1.1 =
        // 0.0165 local scale.
        if (colorType > 3)
        {
            scaleText = 0.5f;
        }
        else
        {
            int i;
            bool isNumeric = int.TryParse(text, out i);

            if (!isNumeric)
            {
                scaleText = 0.5f;
            }
            else
            {
                if (!isCritical)
                {
                    scaleText = 0.9f;
                }
                else
                {
                    scaleText = 1.1f;
                }
            }
        }

        int number;
        // Plain integers, including a leading sign such as "-40", get RevertFont. Other text gets
        // RevertFont only when the two characters before the last one form a number, so "+25s"
        // takes "25". Everything else goes through FindFont.
        if (int.TryParse(text, out number))
        {
            TextComponent.font = CalberixBackend.Instance.RevertFont(TextComponent.font, true);
        }
        else
        {
            // The length check keeps Length - 3 at zero or above, so Substring stays in range.
            if (text.Length > 2)
            {
                string lastTwo = text.Substring(text.Length - 3, 2);
                if (int.TryParse(lastTwo, out number))
                {
                    TextComponent.font = CalberixBackend.Instance.RevertFont(TextComponent.font, true);
                }
                else
                {
                    TextComponent.font = CalberixBackend.Instance.FindFont(TextComponent.font, true);
                }
            }
            else
            {
                TextComponent.font = CalberixBackend.Instance.FindFont(TextComponent.font, true);
            }
        }

        transform.localScale = Vector3.one * 0.015f * scaleText;

        TextComponent.text = text;

        // Same remap as the Text version: types 0 to 2 come from target.DamageType, with -1 giving
        // 1, 1 giving 0 and any other value giving 2. Colors must therefore have an entry for
        // every index used.
        if (colorType < 3)
        {
            if (target.DamageType == -1)
            {
                colorType = 1;
            }
            else if (target.DamageType == 1)
            {
                colorType = 0;
            }
            else
            {
                colorType = 2;
            }
        }

        TextComponent.color = Colors[colorType];

        // The rise takes 0.7 s, inside the 1.1 s lifetime, so Complete in OnCompletePopUp usually
        // finds it already finished.
        _T.Add(transform.DOMoveY(this.transform.position.y + 1.0f, 0.7f, false));
        StartCoroutine(FollowTarget(target.transform));
    }

    private void OnCompletePopUp()
    {
        foreach (var tween in _T)
        {
            tween.Complete();
        }
        BattlePoolingSystemExtensions.DestroyBattleAPS(gameObject);
    }

    IEnumerator FollowTarget(Transform target)
    {
        while (true)
        {
            if (target != null)
                this.transform.position = new Vector3(target.position.x, this.transform.position.y, target.position.z);
            yield return null;
        }
    }
}
