/*
 * Animates a Text counting up to the integer it already shows. Three seconds after being enabled
 * it parses the text, increases the displayed value every 0.1 seconds, and finally writes the
 * exact target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class NumberCounterAnimation : MonoBehaviour
{

    [SerializeField]
    int speed;
    [SerializeField]
    Text thisText;

    int value;
    int currentValue;

    private void OnEnable()
    {
        StartCoroutine(StartCounting());
    }

    IEnumerator StartCounting()
    {
            yield return new WaitForSeconds(3);

        // The text must hold a plain integer; int.Parse throws otherwise.
        value = int.Parse(thisText.text);
        // The step size replaces the Inspector value. It is a tenth of the target using integer
        // division, and 3 when that is 1 or less. For example, 250 counts in steps of 25, and 15
        // counts in steps of 3. The last step can pass the target (255 shows 275 briefly) before
        // the final line writes the exact value.
        speed = value / 10;
        if(speed <= 1)
        {
            speed = 3;
        }
        while (currentValue < value)
        {
            currentValue += speed;
            thisText.text = currentValue.ToString();
            yield return new WaitForSeconds(0.1f);
        }
        thisText.text = value.ToString();
    }
}
