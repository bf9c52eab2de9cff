// Stand-in for the Xft weapon trail effect (XftWeapon namespace). It is not that library and draws
// nothing: it keeps whether its trail is shown, and a smooth stop hides it after the fade time.
using UnityEngine;

namespace XftWeapon
{
    public class XWeaponTrail : MonoBehaviour
    {
        private bool _isActive;
        private float _fadeLeft;
        private bool _isFading;

        /// <summary>Builds the trail's mesh in the real effect; there is nothing to build here.</summary>
        public void Init()
        {
        }

        public void Activate()
        {
            _isActive = true;
            _isFading = false;
        }

        public void Deactivate()
        {
            _isActive = false;
            _isFading = false;
        }

        /// <summary>Fades the trail out over fadeTime seconds, then hides it.</summary>
        public void StopSmoothly(float fadeTime)
        {
            if (!_isActive)
            {
                return;
            }
            _isFading = true;
            _fadeLeft = fadeTime;
        }

        void Update()
        {
            if (!_isFading)
            {
                return;
            }
            _fadeLeft -= Time.deltaTime;
            if (_fadeLeft <= 0f)
            {
                Deactivate();
            }
        }
    }
}
