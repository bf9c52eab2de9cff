/*
 * Runs one target selection at a time for the battle command flow. A select call fills the
 * candidate battlers or planes in grid order, or raises OnCancel at once when that list is empty,
 * and then subscribes HandleInput to the BattleInput. Keys move an index through the candidates,
 * and each move redraws the cursors, the camera view and the enemy info bar. Confirm and cancel
 * first tear all of this down through StopListen and only then raise their event, so a handler can
 * open the next selection straight away. The state fields describe the current selection only, and
 * the next select call overwrites them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Calberix.core;

namespace Calberix.battle
{
    /// <summary>
    /// Lets the player point at the targets of the command just chosen, with the battle input
    /// (keys 0 up, 1 right, 2 down, 3 left, 4 confirm, 5 cancel): battlers for attacks, magic,
    /// skills and items, a free plane for a move, a reserve member for a change, or an enemy to
    /// inspect. Confirming raises the matching On... event, cancelling raises OnCancel. It also
    /// holds the reach rules that the enemy AI uses (canAttack).
    /// </summary>
    public class TargetController
    {
        /// <summary>
        /// Receives the battlers a confirmed pick hits, already widened by the command's shape in
        /// TargetsOf.
        /// </summary>
        public delegate void SelectTarget(List<Battler> targets);
        public delegate void SelectCancel();
        public delegate void SelectItemTarget(string itemID);
        public delegate void SelectPos(BattlePlane plane);
        /// <summary>
        /// reserveIndex is the member's place in Battle.Instance.reserveList, not its place in the
        /// filtered candidate list.
        /// </summary>
        public delegate void SelectReserve(Battler reserve, int reserveIndex);

        public event SelectTarget OnSelectTarget;
        public event SelectCancel OnCancel;
        public event SelectItemTarget OnSelectItemTarget;
        public event SelectPos OnSelectPos;
        public event SelectReserve OnSelectReserve;

        /// <summary>
        /// None means no selection is open; Step and ChangeRow then return at once and Refresh
        /// draws nothing.
        /// </summary>
        private enum Mode { None, Target, Position, Reserve, Info }

        /// <summary>
        /// Chooses which SetTargetCursor overload AddCursor calls and which flags the enemy info
        /// bar receives.
        /// </summary>
        private enum CursorKind { Physical, Skill, Magic, Ally }

        /// <summary>
        /// When this is null, Listen still sets the mode, but no key ever reaches HandleInput.
        /// </summary>
        private BattleInput _Input;
        private Mode _Mode = Mode.None;
        private Battler _Selector;
        private List<Battler> _Candidates = new List<Battler>();
        private List<BattlePlane> _Planes = new List<BattlePlane>();
        /// <summary>
        /// Indexes _Planes in Position mode and _Candidates in every other mode (see Count).
        /// </summary>
        private int _Index;
        private TargetType _Shape;
        private CursorKind _Cursor;
        /// <summary>
        /// Only selectMagicTarget sets this, and only Magic cursors read it.
        /// </summary>
        private Element _MagicElement;
        /// <summary>
        /// Non-null only while an item is being aimed; Confirm then raises OnSelectItemTarget with
        /// it before OnSelectTarget.
        /// </summary>
        private string _ItemID;
        /// <summary>
        /// Holds the pooled cursor objects of the current pick; HideCursors returns them to the
        /// pool and empties the list.
        /// </summary>
        private List<GameObject> _Cursors = new List<GameObject>();

        public void SetInput(BattleInput input)
        {
            _Input = input;
        }

        /// <summary>
        /// Only these three events have a clear method; subscribers of OnSelectPos and
        /// OnSelectReserve stay until they are removed with -=.
        /// </summary>
        public void ClearOnSelectTarget() { OnSelectTarget = null; }
        public void ClearOnCancel() { OnCancel = null; }
        public void ClearOnSelectItemTarget() { OnSelectItemTarget = null; }

        #region Reach rules
        /// <summary>
        /// A living battler on the field can be attacked, except that a melee attacker cannot
        /// reach a back-row battler (y 0) while a living ally of it stands in front (y 1, same x).
        /// </summary>
        public bool canAttack(Battler attacker, Battler target)
        {
            // The target is checked first, so a null target returns false before the attacker is
            // read; the attacker itself must not be null.
            if (target == null || target.BattlerState == BattlerState.Dead || target.inReserve)
            {
                return false;
            }
            if (attacker.AttackType != AttackType.Melee)
            {
                return true;
            }
            // The second argument tells GetAllyInFront which side the target is on; only
            // BattlerType.Player counts as the player side.
            return target.GetAllyInFront(target, target.BattlerType == BattlerType.Player) == null;
        }

        /// <summary>
        /// The opponents that the battler's basic attack can reach.
        /// </summary>
        public Battler[] getAttackTarget(Battler attacker)
        {
            // Non-melee attackers keep every living opponent on the field, while melee attackers
            // also lose back-row battlers covered from the front.
            return Opponents(attacker).Where(x => canAttack(attacker, x)).ToArray();
        }

        /// <summary>
        /// Whether a living ally stands right in front of the battler, which keeps a back-row
        /// melee fighter from striking.
        /// </summary>
        public bool checkAllyFrontBattler(Battler battler)
        {
            return battler.GetAllyInFront(battler, battler.BattlerType == BattlerType.Player) != null;
        }
        #endregion

        #region Starting a selection
        public void selectAttackTarget(Battler attacker)
        {
            // A basic attack always hits one battler and uses the physical cursor, so the info bar
            // shows physical data.
            BeginTargets(attacker, getAttackTarget(attacker).ToList(), TargetType.Single, CursorKind.Physical);
        }

        public void selectMagicTarget(Battler attacker, int magicID)
        {
            Magic magic = attacker.GetMagic(magicID);
            // Kept so that AddCursor can pass the element to SetTargetCursor.
            _MagicElement = magic.Element;
            BeginTargets(attacker, Living(Opponents(attacker)), magic.MagicTargetType, CursorKind.Magic);
        }

        /// <summary>
        /// A defensive ultimate goes on the party, any other on the enemies.
        /// </summary>
        public void selectSkillUltiTarget(Battler attacker, SkillTypes skillType)
        {
            // Character must be a MainCharacter, because otherwise the as cast gives null and
            // reading BattleOffensiveSkill throws. Both branches below take their shape from this
            // offensive skill.
            OffensiveBattleSkill skill = (attacker.Character as MainCharacter).BattleOffensiveSkill;
            if (skillType == SkillTypes.UltimateDefense)
            {
                BeginTargets(attacker, Living(Allies(attacker)), skill.Target, CursorKind.Ally);
            }
            else
            {
                BeginTargets(attacker, Living(Opponents(attacker)), skill.Target, CursorKind.Skill);
            }
        }

        public void selectNormalSkillTarget(Battler attacker, int skillValue)
        {
            NormalSkill skill = attacker.Character.GetNormalSkill(skillValue);
            switch (skill.TargetFormationType)
            {
                case TargetFormation.Self:
                    // A self skill offers only the caster, and Living is not applied to it.
                    BeginTargets(attacker, new List<Battler> { attacker }, TargetType.Single, CursorKind.Ally);
                    break;
                case TargetFormation.Ally:
                    BeginTargets(attacker, Living(Allies(attacker)), skill.Target, CursorKind.Ally);
                    break;
                case TargetFormation.All:
                    // Both sides are offered and InGridOrder mixes them by position; TargetsOf
                    // then keeps the hit area on the pointed battler's side.
                    BeginTargets(attacker, Living(Opponents(attacker).Concat(Allies(attacker))), skill.Target, CursorKind.Skill);
                    break;
                // Every other formation, Enemy included, aims at the living opponents.
                default:
                    BeginTargets(attacker, Living(Opponents(attacker)), skill.Target, CursorKind.Skill);
                    break;
            }
        }

        /// <summary>
        /// A magic item aimed at the enemy formation goes on the enemies; every other item on the
        /// party, where a reviving item (one that cures Dead) may only pick fallen members.
        /// </summary>
        public void selectItemTarget(Battler attacker, int itemID)
        {
            // itemID must name a Consumable; any other item gives null here, and reading
            // item.Target below then throws.
            Consumable item = attacker.GetItem(itemID) as Consumable;
            ConsumableMagic magicItem = item as ConsumableMagic;
            if (magicItem != null && magicItem.TargetFormation == TargetFormation.Enemy)
            {
                // The string item._ID goes into _ItemID so that Confirm can report which item was
                // used.
                BeginTargets(attacker, Living(Opponents(attacker)), item.Target, CursorKind.Skill, item._ID);
                return;
            }
            ConsumableHealing healing = item as ConsumableHealing;
            List<Battler> allies;
            if (healing != null && healing.CuredStatuses.Contains(Status.Dead))
            {
                // Reviving items list only dead allies, and the reserve check of Living is not
                // applied here.
                allies = Allies(attacker).Where(x => x.BattlerState == BattlerState.Dead).ToList();
            }
            else
            {
                allies = Living(Allies(attacker));
            }
            // Healing items that cannot revive, and magic items aimed at anything but the enemy
            // formation, all end up here.
            BeginTargets(attacker, allies, item.Target, CursorKind.Ally, item._ID);
        }

        /// <summary>
        /// Picks one of the party's free planes to move to.
        /// </summary>
        public void selectMoveTarget(Battler attacker)
        {
            _ItemID = null;
            _Selector = attacker;
            // Only the player's planes are searched, whatever side the mover is on, and a plane
            // must be placeAble and not the mover's own. The sort matches InGridOrder, so the
            // cursor starts on the front row's lowest x.
            _Planes = Battle.Instance.playerPlanes.Where(x => x.placeAble && x != attacker.MyPlane)
                .OrderByDescending(x => x.planePos.y).ThenBy(x => x.planePos.x).ToList();
            _Index = 0;
            if (_Planes.Count == 0)
            {
                // With no free plane, the move is dropped and OnCancel is raised at once, without
                // ever listening.
                Cancel();
                return;
            }
            Listen(Mode.Position);
            ShowPlane();
        }

        /// <summary>
        /// Picks the reserve member that takes this battler's place.
        /// </summary>
        public void ChanceCharacter(Battler attacker)
        {
            _ItemID = null;
            _Selector = attacker;
            // Reserve members are filtered by Health.IsDead, not by BattlerState as the other
            // picks are.
            _Candidates = Battle.Instance.reserveList.Where(x => !x.Health.IsDead).ToList();
            _Index = 0;
            if (_Candidates.Count == 0)
            {
                Cancel();
                return;
            }
            // Nothing is drawn in this mode, because Refresh has no Reserve case; keys only move
            // _Index until confirm or cancel.
            Listen(Mode.Reserve);
        }

        /// <summary>
        /// Looks at the enemies one by one; confirm or cancel ends it and gives the turn back to
        /// the command panel.
        /// </summary>
        public void selectMonsterInfo(Battler attacker)
        {
            _ItemID = null;
            _Selector = attacker;
            _Candidates = InGridOrder(Living(Opponents(attacker)));
            _Index = 0;
            if (_Candidates.Count == 0)
            {
                Cancel();
                return;
            }
            Listen(Mode.Info);
            ShowInfo();
        }

        /// <summary>
        /// Every battler pick enters here. It replaces the whole selection state, and the default
        /// null itemID clears any item left from an earlier pick.
        /// </summary>
        private void BeginTargets(Battler attacker, List<Battler> candidates, TargetType shape, CursorKind cursor, string itemID = null)
        {
            _ItemID = itemID;
            _Selector = attacker;
            _Shape = shape;
            _Cursor = cursor;
            // After this sort, index 0 is the front row's lowest x, and Step walks the front row
            // before the back row.
            _Candidates = InGridOrder(candidates);
            _Index = 0;
            if (_Candidates.Count == 0)
            {
                // An empty list never opens a selection; the caller learns of it through OnCancel
                // during this same call.
                Cancel();
                return;
            }
            Listen(Mode.Target);
            ShowTargets();
        }
        #endregion

        #region Input
        private void Listen(Mode mode)
        {
            _Mode = mode;
            if (_Input != null)
            {
                // Removing the handler first keeps exactly one subscription when a new selection
                // starts while one is listening, so a single key press is never handled twice.
                _Input.onReqInput -= HandleInput;
                _Input.onReqInput += HandleInput;
            }
        }

        private void StopListen()
        {
            // The mode goes to None before any event fires, so keys that arrive during the
            // handlers are ignored by Step and ChangeRow.
            _Mode = Mode.None;
            if (_Input != null)
            {
                _Input.onReqInput -= HandleInput;
            }
            HideCursors();
            // Every scene object is null-checked, so this teardown also runs when the battle or
            // its camera is gone.
            BattleCameraController cam = Battle.Instance != null ? Battle.Instance.BattleCameraController : null;
            if (cam != null)
            {
                cam.isSelected = false;
                cam.resetTarget(false);
            }
            if (Battle.Instance != null && Battle.Instance.StatusPanelGroup != null && Battle.Instance.StatusPanelGroup.EncounterBar != null)
            {
                Battle.Instance.StatusPanelGroup.EncounterBar.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Handles one key from BattleInput while a selection is open.
        /// </summary>
        public void HandleInput(int key)
        {
            switch (key)
            {
                // Keys are compared as ints taken from BattleInputKey, and any other value is
                // ignored.
                case (int)BattleInputKey.Confirm:
                    Confirm();
                    break;
                case (int)BattleInputKey.Cancel:
                    Cancel();
                    break;
                case (int)BattleInputKey.Right:
                    Step(1);
                    break;
                case (int)BattleInputKey.Left:
                    Step(-1);
                    break;
                // Up and Down both switch rows, because entries differ only in row (y 1 front, y 0
                // back).
                case (int)BattleInputKey.Up:
                case (int)BattleInputKey.Down:
                    ChangeRow();
                    break;
            }
        }

        private int Count
        {
            // Position mode walks _Planes; every other mode walks _Candidates.
            get { return _Mode == Mode.Position ? _Planes.Count : _Candidates.Count; }
        }

        private void Step(int dir)
        {
            if (_Mode == Mode.None || Count == 0)
            {
                return;
            }
            // Count is added first because C# % keeps the sign of the dividend. With Count 4, Left
            // from 0 gives (0 - 1 + 4) % 4 = 3, and Right from 3 gives 0.
            _Index = (_Index + dir + Count) % Count;
            Refresh();
        }

        /// <summary>
        /// Jumps to the other row, onto the entry nearest in x to the current one.
        /// </summary>
        private void ChangeRow()
        {
            if (_Mode == Mode.None || Count == 0)
            {
                return;
            }
            Vector2 current = PositionAt(_Index);
            int best = -1;
            float bestDistance = float.MaxValue;
            // Every entry whose y differs from the current one competes. Ties go to the earlier
            // entry because the test is strict, which in grid order means the lower x. Example: at
            // (2,1) with back-row entries at x 1 and x 3, both are 1 away, so x 1 wins.
            for (int i = 0; i < Count; i++)
            {
                Vector2 pos = PositionAt(i);
                if (pos.y == current.y)
                {
                    continue;
                }
                float distance = Mathf.Abs(pos.x - current.x);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            // When every entry shares the current row, best stays -1 and the pick does not change.
            if (best >= 0)
            {
                _Index = best;
                Refresh();
            }
        }

        private Vector2 PositionAt(int index)
        {
            return _Mode == Mode.Position ? _Planes[index].planePos : _Candidates[index].BattlePosition;
        }

        private void Refresh()
        {
            // Reserve and None have no case, so nothing is redrawn for them.
            switch (_Mode)
            {
                case Mode.Target:
                    ShowTargets();
                    break;
                case Mode.Position:
                    ShowPlane();
                    break;
                case Mode.Info:
                    ShowInfo();
                    break;
            }
        }

        private void Confirm()
        {
            // The mode and index are copied first, because StopListen resets _Mode to None.
            Mode mode = _Mode;
            int index = _Index;
            switch (mode)
            {
                case Mode.Target:
                    // The hit list is built before StopListen, while _Candidates and _Shape still
                    // describe this pick.
                    List<Battler> targets = TargetsOf(_Candidates[index]);
                    string itemID = _ItemID;
                    // This is cleared before the handlers run, so a selection they open does not
                    // inherit the item.
                    _ItemID = null;
                    // Teardown comes before the events, so a handler can open the next selection
                    // at once.
                    StopListen();
                    if (itemID != null && OnSelectItemTarget != null)
                    {
                        // An item handler hears the item first and then also receives the targets
                        // through OnSelectTarget.
                        OnSelectItemTarget(itemID);
                    }
                    if (OnSelectTarget != null)
                    {
                        OnSelectTarget(targets);
                    }
                    break;
                case Mode.Position:
                    BattlePlane plane = _Planes[index];
                    StopListen();
                    if (OnSelectPos != null)
                    {
                        OnSelectPos(plane);
                    }
                    break;
                case Mode.Reserve:
                    Battler reserve = _Candidates[index];
                    StopListen();
                    if (OnSelectReserve != null)
                    {
                        // The index is looked up in the full reserveList, because the candidates
                        // skip dead members. With reserveList [dead A, B], picking B (candidate 0)
                        // reports index 1.
                        OnSelectReserve(reserve, Battle.Instance.reserveList.IndexOf(reserve));
                    }
                    break;
                case Mode.Info:
                    // Inspecting has no result, so confirm ends it the same way as cancel and
                    // raises OnCancel.
                    Cancel();
                    break;
            }
        }

        private void Cancel()
        {
            _ItemID = null;
            StopListen();
            if (OnCancel != null)
            {
                // This is raised after teardown, and also when a select call found no candidates.
                OnCancel();
            }
        }
        #endregion

        #region Target shapes
        /// <summary>
        /// The battlers a confirmed pick hits: the one pointed at, its row (same y), its column
        /// (same x) or, for Square and All, the whole side of it among the candidates.
        /// </summary>
        private List<Battler> TargetsOf(Battler pointed)
        {
            // Row and Column compare exact positions and only on the pointed battler's side, so a
            // mixed list from TargetFormation.All never spills over to the other side. Example:
            // with candidates at (0,1), (1,1) and (0,0), a Row pick pointing at (1,1) hits (0,1)
            // and (1,1).
            switch (_Shape)
            {
                case TargetType.Row:
                    return _Candidates.Where(x => x.BattlerType == pointed.BattlerType && x.BattlePosition.y == pointed.BattlePosition.y).ToList();
                case TargetType.Column:
                    return _Candidates.Where(x => x.BattlerType == pointed.BattlerType && x.BattlePosition.x == pointed.BattlePosition.x).ToList();
                case TargetType.Square:
                // Square gives the same result as All here: every candidate on the pointed side.
                case TargetType.All:
                    return _Candidates.Where(x => x.BattlerType == pointed.BattlerType).ToList();
                default:
                    return new List<Battler> { pointed };
            }
        }

        private static List<Battler> Opponents(Battler battler)
        {
            // These return Battle's own lists, and every caller here filters them into new lists
            // before keeping them. Any BattlerType other than Player counts as the enemy side.
            return battler.BattlerType == BattlerType.Player ? Battle.Instance.encounterList : Battle.Instance.charList;
        }

        private static List<Battler> Allies(Battler battler)
        {
            return battler.BattlerType == BattlerType.Player ? Battle.Instance.charList : Battle.Instance.encounterList;
        }

        /// <summary>
        /// Front row (y 1) first, then the back row, each from x 0 upward.
        /// </summary>
        private static List<Battler> InGridOrder(List<Battler> battlers)
        {
            return battlers.OrderByDescending(x => x.BattlePosition.y).ThenBy(x => x.BattlePosition.x).ToList();
        }

        private static List<Battler> Living(IEnumerable<Battler> battlers)
        {
            // Applied to every pick except reviving items, self skills, moves and reserve swaps.
            return battlers.Where(x => x.BattlerState != BattlerState.Dead && !x.inReserve).ToList();
        }
        #endregion

        #region Showing the pick
        private void ShowTargets()
        {
            HideCursors();
            Battler pointed = _Candidates[_Index];
            List<Battler> targets = TargetsOf(pointed);
            for (int i = 0; i < targets.Count; i++)
            {
                // The whole hit area gets cursors, not only the pointed battler, so a Row or All
                // pick shows everything it will hit.
                AddCursor(targets[i]);
            }

            BattleCameraController cam = Battle.Instance.BattleCameraController;
            if (cam != null)
            {
                if (pointed.BattlerType == BattlerType.Enemy)
                {
                    // The second argument is true only when the pick hits exactly one battler.
                    cam.pointerView(pointed, targets.Count == 1);
                }
                else
                {
                    cam.characterSelectView(pointed, targets.Count == 1);
                }
                cam.isSelected = true;
            }

            // The bar appears only when a player points at an enemy. Physical and skill picks set
            // the physical flag, magic picks set the magic flag, and ally picks set neither.
            if (pointed.BattlerType == BattlerType.Enemy && _Selector.BattlerType == BattlerType.Player)
            {
                ShowEncounterBar(pointed, _Cursor == CursorKind.Physical || _Cursor == CursorKind.Skill, _Cursor == CursorKind.Magic);
            }
        }

        private void ShowPlane()
        {
            HideCursors();
            BattlePlane plane = _Planes[_Index];
            if (BattlePoolingSystem.Instance != null && BattlePoolingSystem.Instance.IsExist("Cursor"))
            {
                // A move cursor comes straight from the pool and is lifted 0.2 above the plane's
                // position.
                GameObject cursor = BattlePoolingSystem.Instance.InstantiateAPS("Cursor", plane.transform.position + new Vector3(0, 0.2f, 0), Quaternion.identity);
                if (cursor != null)
                {
                    _Cursors.Add(cursor);
                }
            }
        }

        private void ShowInfo()
        {
            // Info mode draws no cursors; the camera and the bar show the enemy, with the physical
            // flag set.
            Battler pointed = _Candidates[_Index];
            BattleCameraController cam = Battle.Instance.BattleCameraController;
            if (cam != null)
            {
                cam.InfoEncounterView(pointed, true);
                cam.isSelected = true;
            }
            ShowEncounterBar(pointed, true, false);
        }

        private void ShowEncounterBar(Battler pointed, bool isPhysical, bool isMagic)
        {
            StatusPanel panel = Battle.Instance.StatusPanelGroup;
            // Without a status panel or bar, the pick still works; it is just not shown.
            if (panel == null || panel.EncounterBar == null)
            {
                return;
            }
            panel.EncounterBar.gameObject.SetActive(true);
            pointed.InfoPopUp(panel.EncounterBar, _Selector, isPhysical, isMagic);
        }

        private void AddCursor(Battler target)
        {
            if (BattlePoolingSystem.Instance == null || !BattlePoolingSystem.Instance.IsExist("Cursor"))
            {
                return;
            }
            GameObject cursor;
            switch (_Cursor)
            {
                case CursorKind.Magic:
                    cursor = target.SetTargetCursor(_MagicElement, target.transform);
                    break;
                case CursorKind.Skill:
                    cursor = target.SetTargetCursor(_Selector, target.transform, true);
                    break;
                case CursorKind.Ally:
                    cursor = target.SetTargetCursor(0, target.transform);
                    break;
                default:
                    cursor = target.SetTargetCursor(_Selector, target.transform, false);
                    break;
            }
            if (cursor != null)
            {
                _Cursors.Add(cursor);
            }
        }

        private void HideCursors()
        {
            for (int i = 0; i < _Cursors.Count; i++)
            {
                if (_Cursors[i] != null)
                {
                    // Cursors go back through DestroyBattleAPS, and entries already destroyed
                    // compare equal to null in Unity, so they are skipped.
                    _Cursors[i].DestroyBattleAPS();
                }
            }
            _Cursors.Clear();
        }
        #endregion
    }
}
