// Stand-in for uSequencer's event attributes (WellFired namespace). It is not the uSequencer library.
using System;

namespace WellFired
{
    /// <summary>The editor menu path of an event class; kept for reading only.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class USequencerEventAttribute : Attribute
    {
        public string EventPath;

        public USequencerEventAttribute(string eventPath)
        {
            EventPath = eventPath;
        }
    }

    /// <summary>The name an event shows on its timeline; kept for reading only.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class USequencerFriendlyNameAttribute : Attribute
    {
        public string FriendlyName;

        public USequencerFriendlyNameAttribute(string friendlyName)
        {
            FriendlyName = friendlyName;
        }
    }
}
