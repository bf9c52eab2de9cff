namespace Calberix.War
{
    /// <summary>
    /// Dialoguer global booleans through which the war field tells a waiting scenario dialogue
    /// that something is over. Index 5 is the flag such a dialogue polls; the movement
    /// controller sets the same flag when a scripted move is done.
    /// </summary>
    public enum MessageListener
    {
        IsCameraPanningOver = 5
    }
}
