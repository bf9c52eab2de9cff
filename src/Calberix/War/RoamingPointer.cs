/*
 * Reports which grid tile the roaming pointer is over. Entering a Grid collider while IsRoaming
 * stores the tile on RoamingState and shows its type name and the character panel. Leaving that
 * same tile clears the selection, the panels and the card highlights.
 */
using UnityEngine;

namespace Calberix.War
{
    public class RoamingPointer : MonoBehaviour
    {
        public RoamingState RoamingState;
        public bool IsRoaming;

        private void OnTriggerEnter(Collider other)
        {
            // Objects on the vision controller's invisible layer are ignored.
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
            Grid grid = other.GetComponent<Grid>();

            if (IsRoaming && grid != null && grid == RoamingState._currentGrid)
            {
                // Only leaving the current grid clears it, so a neighbouring tile's entry is kept.
                RoamingState._currentGrid = null;
                WarInfo.CharacterPanelController.HideEnemyPanel();
                WarInfo.CharacterPanelController.HideAllyPanel();
                WarInfo.TurnController.UnHighlightCards();
            }
        }
    }
}
