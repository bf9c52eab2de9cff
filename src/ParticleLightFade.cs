/*
 * Gets the Light in Awake and, on Start, tweens its intensity to zero over FadeSpeed seconds with
 * DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class ParticleLightFade : MonoBehaviour
{
    private Light _Light;
    public float DelayFade;
    public float FadeSpeed = 0.5f;
    public float DefaultIntensity = 2f;
    void Awake()
    {
        _Light = GetComponent<Light>();
    }
    void Start()
    {
        EndFade();
    }

    void EndFade()
    {
        _Light.DOIntensity(0, FadeSpeed);
    }
}
