/*
 * Component that looks up a model's helper child transforms by name and reports whether any
 * required one is missing. Search must run first: it logs an error naming the object for each
 * helper it cannot find, and IsEmpty returns true while any of the four is still null.
 */
using UnityEngine;

public class BattleHelper : MonoBehaviour
{
    public Transform HitArea;
    public Transform HitRange;
    public Transform PointerFocus;
    public Transform InfoHelper;

    public Transform CameraInfoHelper;

    public Vector2 InfoSize = new Vector2(0.03f, 0.03f);

    public Vector3 PointerSize = new Vector3(1.4f, 1.4f, 1.4f);
    public Vector3 PointerLocalPosition = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Virtual so a subclass can look up more helpers. A helper that is not found leaves its field
    /// null, and the search carries on with the rest.
    /// </summary>
    public virtual void Search()
    {
        HitArea = transform.Search("HLP_Hit_Area");
        HitRange = transform.Search("HLP_Hit_Range");
        PointerFocus = transform.Search("HLP_Focus_Camera");
        InfoHelper = transform.Search("HLP_Info");

        if (HitArea == null)
        {
            Debug.LogError(gameObject.name + " Hit Area Not Found!");
        }

        if (HitRange == null)
        {
            Debug.LogError(gameObject.name + " Hit Range Not Found!");
        }

        if (PointerFocus == null)
        {
            Debug.LogError(gameObject.name + " Focus Helper Not Found!");
        }

        if (InfoHelper == null)
        {
            Debug.LogError(gameObject.name + " Info Helper Not Found!");
        }
    }

    public virtual bool IsEmpty()
    {
        if (HitArea == null ||
            HitRange == null ||
            PointerFocus == null ||
            InfoHelper == null)
        {
            return true;
        }
        return false;
    }
}
