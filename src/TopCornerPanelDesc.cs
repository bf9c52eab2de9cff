/*
 * Data-only component with an index, name, description and two selection transforms.
 */
using UnityEngine;

public class TopCornerPanelDesc : MonoBehaviour
{
    public int Index;
    public string Name;
    public string Description;
    public Transform SelectedUI;
    public Transform SelectedParents;
}
