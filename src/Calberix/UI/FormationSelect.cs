using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Calberix.UI
{
	/// <summary>
	/// One slot button of the battle formation panel; positionBattle is its column (x) and row (y),
	/// row -1 being the reserve row. Clicking a filled slot picks its member up; clicking another
	/// slot then puts the member there (into an empty grid slot, or swapping with the member there),
	/// and clicking the same slot again puts it back. Cancel puts a picked member back, or else
	/// leaves the panel.
	/// </summary>
	public class FormationSelect : MonoBehaviour, ISelectHandler, ICancelHandler
	{
		public Vector2 positionBattle;
		/// <summary>
		/// The last slot of the grid.
		/// </summary>
		public Vector2 MaxPositionBattle;
		public HoverImage Pointer;

		void Start()
		{
			GetComponent<Button>().onClick.AddListener(OnClickHandler);
		}

		public void OnSelect(BaseEventData eventData)
		{
			if (Pointer)
			{
				Pointer.UpdatePosition(GetComponent<RectTransform>());
			}
		}

		void OnClickHandler()
		{
			PanelFormationController panel = PanelFormationController.Instance;
			int row = (int)positionBattle.y;
			int col = (int)positionBattle.x;

			// A member chosen elsewhere waits to be placed on the grid.
			if (panel.IsAssignCharToFormation && !string.IsNullOrEmpty(panel.AssigningCharId))
			{
				if (row > -1)
				{
					panel.AddCharToFormation(panel.AssigningCharId, row, col);
				}
				panel.ResetDataParameter();
				return;
			}

			if (string.IsNullOrEmpty(panel.TempRemovedCharId))
			{
				if (!string.IsNullOrEmpty(panel.GetCharInFormation(row, col)))
				{
					panel.RemoveCharFromFormation(row, col, false);
				}
				return;
			}

			int rowFrom = (int)panel.TempPositionRemovedChar.y;
			int colFrom = (int)panel.TempPositionRemovedChar.x;
			if (rowFrom == row && colFrom == col)
			{
				panel.CancelAssignChar();
				return;
			}

			// Into an empty grid slot the member moves (leaving its slot or the reserve); onto a
			// filled slot or a reserve slot the two members trade places.
			if (row > -1 && string.IsNullOrEmpty(panel.GetCharInFormation(row, col)))
			{
				panel.AddCharToFormation(panel.TempRemovedCharId, row, col);
			}
			else
			{
				panel.SwapCharInFormation(rowFrom, colFrom, row, col);
			}
			panel.ResetDataParameter();
		}

		public void OnCancel(BaseEventData eventData)
		{
			PanelFormationController panel = PanelFormationController.Instance;
			if (!string.IsNullOrEmpty(panel.TempRemovedCharId))
			{
				panel.CancelAssignChar();
			}
			else
			{
				panel.GoToMain();
			}
		}
	}
}
