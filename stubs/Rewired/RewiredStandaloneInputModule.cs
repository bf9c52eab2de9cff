// Stand-in for Rewired's UI input module (Rewired.Integration.UnityUI). This is NOT Rewired: the
// game's event systems carry it, the game's scripts only look it up, and here it turns player 0's
// Rewired actions into the event system's Submit, Cancel and Move, as the scene's module does.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        /// <summary>The Rewired actions read, as the scene configures them for this game.</summary>
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
        public string submitButton = "Confirm";
        public string cancelButton = "Cancel";
        public int[] rewiredPlayerIds = { 0 };
        /// <summary>A held direction moves once, again after repeatDelay seconds, then this many times a second.</summary>
        public float inputActionsPerSecond = 10f;
        public float repeatDelay = 0.5f;

        private MoveDirection heldDirection = MoveDirection.None;
        private float nextMoveTime;

        public override void Process()
        {
            EventSystem system = eventSystem;
            if (system == null)
            {
                return;
            }
            foreach (int id in rewiredPlayerIds)
            {
                Player player = ReInput.players.GetPlayer(id);
                if (player.GetButtonDown(submitButton))
                {
                    system.Submit();
                }
                if (player.GetButtonDown(cancelButton))
                {
                    system.Cancel();
                }
                MoveDirection direction = Direction(player.GetAxisRaw(horizontalAxis), player.GetAxisRaw(verticalAxis));
                if (direction == MoveDirection.None)
                {
                    heldDirection = MoveDirection.None;
                    continue;
                }
                if (direction != heldDirection)
                {
                    heldDirection = direction;
                    nextMoveTime = Time.unscaledTime + repeatDelay;
                    system.Move(direction);
                }
                else if (Time.unscaledTime >= nextMoveTime)
                {
                    nextMoveTime = Time.unscaledTime + 1f / inputActionsPerSecond;
                    system.Move(direction);
                }
            }
        }

        /// <summary>The stronger axis past half way gives the direction.</summary>
        private static MoveDirection Direction(float x, float y)
        {
            if (Mathf.Abs(x) < 0.5f && Mathf.Abs(y) < 0.5f)
            {
                return MoveDirection.None;
            }
            if (Mathf.Abs(x) >= Mathf.Abs(y))
            {
                return x > 0 ? MoveDirection.Right : MoveDirection.Left;
            }
            return y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }
    }
}
