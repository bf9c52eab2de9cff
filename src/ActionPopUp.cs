/*
 * Shows a text label by activating its game object and setting the lowercased action name, then
 * hides it on demand or after a delay; the timed overload keeps one stored coroutine, so each
 * newer call replaces any pending hide.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ActionPopUp : MonoBehaviour
{
    public Text Name;
    public bool IsName;
    IEnumerator PopEnumerator;

    public void ShowActionBar(string nameAction)
    {
        this.gameObject.SetActive(true);
        IsName = true;

        // Swaps in the font that CalberixBackend picks for the current text before the label is
        // set.
        Name.font = CalberixBackend.Instance.FindFont(Name.font, true);
        Name.text = nameAction.ToLower();
    }

    public void ShowActionBar(string nameAction, float timeToDestroy)
    {
        ShowActionBar(nameAction);


        // Stopping the earlier coroutine keeps an older, shorter timer from hiding the bar this
        // call just showed; ShowActionBar runs first because Unity cannot start a coroutine on an
        // inactive object.
        if (PopEnumerator != null) StopCoroutine(PopEnumerator);
        PopEnumerator = WaitToDestroy(timeToDestroy);
        StartCoroutine(PopEnumerator);
    }

    private IEnumerator WaitToDestroy(float time)
    {
        yield return new WaitForSeconds(time);
        DestroyActionBar();
    }

    public void DestroyActionBar()
    {
        IsName = false;
        this.gameObject.SetActive(false);
    }
}
