/*
 * Plays a preview animation on its own Animator and reports its end through DonePreview, passing
 * itself so listeners can tell which battler's preview finished.
 */
using UnityEngine;

namespace Calberix.battle
{
    public class CameraPreviewListener : MonoBehaviour
    {
        public event PreviewEvent DonePreview;

        public Battler battler;
        private Animator _Anim;

        void Start()
        {
            // Overwrites any assigned value with the Battler found on this object or its parents.
            this.battler = base.GetComponentInParent<Battler>();
            _Anim = this.GetComponent<Animator>();
        }

        public void StartPreview()
        {
            if (_Anim != null)
            {
                _Anim.Play("START");
            }
        }

        void DonePreviewEvent()
        {
            if (DonePreview != null)
                DonePreview(this);
        }

        void ShakeCamera()
        {
            CameraShaker.Instance.ShakeOnce(13, 9f, 0.8f, 1f);
        }

        /// <summary>
        /// Drops every subscriber at once, unlike -= which removes one.
        /// </summary>
        public void ClearPreviewEvent(){
            DonePreview = null;
        }

        public delegate void PreviewEvent(CameraPreviewListener c);
    }
}
