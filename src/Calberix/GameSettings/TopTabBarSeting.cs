/*
 * Switches between the settings tabs and manages focus and navigation on them. Update reads
 * tab-change input, and before a tab is left SetSelectable records the focused control so it is
 * restored on return. SetActiveTab closes open dropdown lists, activates only the current
 * TabObject, selects its remembered Selectable a frame later and rewires the bottom buttons'
 * navigation. Tab changes are blocked while a DisplayPopupOnSettingEvent popup is open, through
 * SetTabChangeBlock, or while GameSettingHandler reports a binding in progress. Listeners are
 * added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using TeamUtility.IO;

namespace Calberix.GameSettings
{
    public class TopTabBarSeting : MonoBehaviour
    {
        private int CurrentTab = 0;
        [SerializeField] private GameObject TextInfo = null;
        /// <summary>
        /// Per-tab data indexed like TabObject, so it needs at least as many entries.
        /// </summary>
        [SerializeField] Select[] SelectedThing;
        [SerializeField] private GameObject BackerPasswordButton = null;
        [SerializeField] private GameObject[] TabObject = null;
        [SerializeField] private Dropdown[] AllDropdown = null;
        /// <summary>
        /// SetBottomButtonNavigation links the last visible row down to BottomButton[1], so at
        /// least two entries are needed.
        /// </summary>
        [SerializeField] private Button[] BottomButton = null;

        /// <summary>
        /// Set from popup events or SetTabChangeBlock, and reset in OnDisable so a popup left open
        /// does not lock the tabs the next time the screen is enabled.
        /// </summary>
        private bool BlockChangeTab = false;
        public bool titleScreenMode = false;

        [System.Serializable]
        class Select
        {
            /// <summary>
            /// Shows or hides TextInfo when this tab becomes active.
            /// </summary>
            public bool DisplayTextInfo;
            /// <summary>
            /// Controls selected when the tab opens; SetSelectable overwrites the active entries
            /// with the last focused control.
            /// </summary>
            public Selectable[] things;
            /// <summary>
            /// A focused control is remembered only when its direct parent is one of these and that
            /// parent is active.
            /// </summary>
            public GameObject[] PanelParent;
            /// <summary>
            /// The last active entry in this order is linked to the bottom buttons; earlier active
            /// ones get vertical navigation.
            /// </summary>
            public GameObject[] BottomObject;
        }

        private void OnEnable()
        {
            SetTitleOnlySetting();
            if (EventManager.Instance)
            {
                EventManager.Instance.AddListener<ChangeController>(SetMode);
                EventManager.Instance.AddListener<DisplayPopupOnSettingEvent>(SetDisplayPopupState);
            }
            // Each time the screen is enabled it opens on the first tab.
            CurrentTab = 0;
            SetActiveTab();
        }
        private void OnDisable()
        {
            if (EventManager.Instance)
            {
                EventManager.Instance.RemoveListener<ChangeController>(SetMode);
                EventManager.Instance.RemoveListener<DisplayPopupOnSettingEvent>(SetDisplayPopupState);
            }
            BlockChangeTab = false;
        }

        void SetDisplayPopupState(DisplayPopupOnSettingEvent e)
        {
            BlockChangeTab = e.isOpen;
        }
        void SetMode(ChangeController e)
        {
            // A controller change while hidden is ignored; OnEnable rebuilds the tab anyway.
            if (gameObject.activeInHierarchy)
            {
                SetActiveTab();
            }
        }

        IEnumerator WaitForSelect(Selectable thing)
        {
            if (EventSystem.current != null)
            {
                // The selection is read before the one-frame wait, so focus already on a bottom
                // button stays there instead of jumping into the tab.
                GameObject onSelect = EventSystem.current.currentSelectedGameObject;
                yield return null;
                if (thing != null && thing.IsActive())
                {
                    if (!isBottomButtonSelected(onSelect))
                    {
                        thing.Select();
                    }
                    StartCoroutine(SetBottomButtonNavigation());
                }
            }
            yield return null;
        }

        IEnumerator SetBottomButtonNavigation()
        {

            yield return null;
            for (int ii = 0; ii < BottomButton.Length; ii++)
            {
                Navigation navi = BottomButton[ii].navigation;
                bool bottomFound = false;
                // Scans rows from the end. The first active one found becomes every bottom
                // button's upward target and gets explicit navigation down to BottomButton[1], and
                // earlier active rows are set to vertical navigation. The row rewrites repeat once
                // per bottom button with the same result.
                for (int i = SelectedThing[CurrentTab].BottomObject.Length - 1; i >= 0; i--)
                {
                    if (SelectedThing[CurrentTab].BottomObject[i].activeInHierarchy && !bottomFound)
                    {
                        bottomFound = true;
                        navi.selectOnUp = SelectedThing[CurrentTab].BottomObject[i].GetComponent<Selectable>();
                        Button bottomButton = SelectedThing[CurrentTab].BottomObject[i].GetComponent<Button>();
                        Navigation bottomButtonNavigation = bottomButton.navigation;
                        bottomButtonNavigation.mode = Navigation.Mode.Explicit;
                        bottomButtonNavigation.selectOnDown = BottomButton[1];
                        bottomButton.navigation = bottomButtonNavigation;
                        continue;
                    }
                    if (SelectedThing[CurrentTab].BottomObject[i].activeInHierarchy && bottomFound)
                    {
                        Button bottomButton = SelectedThing[CurrentTab].BottomObject[i].GetComponent<Button>();
                        Navigation bottomButtonNavigation = bottomButton.navigation;
                        bottomButtonNavigation.mode = Navigation.Mode.Vertical;
                        bottomButton.navigation = bottomButtonNavigation;
                    }
                }
                BottomButton[ii].navigation = navi;
            }
        }


        private void Update()
        {
            // Tab input is read only on a frame with some key down and no popup open.
            if (InputManager.anyKeyDown && !BlockChangeTab)
            {
                // GetChangeTab returning 1 moves to the next tab and 0 to the previous one, within
                // 0 to TabObject.Length - 1; nothing changes while a binding capture is running.
                if (CalberixUtility.GetChangeTab() == 1 && CurrentTab < TabObject.Length - 1 && !GameSettingHandler.Instance.CheckAnyBind())
                {
                    // Recorded before CurrentTab changes, so the remembered control belongs to the
                    // tab being left.
                    SetSelectable();
                    CurrentTab++;
                    SetActiveTab();
                }
                if (CalberixUtility.GetChangeTab() == 0 && CurrentTab > 0 && !GameSettingHandler.Instance.CheckAnyBind())
                {
                    SetSelectable();
                    CurrentTab--;
                    SetActiveTab();
                }
            }
        }

        bool isBottomButtonSelected(GameObject obj)
        {
            for (int a = 0; a < BottomButton.Length; a++)
            {
                if (obj == BottomButton[a].gameObject)
                {
                    return true;
                }
            }
            return false;
        }

        bool isLegal(GameObject obj)
        {
            // Inactive parents never match, even when they are the object passed in.
            for (int a = 0; a < SelectedThing[CurrentTab].PanelParent.Length; a++)
            {
                if (SelectedThing[CurrentTab].PanelParent[a].activeSelf)
                {
                    if (obj == SelectedThing[CurrentTab].PanelParent[a])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        void SetSelectable()
        {
            GameObject SelectedObject = EventSystem.current.currentSelectedGameObject;
            if (SelectedObject)
            {
                if (SelectedObject.transform.parent)
                {
                    if (isLegal(SelectedObject.transform.parent.gameObject))
                    {
                        // Every entry that is currently active is replaced with the focused
                        // control, so several active entries all become the same control; inactive
                        // entries keep their value.
                        for (int a = 0; a < SelectedThing[CurrentTab].things.Length; a++)
                        {
                            if (SelectedThing[CurrentTab].things[a].IsActive())
                            {
                                SelectedThing[CurrentTab].things[a] = SelectedObject.GetComponent<Selectable>();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Jumps straight to a tab without recording the current focus.
        /// </summary>
        public void SetActiveTabInt(int val)
        {
            CurrentTab = val;
            SetActiveTab();
        }

        void SetActiveTab()
        {
            // Open dropdown lists, children named "Dropdown List", are destroyed along with their
            // blocker on every call, even while tab changes are blocked.
            foreach (var dropdown in AllDropdown)
            {
                for (int a = 0; a < dropdown.gameObject.transform.childCount; a++)
                {
                    if (dropdown.gameObject.transform.GetChild(a).name.Equals("Dropdown List"))
                    {
                        dropdown.gameObject.GetComponent<DropdownComponentOnHide>().DeleteBlocker();
                        Destroy(dropdown.gameObject.transform.GetChild(a).gameObject);
                    }
                }
            }
            // While blocked, no tab is shown or hidden.
            if (!BlockChangeTab)
            {
                for (int a = 0; a < TabObject.Length; a++)
                {
                    if (CurrentTab != a)
                    {
                        TabObject[a].SetActive(false);
                        continue;
                    }
                    if (SelectedThing[a].DisplayTextInfo)
                    {
                        TextInfo.SetActive(true);
                    }
                    else
                    {
                        TextInfo.SetActive(false);
                    }
                    TabObject[a].SetActive(true);

                    // Each active entry gets its own delayed selection and navigation pass.
                    foreach (Selectable thing in SelectedThing[a].things)
                    {
                        if (thing.gameObject.activeInHierarchy)
                        {
                            StartCoroutine(WaitForSelect(thing));
                        }
                    }
                }
            }
        }

        void SetTitleOnlySetting()
        {
            // BackerPasswordButton is shown only in the scene named "TitleScene"; titleScreenMode
            // records the last state so SetActive runs only when it changes.
            if (SceneManager.GetCurrentSceneName().Equals("TitleScene"))
            {
                if (!titleScreenMode)
                {
                    BackerPasswordButton.gameObject.SetActive(true);
                    titleScreenMode = true;
                }
            }
            else
            {
                if (titleScreenMode)
                {
                    BackerPasswordButton.gameObject.SetActive(false);
                    titleScreenMode = false;
                }
            }
        }

        /// <summary>
        /// Holds until the next popup event or OnDisable sets the block again.
        /// </summary>
        public void SetTabChangeBlock(bool value)
        {
            BlockChangeTab = value;
        }
    }

}
