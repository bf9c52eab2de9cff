/*
 * Shows or hides a CanvasGroup panel and gives UI selection to LastActive when shown. Selection is
 * cleared before hiding so no hidden element stays selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Calberix.War
{
    public class SelectionPanel : MonoBehaviour
    {
        public GameObject LastActive;

        public CanvasGroup Panel;

        void Start()
        {
            // Skips Unity's OnGUI layout pass for this component.
            this.useGUILayout = false;
        }

        public void Activate()
        {
            Panel.interactable = true;
            Panel.alpha = 1;

            EventSystem.current.SetSelectedGameObject(LastActive);
        }

        public void Diactivate()
        {
            EventSystem.current.SetSelectedGameObject(null);

            Panel.interactable = false;
            Panel.alpha = 0;
        }

        public void PlayCursorSFX()
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Cursor_Moving);
        }
    }
}
