using UnityEngine;

namespace Calberix.database
{
    /// <summary>
    /// Writes the database tools' notes to the console.
    /// </summary>
    public static class Logger
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }
    }
}
