/*
 * Keeps exactly one of two blocker objects active: enabling shows CommandBlocker and hides
 * MagicBlocker, and SetFocusToCommand(true) swaps them.
 */
using Calberix.GameSettings;
using UnityEngine;

public class AssignGrimoireSetBlockers : MonoBehaviour
{
    public GameObject MagicBlocker;
    public GameObject CommandBlocker;

    private void OnEnable()
    {
        MagicBlocker.SetActive(false);
        CommandBlocker.SetActive(true);
    }

    public void SetFocusToCommand(bool val)
    {
        MagicBlocker.SetActive(val);
        CommandBlocker.SetActive(!val);
    }
}
