/*
 * Holds inspector-set data for one command entry: index, name, description, selection parent and
 * icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPanelDesc : MonoBehaviour
{
    public int Index;
    public string Name;
    public string Description;
    public Transform SelectedParents;
    public Sprite DefaultIcon;
    public Sprite SelectedIcon;
    public Image CommandIcon;
}
