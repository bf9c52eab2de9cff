/*
 * Hides each end arrow of a scrollbar when the scroll position reaches that end. Nothing here
 * calls UpdateArrow, so it has to be invoked whenever the value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinMaxArrowScrollbar : MonoBehaviour
{
	public Scrollbar TargetScrollbar;

	public Image MinArrow;
	public Image MaxArrow;

	// Use this for initialization
	void Start () {
		if (!TargetScrollbar) {
			TargetScrollbar = GetComponent<Scrollbar> ();
		}
	}

	public void UpdateArrow () {
		if(MinArrow)
		{
			// The 0.001 margin treats a value such as 0.0004 as the minimum end.
			if (TargetScrollbar.value <= 0.001f)
			{
				MinArrow.gameObject.SetActive (false);
			}
			else {
				MinArrow.gameObject.SetActive (true);
			}
		}

		if(MaxArrow)
		{
			if (TargetScrollbar.value >= 0.999f)
			{
				MaxArrow.gameObject.SetActive (false);
			}
			else {
				MaxArrow.gameObject.SetActive (true);
			}
		}
	}
}
