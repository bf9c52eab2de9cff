/*
 * Reacts to FrostBiteEvent. Damage events hurt each party member by a percentage of max health and
 * flash DamageSprite. Other events either slow the player's run speed to walk speed while fading
 * in two overlay images, or set ForceWalk. FrostBiteResetEvent stops the tweens and fades all
 * three images out over one second.
 */
using System.Collections.Generic;
using DG.Tweening;
using Calberix.core;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class FrostBiteEffect : MonoBehaviour
{
    /// <summary>
    /// Alpha on the 0-255 byte scale of Color32; it is cast to byte when used.
    /// </summary>
    [SerializeField] private float MaxAlpha = 255;
    [SerializeField] private float DamageSpriteDuration;

    [SerializeField] private Image FirstSprite;
    [SerializeField] private Image SecondSprite;
    [SerializeField] private float SecondSpriteMaxA;

    [SerializeField] private Image DamageSprite;

    private PlayerController controller;

    private Tweener tweener;

    // Use this for initialization
    void Start()
    {
        controller = AreaController.Instance.CurrPlayer.GetComponent<PlayerController>();
        EventManager.Instance.AddListener<FrostBiteEvent>(FrostBiteAction);
        EventManager.Instance.AddListener<FrostBiteResetEvent>(ResetFrame);
    }

    void OnDestroy()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<FrostBiteEvent>(FrostBiteAction);
            EventManager.Instance.RemoveListener<FrostBiteResetEvent>(ResetFrame);
        }
    }

    private void ResetFrame(FrostBiteResetEvent e)
    {
        FirstSprite.DOKill();
        SecondSprite.DOKill();
        DamageSprite.DOKill();

        // Each fade-out target takes FirstSprite's RGB with alpha 0.
        Color32 color = FirstSprite.color;
        color.a = 0;
        FirstSprite.DOColor(color, 1f);
        if (tweener != null)
        {
            tweener.Kill();
        }

        color = FirstSprite.color;
        color.a = 0;
        SecondSprite.DOColor(color, 1f);
        if (tweener != null)
        {
            tweener.Kill();
        }

        color = FirstSprite.color;
        color.a = 0;
        DamageSprite.DOColor(color, 1f);
        if (tweener != null)
        {
            tweener.Kill();
        }
    }

    private void FrostBiteAction(FrostBiteEvent e)
    {
        WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.Poisoned);
        if (e.IsDamage)
        {
            List<MainCharacter> members = PartyManager.Instance.CharacterParty;
            for (int i = 0; i < members.Count; i++)
            {
                float maxHp = members[i].GetHealth().MaxValue;
                // DamageValue is a percentage of max health; for example, max 200 and 10 gives 20
                // damage.
                float damageValue = maxHp * (e.Effect.DamageValue / 100);
                members[i].GetHealth().Decrease(damageValue);
                // Health is floored at 1, so this damage never drops a member to zero.
                if (members[i].GetHealth().Value <= 1)
                {
                    members[i].GetHealth().ChangeCurrentValue(1);
                }
            }
            Color32 color = FirstSprite.color;
            color.a = (byte)MaxAlpha;
            // Fades in over half of DamageSpriteDuration, then out over the other half.
            DamageSprite.DOColor(color, DamageSpriteDuration / 2).OnComplete(() =>
            {
                Color32 c = DamageSprite.color;
                c.a = 0;
                DamageSprite.DOColor(c, DamageSpriteDuration / 2);
            });

        }
        else if (!e.Effect.ForceWalk)
        {
            // Kept in tweener so ResetFrame can stop the run-speed change.
            tweener = DOTween.To(x => controller.runSpeed = x, controller.runSpeed, controller.walkSpeed, e.Effect.Time);

            Color32 color = FirstSprite.color;
            color.a = (byte)MaxAlpha;
            FirstSprite.DOColor(color, e.Effect.FirstSpriteTime).OnComplete(() =>
             {
                 Color32 c = FirstSprite.color;
                 c.a = (byte)SecondSpriteMaxA;
                 // The second image gets the rest of Effect.Time, so both overlays finish together
                 // with the speed tween; for example, Time 5 and FirstSpriteTime 2 give 3 seconds.
                 SecondSprite.DOColor(c, e.Effect.Time - e.Effect.FirstSpriteTime);
             });
        }
        else if (e.Effect.ForceWalk)
        {
            controller.ForceWalk = true;
        }


    }
}
