// Stand-in for the RAIN AI library's rig, AI, working memory and mind (RAIN.Core, RAIN.Memory, RAIN.Minds).
// It is not the RAIN library. There are no behaviour trees here: the rig keeps the working memory that the
// game writes (and that a tree would read), and the mind's restart has nothing to restart.
using System.Collections.Generic;
using RAIN.Memory;
using RAIN.Minds;
using UnityEngine;

namespace RAIN.Core
{
    public class AIRig : MonoBehaviour
    {
        private AI _ai;

        public AI AI
        {
            get
            {
                if (_ai == null)
                {
                    _ai = new AI();
                }
                return _ai;
            }
        }
    }

    public class AI
    {
        private readonly RAINMemory _workingMemory = new RAINMemory();
        private readonly RAINMind _mind = new RAINMind();

        public RAINMemory WorkingMemory
        {
            get { return _workingMemory; }
        }

        public RAINMind Mind
        {
            get { return _mind; }
        }
    }
}

namespace RAIN.Memory
{
    /// <summary>Named values that the AI's behaviour reads.</summary>
    public class RAINMemory
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public void SetItem<T>(string name, T value)
        {
            items[name] = value;
        }
    }
}

namespace RAIN.Minds
{
    public class RAINMind
    {
        /// <summary>Restarts the mind's behaviour; the stand-in runs no behaviour tree, so there is nothing to restart.</summary>
        public void AIInit()
        {
        }
    }
}
