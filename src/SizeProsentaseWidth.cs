/*
 * Keeps this rect's width a fixed fraction of its parent's width. The fraction is this width
 * divided by a layout element's preferred width, or by the parent's width if there is no layout
 * element. It is computed in Awake, or later if still unset, and Update resizes the rect whenever
 * the parent width changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class SizeProsentaseWidth : MonoBehaviour
{

    public LayoutElement PreferredLayout = null;

    private float _ParentWidth = 0;
    private float _ProsRight = 0;
    private float _ProsLeft = 0;
    private float _ProsentaseWidth = 0;

    private float oriParWidth;

    void Awake()
    {

        _ParentWidth = transform.parent.GetComponent<RectTransform>().rect.width;

        // Infinity marks a fraction that could not be computed; both zero and infinity trigger a
        // retry.
        if (Mathf.Abs(_ProsentaseWidth) == Mathf.Infinity || _ProsentaseWidth == 0)
        {
            CalculateProsentase();
        }

    }

    void OnEnable()
    {
        if (Mathf.Abs(_ProsentaseWidth) != Mathf.Infinity)
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(_ProsentaseWidth * _ParentWidth, GetComponent<RectTransform>().rect.height);
        }
    }

    void Update()
    {
        if (_ParentWidth != transform.parent.GetComponent<RectTransform>().rect.width)
        {
            if (Mathf.Abs(_ProsentaseWidth) == Mathf.Infinity || _ProsentaseWidth == 0)
            {
                _ParentWidth = transform.parent.GetComponent<RectTransform>().rect.width;
                CalculateProsentase();
            }

            _ParentWidth = transform.parent.GetComponent<RectTransform>().rect.width;
            RectTransform rect = GetComponent<RectTransform>();

            if (Mathf.Abs(_ProsentaseWidth) != Mathf.Infinity)
            {
                // Example: a fraction of 0.25 with an 800-wide parent gives a width of 200, and
                // the height is kept.
                rect.sizeDelta = new Vector2(_ProsentaseWidth * _ParentWidth, rect.rect.height);
            }
        }
    }

    private void CalculateProsentase()
    {
        float thisWidth = GetComponent<RectTransform>().rect.width;
     
        if(PreferredLayout != null)
        {
            oriParWidth = PreferredLayout.preferredWidth;
        }
        else
        {
            _ParentWidth = transform.parent.GetComponent<RectTransform>().rect.width;
            oriParWidth = _ParentWidth;
        }
        
        // A zero width over a zero base gives NaN, which is turned into infinity; a nonzero width
        // over zero already gives infinity.
        _ProsentaseWidth = thisWidth / oriParWidth;
        if (float.IsNaN(_ProsentaseWidth)) _ProsentaseWidth = Mathf.Infinity;
    }

    public IEnumerator NextFrameCalculate()
    {
        // Waits one frame, then recalculates only if the fraction is still unset.
        yield return StartCoroutine(WaitFor.Frames(1));

        if (Mathf.Abs(_ProsentaseWidth) == Mathf.Infinity || _ProsentaseWidth == 0)
        {
            CalculateProsentase();
        }

        Debug.Log("NEXT FRAME prosentase = " + _ProsentaseWidth);
    }
}
