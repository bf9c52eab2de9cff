/*
 * Returns keyboard or pad focus to a navigator button after a dropdown list closes, and flags the
 * linked DropdownOptionComponent as changed when its value differs from the one recorded on click.
 * A child named Blocker under the GameSettingHandler object is taken as the sign that the list is
 * still open.
 */
using System.Collections;
using Calberix.core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Calberix.GameSettings {
    public class DropdownComponentOnHide : MonoBehaviour,
        IUpdateSelectedHandler {
        [SerializeField] private Button buttonNavigator;
        [SerializeField] private DropdownOptionComponent dropdownOptionComponent;
        [SerializeField] private Dropdown dropdown;
        private IEnumerator SelectLastButtonEnumerator;

        /// <summary>
        /// Runs each frame while this object is selected; stopping the previous coroutine first
        /// keeps only one WaitToNavigator running.
        /// </summary>
        public void OnUpdateSelected(BaseEventData eventData) {
            Transform trans = GameSettingHandler.Instance.transform.Find("Blocker");
            if (!trans) {
                if (SelectLastButtonEnumerator != null) StopCoroutine(SelectLastButtonEnumerator);
                SelectLastButtonEnumerator = WaitToNavigator();
                StartCoroutine(SelectLastButtonEnumerator);
                
                if (dropdownOptionComponent.lastValue != dropdown.value) {
                    dropdownOptionComponent.IsMadeChange = true;
                }
            }
        }

        public void DeleteBlocker() {
            Transform trans = GameSettingHandler.Instance.transform.Find("Blocker");
            if (trans) {
                if (SelectLastButtonEnumerator != null) StopCoroutine(SelectLastButtonEnumerator);
                SelectLastButtonEnumerator = WaitToNavigator();
                StartCoroutine(SelectLastButtonEnumerator);

                if (dropdownOptionComponent.lastValue != dropdown.value) {
                    dropdownOptionComponent.IsMadeChange = true;
                }

                Destroy(trans.gameObject);
            }
        }

        /// <summary>
        /// The do-while selects at least once, then retries each frame until the EventSystem
        /// reports the navigator as selected, resetting the button colour on every pass.
        /// </summary>
        private IEnumerator WaitToNavigator() {
            do {
                buttonNavigator.Select();
                dropdownOptionComponent.ResetColor();
                yield return null;
            } while (EventSystem.current.currentSelectedGameObject != buttonNavigator.gameObject);
        }
    }
}
