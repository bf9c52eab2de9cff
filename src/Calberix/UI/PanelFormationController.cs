/*
 * Keeps a row-by-column grid of character IDs for the battle formation screen, plus a reserve list
 * of party members who are not in the grid, and mirrors both onto UI buttons. Grid rows run from 0
 * to _Row - 1, and row -1 means the reserve strip, where the column is the reserve index. Edits go
 * to PartyManager's BattleFormations first, and the local grid only changes when those calls
 * return 0. SetFormationObject repaints one slot and raises SetFormationPositionEvent. A temporary
 * remove (isPermanent false) records the lifted character and its slot so a later swap, add or
 * CancelAssignChar can finish or undo the move, and ResetDataParameter clears that pending state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Calberix;
using Calberix.core; 
using Calberix.battle;
using Calberix.UI;

namespace Calberix.UI
{
	public class PanelFormationController : MonoBehaviour
{
        
        /// <summary>
        /// Grid height; the formation buttons are indexed row * _Col + col, so _FormationButtonList
        /// needs at least _Row * _Col entries.
        /// </summary>
        [SerializeField]
        int _Row = 2;

        [SerializeField]
        int _Col = 3;

        /// <summary>
        /// For example, with 3 columns the slot at row 1, column 2 is element 1 * 3 + 2 = 5.
        /// </summary>
        [SerializeField]
        [Header("Must be sorted correctly, from position 0,0 to max position")]
        GameObject[] _FormationButtonList;

        /// <summary>
        /// Addressed by column with row -1; Awake reads the parent of element 0, so the list must
        /// not be empty.
        /// </summary>
        [SerializeField]
        GameObject[] _ReserveButtonList;

        [SerializeField]
        GameObject _CharacterInfoObject;

        [SerializeField]
        GameObject _PointerObject;

        GameObject _ReserveButtonParent;

        /// <summary>
        /// Character IDs by [row, col]; an empty string marks a free slot, and InitFormationData
        /// fills every cell with "" before any use.
        /// </summary>
        string[,] _AssignedFormation;
        /// <summary>
        /// Set once InitFormationData has run; WaitToFocusFirstTime polls it before selecting a
        /// button.
        /// </summary>
        [NonSerialized]
        public bool IsFormationReady = false;

        /// <summary>
        /// Fetched from PartyManager in RefreshFormationData; AddCharToFormation calls AddFormation
        /// on it, so a refresh must have run first.
        /// </summary>
        BattleFormations _BattleFormation;
        /// <summary>
        /// Lets Start do the full build once; after that, OnEnable only refreshes.
        /// </summary>
        bool _IsFirstLaunch = true;

        [NonSerialized]
        public string AssigningCharId = "";
        [NonSerialized]
        public bool IsAssignCharToFormation = false;
        /// <summary>
        /// Set only by a temporary remove; CancelAssignChar does nothing while it is false.
        /// </summary>
        bool _CanCancelAssign = false;

        public Color FilledSlotColor = new Color(1f,1f,1f,1f);
        public Color EmptySlotColor = new Color(1f, 1f, 1f, 1f);
        public Color SelectedSlotColor = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// ReserveSlotColor tints filled reserve buttons, and SelectedSlotColor tints a slot
        /// emptied while a move is pending.
        /// </summary>
        public Color ReserveSlotColor = new Color(1f, 1f, 1f, 1f);

        public UnityEngine.Sprite FilledSlotImage;
        public UnityEngine.Sprite EmptySlotImage;
        public UnityEngine.Sprite SelectedSlotImage;

        public System.Collections.Generic.List<string> ActiveMembers
        {
            get { return _ActiveMembers; }
        }

        public System.Collections.Generic.List<string> ReserveMembers
        {
            get { return _ReserveMembers; }
        }

        public string TempRemovedCharId
        {
            get { return _TempRemovedCharId; }
        }

        public Vector2 TempPositionRemovedChar
        {
            get { return _TempPositionRemovedChar; }
        }

        /// <summary>
        /// Rebuilt by RefreshActiveMembers; the reserve list is also edited in place by swaps, so
        /// its order follows the reserve buttons.
        /// </summary>
        System.Collections.Generic.List<string> _ActiveMembers = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> _ReserveMembers = new System.Collections.Generic.List<string>();

        /// <summary>
        /// ID of the character lifted out by a pending move; SetFormationObject also reads it to
        /// choose between the highlighted look and the plain empty look.
        /// </summary>
        string _TempRemovedCharId = "";
        Vector2 _TempPositionRemovedChar = new Vector2();

        #region Singleton
        // Singleton Pattern
        static PanelFormationController s_Instance = null;
        /// <summary>
        /// Looked up with FindObjectOfType on first access and cached; if none is found the field
        /// stays null and the search repeats on the next access.
        /// </summary>
        public static PanelFormationController Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(PanelFormationController)) as PanelFormationController;
                }
                return s_Instance;
            }
        }

        #endregion

        void Init()
        {
        }
        /// <summary>
        /// Enable/DisableReserveButtons and the reserve image helpers act on every Button under
        /// this cached parent.
        /// </summary>
        void Awake()
        {
            _ReserveButtonParent = _ReserveButtonList[0].transform.parent.gameObject;
        }


        /// <summary>
        /// On first launch, builds an empty grid and then fills it from PartyManager.
        /// </summary>
        void Start()
        {
            if (!_IsFirstLaunch)
            {
                return;
            }
            Init();
            InitFormationData();
            RefreshFormationData();

            _IsFirstLaunch = false;
        }


        /// <summary>
        /// Skipped on first launch because Unity calls OnEnable before Start, and Start does the
        /// full build.
        /// </summary>
        void OnEnable()
        {
            if (!_IsFirstLaunch)
            {
                Init();
                RefreshFormationData();
            }
        }

        public void GoToFormation()
        {
            PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.BattleFormation);
            if (_CharacterInfoObject)
            {
                _CharacterInfoObject.SetActive(false);
            }

            if (_PointerObject)
            {
                _PointerObject.SetActive(false);
            }
            // Hides the selection mark while on the formation panel; GoToMain shows it again.
            SelectedGameObjectModule.current.HideMarkObject();
        }

        public void FirstFocusModule()
        {
            StartCoroutine(WaitToFocusFirstTime());
        }
        /// <summary>
        /// Waits for the grid to be ready, then one more frame, before selecting the top-most
        /// filled slot.
        /// </summary>
        IEnumerator WaitToFocusFirstTime()
        {
            while (!IsFormationReady)
            {
                yield return null;
            }
            yield return null;
            FocusToTopMostCharInFormationButton();
        }

        public void GoToMain()
        {
            // Lists are rebuilt before PauseUIController refreshes, so it reads the current active
            // and reserve members.
            RefreshActiveMembers();
            PauseUIController.Instance.RefreshActiveReserveMembers();
            PauseUIController.Instance.ChangeState(PauseUIController.PauseUIControllerState.MainMenu);
            SelectedGameObjectModule.current.ShowMarkObject();
        }



        #region Formation data helpers

        /// <summary>
        /// Clamps both indices, so out-of-range calls hit an edge button; with _Row 2 and _Col 3,
        /// (5, 7) becomes (1, 2), giving element 5, and (-3, 1) becomes row -1, giving reserve
        /// button 1. Because column is clamped to _Col - 1 here too, reserve buttons past that
        /// index are not reachable through this method.
        /// </summary>
        public GameObject GetFormationButtonObject(int row, int col)
        {
            row = Mathf.Clamp(row, -1, _Row - 1);
            col = Mathf.Clamp(col, 0, _Col - 1);
            if (row > -1)
            {
                return _FormationButtonList[row * _Col + col];
            }
            else
            {
                return _ReserveButtonList[col];
            }
        }

        /// <summary>
        /// Allocates the grid only once, then blanks and repaints every cell.
        /// </summary>
        void InitFormationData()
        {
            if (_AssignedFormation == null)
            {
                _AssignedFormation = new string[_Row, _Col];
            }
            for (int i = 0; i < _AssignedFormation.GetLength(0); i++)
            {
                for (int j = 0; j < _AssignedFormation.GetLength(1); j++)
                {
                    _AssignedFormation[i, j] = "";
                    SetFormationObject("", i, j);
                }
            }
            IsFormationReady = true;
        }

        /// <summary>
        /// Clears all pending assignment and move state and raises ComparingEvent(false), the
        /// counterpart of the ComparingEvent(true) raised by a temporary remove.
        /// </summary>
        public void ResetDataParameter()
        {
            AssigningCharId = "";
            IsAssignCharToFormation = false;
            _TempRemovedCharId = "";
            _TempPositionRemovedChar = new Vector2();
            _CanCancelAssign = false;
            EventManager.Instance.TriggerEvent(new ComparingEvent(false));
        }

        /// <summary>
        /// Compares the local grid with PartyManager's formation and rebuilds the grid and buttons
        /// unless the check after the loops returns early.
        /// </summary>
        public void RefreshFormationData()
        {
            if (_AssignedFormation == null)
            {
                InitFormationData();
            }

            // Counts grid IDs that have an entry in BattleFormations; the first ID without one
            // sets -1 and breaks out of both loops.
            int refreshCount = 0;
            _BattleFormation = PartyManager.Instance.BattleFormations;
            for (int i = 0; i < _AssignedFormation.GetLength(0); i++)
            {
                for (int j = 0; j < _AssignedFormation.GetLength(1); j++)
                {
                    if (!string.IsNullOrEmpty(_AssignedFormation[i, j]))
                    {
                        if (_BattleFormation.Formations.Find(x => x.Character._ID.Equals(_AssignedFormation[i, j])) != null)
                        {
                            refreshCount++;
                        }
                        else
                        {
                            refreshCount = -1;
                            break;
                        }
                    }
                }
                if (refreshCount == -1)
                {
                    break;
                }
            }

            // Returns early only when every grid ID was found, the counts match and every ID in
            // _ActiveMembers is missing from CharacterParty; for example, an empty grid, an empty
            // formation and an empty _ActiveMembers give 0 == 0 and 0 == 0.
            if (refreshCount == _BattleFormation.Formations.Count)
            {
                int counter = 0;
                foreach (string charID in _ActiveMembers)
                {
                    if (PartyManager.Instance.CharacterParty.Find(x => x._ID.Equals(charID)) == null)
                    {
                        counter++;
                    }
                }
                if (counter ==_ActiveMembers.Count)
                {
                    return;
                }
            }

            // Otherwise wipes every cell so RefreshFormationObject can write the formation into a
            // clean grid.
            for (int i = 0; i < _AssignedFormation.GetLength(0); i++)
            {
                for (int j = 0; j < _AssignedFormation.GetLength(1); j++)
                {
                    _AssignedFormation[i, j] = "";
                    SetFormationObject("", i, j);
                }
            }
            RefreshFormationObject();
        }


        /// <summary>
        /// Writes each BattleFormation into the grid, where Position.x is the column and Position.y
        /// is the row (hence [y, x]), then rebuilds the member lists and fills reserve buttons in
        /// list order, blanking any extra buttons. It does not clear the grid first, so callers
        /// clear it.
        /// </summary>
        void RefreshFormationObject()
        {
            foreach (BattleFormation f in _BattleFormation.Formations)
            {
                int x = (int)f.Position.x;
                int y = (int)f.Position.y;

                _AssignedFormation[y, x] = f.Character._ID;
                SetFormationObject(_AssignedFormation[y, x], y, x);
            }

            RefreshActiveMembers();
            for (int i = 0; i < _ReserveButtonList.Length; i++)
            {
                if (i < _ReserveMembers.Count)
                {
                    SetFormationObject(_ReserveMembers[i], -1, i);
                }
                else
                {
                    SetFormationObject("", -1, i);
                }
            }
        }

        /// <summary>
        /// Active order runs from the last row up and left to right within a row; with 2x3, A at
        /// (0,0) and B at (1,2), the list is [B, A]. The reserve list holds party members not in
        /// it, in party order.
        /// </summary>
        void RefreshActiveMembers()
        {
            _ActiveMembers.Clear();
            for (int i = _Row - 1; i >= 0; i--)
            {
                for (int j = 0; j < _Col; j++)
                {
                    if (!string.IsNullOrEmpty(_AssignedFormation[i, j]))
                    {
                        _ActiveMembers.Add(_AssignedFormation[i, j]);
                    }
                }
            }

            _ReserveMembers.Clear();
            foreach(Calberix.core.MainCharacter c in PartyManager.Instance.CharacterParty)
            {
                if(!_ActiveMembers.Contains(c._ID))
                {
                    _ReserveMembers.Add(c._ID);
                }
            }
        }

        public bool IsCharInFormation(string targetId)
        {
            for (int i = 0; i < _Row; i++)
            {
                for (int j = 0; j < _Col; j++)
                {
                    if (_AssignedFormation[i,j] != "" && _AssignedFormation[i,j].Equals(targetId))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsCharInReserve(string targetId)
        {
            for (int i = 0; i < _ReserveMembers.Count; i++)
            {
                if (_ReserveMembers[i] != "" && _ReserveMembers[i].Equals(targetId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns x = column and y = row, with y = -1 for a reserve hit and (-1, -1) when not
        /// found; the reserve part is indexed up to _Col.
        /// </summary>
        public Vector2 PositionCharInFormation(string target)
        {
            Vector2 result = new Vector2(-1, -1);
            for (int i = 0; i < _Row; i++)
            {
                for (int j = 0; j < _Col; j++)
                {
                    if (_AssignedFormation[i, j].Equals(target))
                    {
                        result.y = i;
                        result.x = j;
                        return result;
                    }
                }
            }
            for (int i = 0; i < _Col; i++)
            {
                if (ReserveMembers[i].Equals(target))
                {
                    result.y = -1;
                    result.x = i;
                    return result;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Row -1 reads the reserve list at index col.
        /// </summary>
        public string GetCharInFormation(int row, int col)
        {
            if(row > -1)
            {
                return _AssignedFormation[row, col];
            }
            return _ReserveMembers[col];
        }

        /// <summary>
        /// Changes only the local data; it neither updates BattleFormations nor repaints.
        /// </summary>
        public void SetCharInFormation(string charId, int row, int col)
        {
            if(row > -1)
            {
                _AssignedFormation[row, col] = charId;
            }
            else
            {
                _ReserveMembers[col] = charId;
            }
        }

        public string GetCharInReserve(int col)
        {
            return _ReserveMembers[col];
        }
        #endregion

        /// <summary>
        /// A character already in the grid is first removed permanently, which also removes it from
        /// BattleFormations; a reserve character is only flagged. Returns true only when
        /// AddFormation returns 0.
        /// </summary>
        public bool AddCharToFormation(string idChar, int row, int col)
        {
            bool isFindCharId = false;
            bool isReserveAction = false;

            if (IsCharInFormation(idChar))
            {
                Vector2 pos = PositionCharInFormation(idChar);
                RemoveCharFromFormation((int)pos.y, (int)pos.x);
            }
            else if (IsCharInReserve(idChar))
            {
                isReserveAction = true;
            }

            
            // The result starts at 1, so an ID missing from the party returns false. The do-while
            // runs at least once, so the party must not be empty.
            int count = 0;
            int resultAddingFormation = 1;
            do
            {
                if (PartyManager.Instance.CharacterParty[count]._ID.Equals(idChar))
                {
                    isFindCharId = true;
                    resultAddingFormation = _BattleFormation.AddFormation(idChar, new Vector2(col, row));
                }
                count++;
            } while (!isFindCharId && count < PartyManager.Instance.CharacterParty.Count);

            //check adding to formation
            if (resultAddingFormation == 0)
            {
                _AssignedFormation[row, col] = idChar;
                // For a reserve character, the reserve entry is cleared, then
                // RefreshFormationObject rebuilds the reserve lists and buttons from the party.
                if (isReserveAction)
                {
                    RemoveCharFromFormation(-1, _ReserveMembers.IndexOf(idChar));
                    RefreshFormationObject();
                    EnableReserveButtons();
                }
                else
                {
                    SetFormationObject(idChar, row, col);
                }

                StartCoroutine(WaitUpdatePointerPosition(row, col));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Waits a frame before moving the slot's pointer onto the button's RectTransform.
        /// </summary>
        IEnumerator WaitUpdatePointerPosition(int row, int col)
        {
            yield return null;
            GameObject buttonParent = GetFormationButtonObject(row, col);
            buttonParent.GetComponent<FormationSelect>().Pointer.UpdatePosition(buttonParent.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Permanent: uses the pending lifted ID if one is set, otherwise the slot's ID; for grid
        /// rows removes it from BattleFormations and blanks the cell, then clears the pending ID.
        /// Temporary: records the ID and slot and allows cancel. For a reserve slot it also moves
        /// focus into the grid and disables reserve buttons, but re-shows this slot's graphic. The
        /// final repaint sees the pending ID and tints the slot with SelectedSlotColor.
        /// </summary>
        public void RemoveCharFromFormation(int row, int col, bool isPermanent = true)
        {
            if (isPermanent)
            {
                if (String.IsNullOrEmpty(_TempRemovedCharId))
                {
                    _TempRemovedCharId = _AssignedFormation[row, col];
                }
                if (row > -1)
                {
                    PartyManager.Instance.BattleFormations.RemoveFromFormationById(_TempRemovedCharId);
                    _AssignedFormation[row, col] = "";
                }
                _TempRemovedCharId = "";
            }
            else
            {
                EventManager.Instance.TriggerEvent(new ComparingEvent(true));
                _CanCancelAssign = true;
                //save position
                _TempRemovedCharId = GetCharInFormation(row, col);
                _TempPositionRemovedChar.y = row;
                _TempPositionRemovedChar.x = col;

                if (row == -1)
                {
                    FocusToTopMostCharInFormationButton();
                    DisableReserveButtons();
                    GetFormationButtonObject(row, col).GetComponent<Button>().targetGraphic.gameObject.SetActive(true);
                }
            }
            SetFormationObject("", row, col);
        }

        /// <summary>
        /// Row -1 on either side routes through SwapCharFromReserve. Between grid cells, the
        /// destination receives TempRemovedCharId, so a temporary remove must have lifted it first,
        /// and the source gets the destination's old ID, possibly "". BattleFormations is only
        /// called when the destination is occupied.
        /// </summary>
        public void SwapCharInFormation(int rowFrom, int colFrom, int rowTo, int colTo)
        {
            if (rowTo == -1)
            {
                //send to reserve
                SwapCharFromReserve(GetCharInFormation(rowTo, colTo), rowFrom, colFrom);
            }
            else if (rowFrom == -1)
            {
                //remove from reserve
                SwapCharFromReserve(GetCharInFormation(rowFrom, colFrom), rowTo, colTo);
                // Re-enables the reserve buttons that the temporary remove of a reserve slot
                // disabled.
                EnableReserveButtons();
            }
            else
            {
                int swapResult = 0;
                if (_AssignedFormation[rowTo, colTo] != "")
                {
                    swapResult += PartyManager.Instance.BattleFormations.SwapFormationByMainCharacterId(_AssignedFormation[rowTo, colTo], TempRemovedCharId);
                }
                
                if (swapResult == 0)
                {
                    string temp = _AssignedFormation[rowTo, colTo];
                    _AssignedFormation[rowTo, colTo] = TempRemovedCharId;
                    _AssignedFormation[rowFrom, colFrom] = temp;

                    SetFormationObject(_AssignedFormation[rowTo, colTo], rowTo, colTo);
                    SetFormationObject(_AssignedFormation[rowFrom, colFrom], rowFrom, colFrom);
                }
            }

        }

        /// <summary>
        /// Removes the grid occupant from BattleFormations, then adds the reserve character at
        /// Vector2(col, row). Only if both calls return 0 does the grid take the reserve ID and the
        /// displaced ID take the same reserve index, so reserve order is kept. An empty grid slot
        /// sends "" into that reserve index.
        /// </summary>
        public void SwapCharFromReserve(string idCharRsv, int rowTo, int colTo)
        {
            int idx = _ReserveMembers.IndexOf(idCharRsv);
            string temp = GetCharInFormation(rowTo, colTo);
            // Remove Char From Formation
            int resultRemoveFormation = PartyManager.Instance.BattleFormations.RemoveFromFormationById(temp);

            if (resultRemoveFormation == 0)
            {
                resultRemoveFormation = PartyManager.Instance.BattleFormations.AddFormation(idCharRsv, new Vector2(colTo, rowTo));
                if (resultRemoveFormation == 0)
                {
                    _AssignedFormation[rowTo, colTo] = idCharRsv;
                    _ReserveMembers[idx] = temp;
                    SetFormationObject(temp, -1, idx);
                    SetFormationObject(idCharRsv, rowTo, colTo);
                }
            }
        }

        /// <summary>
        /// Restores the lifted character to its recorded slot in the local data and repaints it,
        /// then clears the pending state through ResetDataParameter.
        /// </summary>
        public void CancelAssignChar()
        {
            if (_CanCancelAssign && _TempRemovedCharId != "")
            {
                SetCharInFormation(_TempRemovedCharId, (int)_TempPositionRemovedChar.y, (int)_TempPositionRemovedChar.x);
                SetFormationObject(_TempRemovedCharId, (int)_TempPositionRemovedChar.y, (int)_TempPositionRemovedChar.x);
                if (_TempPositionRemovedChar.y == -1)
                {
                    EnableReserveButtons();
                }
                ResetDataParameter();
            }
        }

        /// <summary>
        /// Filled: a reserve button is shown and tinted ReserveSlotColor, and a grid button gets
        /// FilledSlotImage. Empty with no pending move: a reserve button is hidden and a grid
        /// button gets EmptySlotImage. Empty during a pending move: the slot is shown and tinted
        /// SelectedSlotColor. The event is raised in every case.
        /// </summary>
        public void SetFormationObject(string idChar, int row, int col)
        {
            Image formationImage = GetFormationButtonObject(row, col).GetComponent<Image>();
            if (!string.IsNullOrEmpty(idChar))
            {
                if (row == -1)
                {
                    formationImage.gameObject.SetActive(true);
                    formationImage.color = ReserveSlotColor;
                }
                else
                {
                    formationImage.sprite = FilledSlotImage;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(TempRemovedCharId))
                {
                    if (row == -1)
                    {
                        formationImage.gameObject.SetActive(false);
                    }
                    else
                    {
                        formationImage.sprite = EmptySlotImage;
                    }
                }
                else
                {
                    if (row == -1)
                    {
                        formationImage.gameObject.SetActive(true);
                    }
                    formationImage.color = SelectedSlotColor;
                }
            }
            EventManager.Instance.TriggerEvent(new SetFormationPositionEvent(idChar, row, col));
        }

        public void FocusToPositionButton(int row, int col)
        {
            GetFormationButtonObject(row, col).GetComponent<Button>().Select();
        }

        public void FocusToMaxPositionButton()
        {
            GetFormationButtonObject(_Row - 1, _Col - 1).GetComponent<Button>().Select();
        }

        /// <summary>
        /// Falls back to the last grid slot when the grid is empty.
        /// </summary>
        public void FocusToTopMostCharInFormationButton()
        {
            Vector2 pos = GetMostFrontRightCharPosition();
            if (pos.x != -1)
            {
                GetFormationButtonObject((int)pos.y, (int)pos.x).GetComponent<Button>().Select();
            }
            else
            {
                GetFormationButtonObject(_Row - 1, _Col - 1).GetComponent<Button>().Select();
            }
        }

        /// <summary>
        /// Scans from the highest row and the highest column down and returns the first filled
        /// cell; with 2x3, A at (0,2) and B at (1,0), it returns x 0, y 1 (B). It returns x = -1
        /// when empty.
        /// </summary>
        Vector2 GetMostFrontRightCharPosition()
        {
            Vector2 pos = new Vector2(-1, -1);
            for (int i = _Row - 1; i >= 0; i--)
            {
                for (int j = _Col - 1; j >= 0; j--)
                {
                    if (!string.IsNullOrEmpty(_AssignedFormation[i, j]))
                    {
                        pos.x = j;
                        pos.y = i;
                        return pos;
                    }
                }
            }

            return pos;
        }

        /// <summary>
        /// Makes the reserve buttons interactable and shows their target graphics;
        /// DisableReserveButtons does the reverse.
        /// </summary>
        public void EnableReserveButtons()
        {
            ChangeInteractableObject.EnableAllButtonInParent(_ReserveButtonParent, true);
            SetActiveReserveImage(true);
        }

        public void DisableReserveButtons()
        {
            ChangeInteractableObject.DisableAllButtonInParent(_ReserveButtonParent, true);
            SetActiveReserveImage(false);
        }

        /// <summary>
        /// Tints the target graphic of every Button under the reserve parent.
        /// </summary>
        void SetReserveImageColor(Color color)
        {
            foreach (Button b in _ReserveButtonParent.GetComponentsInChildren<Button>())
            {
                b.targetGraphic.color = color;
            }
        }

        void SetActiveReserveImage(bool active)
        {
            foreach (Button b in _ReserveButtonParent.GetComponentsInChildren<Button>())
            {
                b.targetGraphic.gameObject.SetActive(active);
            }
        }
           
	}
}
