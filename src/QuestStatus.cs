/*
 * Quest progress states; NotActive is 0, so an unset status reads as not active.
 */
using UnityEngine;

public enum QuestStatus
{
    NotActive,
    OnProgress,
    Finished
}
