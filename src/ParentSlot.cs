/*
 * On disable, destroys every child object that holds a SetToParent component, inactive ones
 * included, so none remain for the next enable.
 */
using UnityEngine;

public class ParentSlot : MonoBehaviour
{
    public string ID;

    private void OnDisable()
    {
        SetToParent[] children = GetComponentsInChildren<SetToParent>(true);
        if (children != null)
        {
            for (int ix = 0; ix < children.Length; ix++)
            {
                Destroy(children[ix].gameObject);
            }
        }
    }
}
