/*
 * Switches a container between fitting its width to its buttons and a fixed width. It rechecks
 * every frame but acts only when the button count changes. Up to unControlledChildrenAmount
 * buttons it uses the preferred size; above that it sets sizeDelta to widthTransform wide at the
 * current height, for example with 6 buttons and a limit of 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalFlexibleChildren : MonoBehaviour {
    public int unControlledChildrenAmount;
    public float widthTransform;

    private int currAmountChildren;

	void Start () {
	
	}
	
	void Update () {
        if (this.GetComponentsInChildren<Button>().Length != this.currAmountChildren)
        {
            this.currAmountChildren = this.GetComponentsInChildren<Button>().Length;
            if (this.currAmountChildren <= this.unControlledChildrenAmount)
            {
                this.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            }
            else
            {
                this.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                var rt = this.GetComponent<RectTransform>();
                var rect = rt.rect;
                rect.width = this.widthTransform;

                this.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width, rect.height);
            }
        }
	}
}
