using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the "Fading" trigger on the scrollbar animator each time this object is selected.
/// </summary>
public class FadingScrollbar : MonoBehaviour, ISelectHandler
{
    public Animator ScrollbarAnimator;

    // Use this for initialization
    void Start () {
		
	}

    public void OnSelect(BaseEventData eventData)
    {
        if (ScrollbarAnimator)
        {
            // The animator must have a trigger parameter named "Fading".
            ScrollbarAnimator.SetTrigger("Fading");
        }
    }

    private void OnEnable()
    {
    }

    // Update is called once per frame
    void Update () {
		
	}
}
