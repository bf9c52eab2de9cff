/*
 * Relays an animation event from the camera's Animator to a one-shot handler that snaps the
 * Animator to IdleCamera, disables it and hands control back to the battle camera controller.
 */
using UnityEngine;

namespace Calberix.battle
{
    public class CameraEventListener : MonoBehaviour {

        private Animator _Anim;
        public BattleCameraController batCam;

        public event CameraEvent OnDoneCamera;

        void Start()
        {
            _Anim = this.GetComponent<Animator>();
            OnDoneCamera += HandleOnDoneCamera;
        }
		
		public void HandleOnDoneCamera(){
			// Unsubscribes itself first, so a second event finds no handler and does nothing.
			OnDoneCamera -= HandleOnDoneCamera;
            _Anim.CrossFade("IdleCamera", 0.00f);
            this._Anim.enabled = false;
            batCam.positioningCamera();
        }

        void OnDoneCameraEvent()
        {
            if (OnDoneCamera != null)
                OnDoneCamera();
        }

        public delegate void CameraEvent();
    }
}
