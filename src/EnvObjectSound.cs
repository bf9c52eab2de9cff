/*
 * Plays the assigned environment sound on this object while it is enabled and stops it on disable;
 * both steps are skipped when there is no WwiseManager instance.
 */
using UnityEngine;

public class EnvObjectSound : MonoBehaviour
{
    public WwiseManager.EnvObjectSound Sound;

    private void OnEnable()
    {
        if (WwiseManager.Instance)
        {
            WwiseManager.Instance.PlaySFX(Sound, gameObject);
        }
    }

    private void OnDisable()
    {
        if (WwiseManager.Instance)
        {
            WwiseManager.Instance.StopSFX(Sound, gameObject);
        }
    }
}
