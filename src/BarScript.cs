/*
 * Shows currValue as a fraction of maxValue on this object's Image fill; setCurrValue fetches the
 * Image itself if Awake has not cached it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarScript : MonoBehaviour
{
    public float maxValue;
    public float currValue;

    private Image bar;

    void Awake()
    {
        bar = transform.GetComponent<Image>();
    }

    public void setCurrValue(float value)
    {
        currValue = value;
        if(bar == null)
        {
            bar = transform.GetComponent<Image>();
        }
        bar.fillAmount = currValue / maxValue;
    }

}
