/*
 * Switches between the primary and secondary battle cameras, either instantly or through a DOTween
 * fade of a RawImage overlay. Every public method kills the previous tween first, so only one fade
 * runs at a time. A timed switch loads the incoming camera's render texture, shows it on that
 * camera's ImageTargetTexture and keeps both cameras active. It then fades the overlay to opaque
 * white. On completion it disables the outgoing camera, unloads the texture and resets the overlay
 * to transparent black. A time of zero or less jumps straight to that end state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Calberix.battle
{
    public class CameraSecondFader : MonoBehaviour
    {

        public BattleCameraController PrimaryCamera;
        public BattleSecondCameraController SecondaryCamera;
        public RawImage imageTexture;
        private Tween FadeTween;
        private Coroutine _StartCoroutine;

        /// <summary>
        /// Tweens only the overlay colour to transparent white after delay seconds; speed is used
        /// as the tween duration.
        /// </summary>
        public void TransToClear(float delay, float speed)
        {
            KillTween();
            FadeTween = imageTexture.DOColor(new Color(1, 1, 1, 0), speed).SetDelay(delay);
        }
        public void TransToTexture(float delay, float speed)
        {
            KillTween();
            FadeTween = imageTexture.DOColor(new Color(1, 1, 1, 1), speed).SetDelay(delay);
        }

        public void TransToPrimaryCamera(float time)
        {
            KillTween();
            if (time > 0)
            {
                // Despite the name, this is the primary camera's component, the camera being
                // switched to.
                ImageTargetTexture secondaryTexture = this.PrimaryCamera.GetComponent<ImageTargetTexture>();

                // Loaded before Camera.targetTexture is read two steps below.
                PrimaryCamera.LoadTargetTexture();

                // Both cameras render during the fade; the outgoing one is switched off only on
                // completion.
                SecondaryCamera.Activate(true);
                PrimaryCamera.Activate(true);

                secondaryTexture.Target.texture = secondaryTexture.Camera.targetTexture;
                secondaryTexture.SetActive(true);

                // Kill(false) does not run OnComplete, so if a later call interrupts this fade,
                // this cleanup is skipped and the later call sets camera state.
                FadeTween = imageTexture.DOColor(new Color(1, 1, 1, 1), time).OnComplete(() => {
                    SecondaryCamera.Activate(false);
                    PrimaryCamera.UnloadTargetTexture();

                    imageTexture.color = new Color(0, 0, 0, 0);
                });
            }
            else
            {
                imageTexture.color = new Color(0, 0, 0, 0);

                SecondaryCamera.Activate(false);
                PrimaryCamera.Activate(true);

                PrimaryCamera.UnloadTargetTexture();
            }
        }

        /// <summary>
        /// Mirrors TransToPrimaryCamera with the two cameras swapped.
        /// </summary>
        public void TransToSecondCamera(float time)
        {
            KillTween();
            if (time > 0)
            {
                ImageTargetTexture secondaryTexture = this.SecondaryCamera.GetComponent<ImageTargetTexture>();

                SecondaryCamera.LoadTargetTexture();

                PrimaryCamera.Activate(true);
                SecondaryCamera.Activate(true);

                secondaryTexture.Target.texture = secondaryTexture.Camera.targetTexture;
                secondaryTexture.SetActive(true);

                FadeTween = imageTexture.DOColor(new Color(1, 1, 1, 1), time).OnComplete(() => {
                    PrimaryCamera.Activate(false);
                    SecondaryCamera.UnloadTargetTexture();

                    imageTexture.color = new Color(0, 0, 0, 0);
                });
            }
            else
            {
                imageTexture.color = new Color(0, 0, 0, 0);

                PrimaryCamera.Activate(false);
                SecondaryCamera.Activate(true);

                SecondaryCamera.UnloadTargetTexture();
            }
        }

        private void KillTween()
        {
            if (FadeTween != null)
            {
                // Stops the tween where it is, without jumping to its end value or running
                // OnComplete.
                FadeTween.Kill(false);
                FadeTween = null;
            }
        }
    }
}
