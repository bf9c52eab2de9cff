// Stand-in for TeamUtility.IO's UI input module. This is NOT that library: the game's scripts only
// look it up on the event system to read its repeat rate, so that is all it holds. UI events come
// from the scene's Rewired input module (Rewired.Integration.UnityUI.RewiredStandaloneInputModule).
using UnityEngine;

namespace TeamUtility.IO
{
    public class StandaloneInputModule : MonoBehaviour
    {
        /// <summary>How many moves a second a held direction repeats at.</summary>
        public float inputActionsPerSecond = 10f;
    }
}
