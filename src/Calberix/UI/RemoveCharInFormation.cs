/*
 * Lets a formation grid button clear its own slot: on Start it takes its row and column from
 * FormationSelect, and while it is selected, pressing "Delete" permanently removes that slot's
 * character, clears the pending move and drops the button's sprite.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Calberix;
using Calberix.GameSettings;
using Selectable = UnityEngine.UI.Selectable;
using Image = UnityEngine.UI.Image;

namespace Calberix.UI
{
	public class RemoveCharInFormation : MonoBehaviour, IUpdateSelectedHandler
{
        int _Row;
        int _Col;

        void Start()
        {
            // The clamps start at 0, so this component only ever addresses grid rows, never the
            // reserve row -1.
            _Row = (int)Mathf.Clamp(GetComponent<FormationSelect>().positionBattle.y, 0, GetComponent<FormationSelect>().MaxPositionBattle.y);
            _Col = (int)Mathf.Clamp(GetComponent<FormationSelect>().positionBattle.x, 0, GetComponent<FormationSelect>().MaxPositionBattle.x);
        }

        public void OnUpdateSelected(BaseEventData eventData)
        {
            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Delete"))
            {
                PanelFormationController.Instance.RemoveCharFromFormation(_Row, _Col, true);
                PanelFormationController.Instance.ResetDataParameter();
                GetComponent<Image>().sprite = null;
            }
        }



	}
}
