/*
 * Keeps a pooled health bar above a character. Attach links bar and character both ways and sets
 * the first alpha without a fade. Update then follows the character every frame and fades the bar
 * in or out over 0.3 seconds when its visibility changes. Once the character's GameObject is
 * inactive, Detach returns the bar to the pool.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

namespace Calberix.War
{
    public class SmallHealthBar : MonoBehaviour
    {
        public WarCharacter AttachedCharacter;
        [SerializeField] private Image Bar;
        [SerializeField] private CanvasGroup Fader;

        /// <summary>
        /// Records the state of the last fade, so a new fade starts only when visibility actually
        /// changes.
        /// </summary>
        private bool isshowing = false;

        private float ratio, screenHeight, referenceHeight;
        public void Attach(WarCharacter toAttach)
        {
            AttachedCharacter = toAttach;
            toAttach.HealthBar = this;
            toAttach.UpdateSmallBar();

            this.transform.localScale = new Vector3(0.5f, 0.8f);
            this.transform.localRotation = Quaternion.identity;

            if (!AttachedCharacter.isVisible())
            {
                Fader.alpha = 0;
                isshowing = false;
            }
            else
            {
                Fader.alpha = 1f;
                isshowing = true;
            }
        }

        //Fill bar ratio = 0 to 1
        public void SetHealth(float fillPercentage)
        {
            Bar.fillAmount = fillPercentage;
        }

        public void Detach()
        {
            AttachedCharacter.HealthBar = null;
            AttachedCharacter = null;
            BattlePoolingSystem.DestroyAPS(this.gameObject,true);
        }

        void Update()
        {
            if(AttachedCharacter != null)
            {
                if(isshowing)
                {
                    this.transform.position = AttachedCharacter.transform.position + new Vector3(0, 0.3f, -0.8f);
                    if (!AttachedCharacter.isVisible())
                    {
                        isshowing = false;
                        Fader.DOFade(0, 0.3f);
                    }
                }
                if (!isshowing)
                {
                    if (AttachedCharacter.isVisible())
                    {
                        isshowing = true;
                        Fader.DOFade(1, 0.3f);
                    }

                    // The bar keeps following while hidden, so it is already in place when it
                    // fades in.
                    this.transform.position = AttachedCharacter.transform.position + new Vector3(0, 0.3f, -0.8f);
                }

                // Detach clears both links, so Update does nothing more until the pooled bar is
                // attached again.
                if (!AttachedCharacter.gameObject.activeSelf)
                    Detach();
            }
        }
    }
}
