/*
 * Base for interaction triggers, with an empty virtual RemoveListener that subclasses such as
 * FallTrigger override to drop their event subscriptions.
 */
using UnityEngine;

public class InteractionTrigger : WorldTrigger
{
    public virtual void RemoveListener()
    {
    }
}
