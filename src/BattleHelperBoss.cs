/*
 * Boss variant of the helper lookup that also finds the camera preview and death cinematic
 * helpers, and logs an error for each of the six that is not found.
 */
using UnityEngine;

public class BattleHelperBoss : BattleHelper
{
    public Transform PreviewAnimation;
    public Transform DeadCinematic;

    /// <summary>
    /// Repeats the base lookups instead of calling base.Search, so any change to the base helper
    /// names needs the same change here.
    /// </summary>
    public override void Search()
    {
        HitArea = transform.Search("HLP_Hit_Area");
        HitRange = transform.Search("HLP_Hit_Range");
        PointerFocus = transform.Search("HLP_Focus_Camera");
        InfoHelper = transform.Search("HLP_Info");
        PreviewAnimation = transform.Search("HLP_Camera_Preview");
        DeadCinematic = transform.Search("HLP_Camera_Dead");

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

        if(PreviewAnimation == null) {
            Debug.LogError(gameObject.name + " Preview Helper Not Found!");
}

        if (DeadCinematic == null)
        {
            Debug.LogError(gameObject.name + " Cinematic Helper Not Found!");
        }
    }

    /// <summary>
    /// Reports missing when any of the four base helpers or PreviewAnimation is null. DeadCinematic
    /// is looked up and logged in Search but does not affect this result.
    /// </summary>
    public override bool IsEmpty()
    {
        if (HitArea == null ||
            HitRange == null ||
            PointerFocus == null ||
            InfoHelper == null ||
            PreviewAnimation == null)
        {
            return true;
        }
        return false;
    }
}
