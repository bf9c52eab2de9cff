namespace Calberix.events
{
    /// <summary>
    /// Plays the named Animator state on every PlayerAnimation whose ActorID matches, on the given
    /// layer (-1 lets the Animator pick it), cross-fading or at once.
    /// </summary>
    public class PlayAnimationEvent : GameEvent
    {
        public string ActorID;
        public string Animation;
        public bool Crossfade;
        public int Layer;

        public PlayAnimationEvent(string actorID, string animation, bool crossfade, int layer = -1)
        {
            ActorID = actorID;
            Animation = animation;
            Crossfade = crossfade;
            Layer = layer;
        }
    }
}
