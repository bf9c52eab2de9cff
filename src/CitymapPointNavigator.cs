/*
 * Rebuilds a button's explicit keyboard links from four ordered candidate lists, picking in each
 * direction the first candidate that is currently active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class CitymapPointNavigator : MonoBehaviour
{
    public Selectable[] Up;
    public Selectable[] Down;
    public Selectable[] Right;
    public Selectable[] Left;

    /// <summary>
    /// Returns null when no candidate is active, which leaves that direction with no target.
    /// </summary>
    private Selectable GetSelectable(Selectable[] selectable)
    {
        for (int i = 0; i < selectable.Length; i++)
        {
            if (selectable[i].gameObject.activeInHierarchy == true)
            {
                return selectable[i];
            }
        }

        return null;
    }

    public void SetNavigation()
    {
        Button button = GetComponent<Button>();
        var nav = button.navigation;
        nav.mode = Navigation.Mode.Explicit;

        nav.selectOnUp = GetSelectable(Up);
        nav.selectOnDown = GetSelectable(Down);
        nav.selectOnRight = GetSelectable(Right);
        nav.selectOnLeft = GetSelectable(Left);

        button.navigation = nav;
    }
}
