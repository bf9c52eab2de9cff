/*
 * Keeps the selected item of a grid of children visible by moving a Scrollbar. Each child is
 * registered through AddObjectChild, which gives it a ScrollerData numbered from 1 in registration
 * order. When a child is selected, its ScrollerData calls ScrollTo with that number. ScrollTo
 * turns item numbers into rows using SeenCol and moves the bar toward 1 or 0 depending on whether
 * the selection went up or down from the last item. Reset clears the registrations and re-adds
 * FixScrollers, so that array and ScrollbarTarget must be assigned before Awake runs.
 */
using System.Collections.Generic;
using Calberix.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Calberix.UI
{
	public class ScrollController : MonoBehaviour, ICalberixUI
	{
		public Scrollbar.Direction ScrollDirection;
		public Scrollbar ScrollbarTarget;
		public int SeenRow = 1;
		public int SeenCol = 1;
		[HeaderAttribute("Only Fill This if you want to determine some fixed scroller object")]
		public ScrollerData[] FixScrollers;

		private List<GameObject> Childs = new List<GameObject>();

		private int _NumberOfStep;
		public int NumberOfStep
		{
			get { return _NumberOfStep; }
		}

		private int _LastIndex;
		public int LastIndex
		{
			get { return _LastIndex; }
		}

		private int _CountedChild;
		public int CountedChild
		{
			get { return _CountedChild; }
		}


		private bool _IsAlreadyInit;
		public void Awake()
		{
			if (!_IsAlreadyInit)
				Init();
		}

		public void Init()
		{
			// The flag is set before Reset because Reset calls AddObjectChild, which would
			// otherwise call Init again.
			_IsAlreadyInit = true;
			Reset();
		}

		public void AddObjectChild(GameObject obj)
		{

			if (!_IsAlreadyInit)
				Init();

			//Return if already added
			if (Childs.Exists(x => x == obj))
				return;

			_CountedChild++;
			// Step count is the number of rows minus the rows already in view; for example 10
			// children with SeenCol 3 and SeenRow 2 give ceil(10/3) = 4 rows and 4 - 1 = 3 steps.
			_NumberOfStep = Mathf.CeilToInt(_CountedChild / (float)SeenCol) - (SeenRow - 1);

			if (obj.GetComponent<ScrollerData>() == null)
				obj.AddComponent<ScrollerData>();

			ScrollerData data = obj.GetComponent<ScrollerData>();
			data.Controller = this;
			// The counter is incremented first, so item numbers start at 1.
			data.SetIndex(_CountedChild);
			Childs.Add(obj);
		}

		float _scrollValue;

		public void Reset(bool isResetScrollbarValue = true)
		{
			_NumberOfStep = 0;
			_CountedChild = 0;
			Childs.Clear();
			if (isResetScrollbarValue)
			{
				_LastIndex = 0;

				// Both the cached value and the bar start at 1, the position ScrollTo gives to row
				// 1.
				_scrollValue = 1;
				ScrollbarTarget.value = 1;
			}

			//Run if we need to manually set objects data
			if (FixScrollers.Length > 0)
			{
				for (int i = 0; i < FixScrollers.Length; i++)
				{
					AddObjectChild(FixScrollers[i].gameObject);
				}
			}
		}

		public void ScrollTo(int index)
		{
			float result;
			int index1 = index;
			// Converts the item number to a 1-based row, for example item 5 with SeenCol 3 becomes
			// row 2.
			index = Mathf.CeilToInt(index / (float)SeenCol);

			int lastIndex = Mathf.CeilToInt(_LastIndex / (float)SeenCol);

			int r = index - lastIndex;

			if (_NumberOfStep > 1)
			{
				if (r < 0)//going up
				{
					// Places the row at the top of the view; with 3 steps, row 1 gives 1 and row 2
					// gives 0.5.
					result = (_NumberOfStep - index) * (1 / (_NumberOfStep - 1f));

					// Keeps the current value when it is already higher, so the bar does not move
					// while the row is still in view; row 1 always snaps to the top.
					if (_scrollValue > result && index != 1)
					{
						result = _scrollValue;
					}
				}
				else if (r > 0)//going down
				{
					// Places the row at the bottom of the view; with 3 steps and SeenRow 2, row 4
					// gives 1 - 2 * 0.5 = 0.
					result = 1 - ((index - SeenRow) * (1 / (NumberOfStep - 1f)));
					if (_scrollValue < result && index != CountedChild)
					{
						result = _scrollValue;
					}
				}
				else
				{
					result = _scrollValue;
				}
			}
			else
				result = 1;

			_scrollValue = result;
			ScrollbarTarget.value = result;

			// Stores the raw item number rather than the row, because the next call divides it by
			// SeenCol again.
			_LastIndex = index1;
		}

		public void CustomParameter(int child, int nos)
		{
			// Overrides the counters without touching the registered children list.
			this._CountedChild = child;
			this._NumberOfStep = nos;
		}

		public GameObject GetChild(int index)
		{
			// The index is zero-based in registration order and is offset by one from the numbers
			// given to ScrollerData.
			if (index >= Childs.Count)
				return null;
			return Childs[index];
		}

	}
}
