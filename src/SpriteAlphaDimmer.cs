using UnityEngine;

/// <summary>
/// While enabled, pulses its sprite's alpha between minAlpha and maxAlpha and back, each way taking duration
/// seconds. DisableDimmer puts the sprite back to minAlpha and restarts the pulse.
/// </summary>
public class SpriteAlphaDimmer : MonoBehaviour
{
    public float minAlpha;
    public float maxAlpha = 1f;
    public float duration = 1f;

    private SpriteRenderer _Sprite;
    private float _Time;

    void Awake()
    {
        _Sprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        _Time += Time.deltaTime;
        SetAlpha(Mathf.Lerp(minAlpha, maxAlpha, duration > 0f ? Mathf.PingPong(_Time / duration, 1f) : 1f));
    }

    public void DisableDimmer()
    {
        _Time = 0f;
        SetAlpha(minAlpha);
    }

    private void SetAlpha(float alpha)
    {
        if (_Sprite == null)
        {
            return;
        }
        Color color = _Sprite.color;
        color.a = alpha;
        _Sprite.color = color;
    }
}
