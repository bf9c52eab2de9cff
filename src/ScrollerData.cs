/*
 * Links one list item to its ScrollController, which sets the index at registration; selecting the
 * item scrolls the controller there.
 */
using Calberix.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollerData : MonoBehaviour, ISelectHandler
{
	public ScrollController Controller;

	private int Index;

	public void SetIndex(int index)
	{
		this.Index = index;
	}

	public void OnSelect(BaseEventData eventData)
	{
		Controller.ScrollTo(Index);
	}
}
