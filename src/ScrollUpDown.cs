/*
 * Scrolls a list when one of its buttons is selected. On selection the button finds its own
 * 1-based position among the Buttons under its parent and the list's step count. It then moves
 * scrollBar up or down by comparing that position with the Index of the previously selected
 * ScrollUpDown, read through SelectedGameObjectModule. Setting numberOfStep or Index from code
 * stops that value from being recomputed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollUpDown : MonoBehaviour, ISelectHandler
{
	[SerializeField] private int _numberOfStep;
	private bool isNosAssigned = false;

	public int numberOfStep
	{
		get
		{
			return _numberOfStep;
		}

		set
		{
			_numberOfStep = value;
			// Marks the value as set from code, so WaitToCalculateScroll no longer counts buttons
			// for it.
			isNosAssigned = true;
		}
	}

	[SerializeField] private int _Index;
	private bool isIndexAssigned = false;
	private bool isIndexPublic = false;
	private int parentLength = 0;

	public int Index
	{
		get
		{
			return _Index;
		}

		set
		{
			_Index = value;
			isIndexAssigned = true;
			isIndexPublic = true;
		}
	}

	private int _MaxIndex;

	public Scrollbar scrollBar;

	private int lastIndex;
	public int seenRow = 3;

	// Use this for initialization
	void Start()
	{
	}

	/// <param name="input">- scroll up, + scroll down</param>
	public void ScrollHere(int input)
	{
		float result;

		if (_numberOfStep > 1)
		{
			if (input < 0)//going up
			{
				// With 3 steps, _Index 2 gives (3 - 2) * 0.5 = 0.5.
				result = (_numberOfStep - _Index) * (1 / (_numberOfStep - 1f));

				if (scrollBar.value > result && _Index != 1)
				{
					result = scrollBar.value;
				}
			}
			else if (input > 0)//going down
			{

				// With 3 steps and seenRow 3, _Index 5 gives 1 - 2 * 0.5 = 0.
				result = 1 - ((_Index - seenRow) * (1 / (_numberOfStep - 1f)));
				if (scrollBar.value < result && _Index != parentLength)
				{
					result = scrollBar.value;
				}
			}
			else
			{
				result = scrollBar.value;
			}
		}
		else
			result = 1;

		scrollBar.value = result;
	}

	public void OnSelect(BaseEventData eventData)
	{
		WaitToCalculateScroll();
	}

	private void WaitToCalculateScroll()
	{
		if (!isNosAssigned)
		{
			// For example, 5 buttons with seenRow 3 give 5 - 2 = 3 steps.
			_numberOfStep = transform.parent.gameObject.GetComponentsInChildren<Button>().Length - (seenRow - 1);
		}
		if (!isIndexAssigned)
		{
			Button[] parents = transform.parent.gameObject.GetComponentsInChildren<Button>();
			// The scan is redone only when the button count changes; parentLength starts at 0, so
			// the first selection always scans.
			if (parentLength != parents.Length)
			{
				_Index = 0;
				for (int i = 0; i < parents.Length; i++)
				{
					if (parents[i].gameObject.Equals(this.gameObject))
					{
						_Index = i + 1;
					}
					// Stops at the first match; _Index stays 0 if this object is not found.
					if (_Index != 0) break;
				}
				parentLength = parents.Length;
			}
		}

		if (GetLastIndex() != -1)
		{
			// Only the sign of the difference is used, to choose the direction.
			ScrollHere(_Index - lastIndex);
		}
	}

	private int GetLastIndex()
	{
		if (SelectedGameObjectModule.current != null && EventSystem.current != null)
		{
			// If the module has not yet caught up with this frame's selection, its current object
			// is still the previous one; otherwise the previous one is LastSelectedGameObject.
			if (SelectedGameObjectModule.current.currentSelectedGameObject != EventSystem.current.currentSelectedGameObject)
			{
				if (SelectedGameObjectModule.current.currentSelectedGameObject != null &&
				  SelectedGameObjectModule.current.currentSelectedGameObject.GetComponent<ScrollUpDown>() != null)
				{
					// Also stores the value in lastIndex, which is used by WaitToCalculateScroll.
					return lastIndex = SelectedGameObjectModule.current.currentSelectedGameObject.GetComponent<ScrollUpDown>().Index;
				}
			}
			else
			{
				if (
				  SelectedGameObjectModule.current.LastSelectedGameObject != null &&
				  SelectedGameObjectModule.current.LastSelectedGameObject.GetComponent<ScrollUpDown>() != null)
				{
					return lastIndex = SelectedGameObjectModule.current.LastSelectedGameObject.GetComponent<ScrollUpDown>().Index;
				}
			}
		}
		// -1 means the previous selection was not a ScrollUpDown, so no scroll happens.
		return -1;
	}
}
