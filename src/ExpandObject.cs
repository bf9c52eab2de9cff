/*
 * Enlarges a UI element while it is selected and restores it on deselect, using the scale captured
 * in Awake as the base.
 */
using UnityEngine;

using UnityEngine.Events;

using UnityEngine.EventSystems;



public class ExpandObject : MonoBehaviour, IEventSystemHandler,ISelectHandler,IDeselectHandler

{

    private Rect _CurrRect;

    private Vector3 _DefaultScale;



    public bool isSelectTrigger;

    public float Multiplier = 1.5f;



    void Awake()

    {

        _DefaultScale = GetComponent<RectTransform>().transform.localScale;

        _CurrRect = GetComponent<RectTransform>().rect;

    }



    public void Expand()

    {

        // Scales x and y but keeps z: a default of (1,1,1) with Multiplier 1.5 gives (1.5,1.5,1).
        GetComponent<RectTransform>().transform.localScale = new Vector3(_DefaultScale.x * Multiplier, _DefaultScale.y * Multiplier, _DefaultScale.z);

    }



    public void Normal()

    {

        GetComponent<RectTransform>().transform.localScale = new Vector3(_DefaultScale.x, _DefaultScale.y, _DefaultScale.z);

    }

    public void OnSelect(BaseEventData eventData)
    {
        // Selection events resize the element only when isSelectTrigger is set; Expand and Normal
        // can still be called directly.
        if(isSelectTrigger)
        {
            Expand();
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (isSelectTrigger)
        {
            Normal();

        }
    }
}
