/*
 * Shows one floating battle number or word above a battler, coloured by hit type and by which side
 * the battler is on. It is reused from a pool. OnEnable starts a fresh tween list and a 1.1 second
 * timer. SetPopUp must then be called to fill the text, pick colours and start the fade, shrink
 * and rise tweens. It also starts a coroutine that keeps the pop-up over its target. When the
 * timer ends, OnCompletePopUp jumps every tween to its end state and gives the object back through
 * BattlePoolingSystemExtensions.DestroyBattleAPS.
 */
using DG.Tweening;
using Calberix.battle;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BattleTextPopUp : MonoBehaviour
{
	/// <summary>
	/// The underlying int of each entry is used as an index into PopColor1, PopColor2 and
	/// OutlineColor, so the order of the entries must match the order of the colour lists.
	/// </summary>
	public enum BattleTextType
	{
		Weak,
		Resist,
		Normal,
		Heal,
		Buff,
		Debuff,
		Interrupt,
		// Other names the battle code uses: a miss or resist shows as an interruption, restored
		// health as a heal, plain damage as normal.
		Miss = Interrupt,
		Rest = Heal,
		Damage = Normal
	}

	[SerializeField]
	private Text TextComponent;
	[SerializeField]
	private UIGradient TextGradient;
	[SerializeField]
	private Outline TextOutline;
	[SerializeField]
	private List<Color> PopColor1;
	[SerializeField]
	private List<Color> PopColor2;
	[SerializeField]
	private List<Color> OutlineColor;
	private int TypeDamage;

    /// <summary>
    /// Holds every tween started by SetPopUp so OnCompletePopUp can finish them together.
    /// </summary>
    private List<Tween> _T;
	

	private void OnEnable ()
	{
        // A new list on each enable means a reused pop-up never completes tweens left over from
        // its previous use.
        _T = new List<Tween>();
        // The timer starts at enable, not at SetPopUp, so SetPopUp must be called soon after
        // enabling or the pop-up is returned before its tweens finish.
        StartCoroutine(DisableObject());
    }

	private IEnumerator DisableObject ()
	{
        yield return new WaitForSeconds(1.1f);
        OnCompletePopUp();
	}

	public void SetPopUp (string text, int types, bool isCritical, Battler target)
	{
        int colorType = types;
        if(!isCritical)
            TextComponent.transform.parent.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        else
            TextComponent.transform.parent.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        TextComponent.text = text;

		// Types 0 to 2 ignore the requested value and take their colour from the target's
		// DamageType: -1 gives 1 (Resist), 1 gives 0 (Weak), anything else gives 2 (Normal). Heal
		// and higher keep their own index.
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

        // For players PopColor1 is the top of the gradient and PopColor2 the bottom; enemies get
        // the pair flipped. Any other battler type uses PopColor1 for both stops and for the
        // outline.
        if (target.BattlerType == BattlerType.Player)
        {
            TextGradient.bottomColor = PopColor2[colorType];
            TextGradient.topColor = PopColor1[colorType];
            TextOutline.effectColor = OutlineColor[colorType];
        }
        else if (target.BattlerType == BattlerType.Enemy)
        {
            TextGradient.topColor = PopColor2[colorType];
            TextGradient.bottomColor = PopColor1[colorType];
            TextOutline.effectColor = OutlineColor[colorType];

            Calberix.core.Encounter anEnemy = target.Character as Calberix.core.Encounter;
        }
        else
        {
            TextGradient.topColor = PopColor1[colorType];
            TextGradient.bottomColor = PopColor1[colorType];
            TextOutline.effectColor = PopColor1[colorType];
        }


        transform.localScale = Vector3.one * 0.01f;

		// The alpha goes from 1 to 0 over 0.5 s after a 0.5 s delay. Each update copies it to the
		// gradient as a byte, so 0.5 becomes 128, and to the outline as a float.
		float alpha = 1f;
        _T.Add(DOTween.To(() => alpha, delegate (float x)
        {
            alpha = x;
        }, 0f, 0.5f).SetDelay(0.5f).OnUpdate(delegate {
            var a = (byte)Mathf.RoundToInt(255f * alpha);
            TextGradient.topColor.a = a;
            TextGradient.bottomColor.a = a;
            TextOutline.effectColor = new Color(TextOutline.effectColor.r, TextOutline.effectColor.g, TextOutline.effectColor.b, alpha);
        }));
        // The shrink runs 2 s, longer than the 1.1 s lifetime, so OnCompletePopUp's Complete call
        // snaps it to zero scale before the object goes back to the pool.
        _T.Add(TextComponent.rectTransform.DOScale(0f, 2f).SetDelay(0.5f));
        _T.Add(transform.DOMoveY(this.transform.position.y + 1.0f, 1.0f,false));
        // The tween owns y and the coroutine overwrites only x and z, so the text rises while
        // staying over a moving target.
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
        // Loops with no exit of its own; it runs until the component's coroutines stop, for
        // example when the object is disabled. A destroyed target just freezes the x and z
        // position.
        while (true)
        {
            if (target != null)
                this.transform.position = new Vector3 (target.position.x, this.transform.position.y,target.position.z);
            yield return null;
        }
    }
}
