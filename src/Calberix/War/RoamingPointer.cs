using UnityEngine;

namespace Calberix.War
{
    public class RoamingPointer : MonoBehaviour
    {
        public RoamingState RoamingState;
        public bool IsRoaming;

        private void OnTriggerEnter(Collider other)
        {
            // Ignores colliders on the vision controller's invisible layer so fogged tiles do not
            // report their name.
            if (IsRoaming && other.gameObject.layer != WarInfo.WarVisionController.invisibleLayer)
            {
                Grid grid = other.GetComponent<Grid>();

                if (grid != null)
                {
                    RoamingState._currentGrid = grid;
                    RoamingState.fieldInfo.SetFieldName(grid.GetGridTypeName());
                    RoamingState.ShowCharacterPanel();
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (IsRoaming)
            {
                // Any exit clears the current grid, even if the pointer has already entered a
                // neighbouring tile, which can undo that tile's entry.
                RoamingState._currentGrid = null;
                WarInfo.CharacterPanelController.HideEnemyPanel();
                WarInfo.CharacterPanelController.HideAllyPanel();
                WarInfo.TurnController.UnHighlightCards();
            }
        }
    }
}
