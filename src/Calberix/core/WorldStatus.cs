using Calberix.core;
using Calberix.database;

namespace Calberix.core
{
    /// <summary>
    /// Data of status
    /// </summary>
    public class WorldStatus
    {
        /// <summary>
        /// Attribute value status 
        /// </summary> 
        public MiscAttribute Attribute;
        /// <summary>
        /// Value (amount +, amount -)
        /// </summary>
        public int Value;
        /// <summary>
        /// Duration of the status (in steps)
        /// </summary>
        public int Duration;
        /// <summary>
        /// Default constructor
        /// </summary> 
        public WorldStatus()
        { }
    }
}
