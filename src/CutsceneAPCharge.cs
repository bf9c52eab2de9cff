/*
 * Joins each pair as "x_y", comma-separated (pairs a/3 and b/5 give "a_3,b_5"), and passes the
 * string to CalberixSharedEvents.SetAP.
 */
using UnityEngine;

public class CutsceneAPCharge : MonoBehaviour
{
    public VectorStringInteger[] IdApChargePair;

    public void FireEvent()
    {
        string IdApString = string.Empty;
        for (int i = 0; i < IdApChargePair.Length; ++i)
        {
            if (i > 0)
                IdApString += ',';

            IdApString += IdApChargePair[i].x + "_" + IdApChargePair[i].y;
        }

        CalberixSharedEvents.SetAP(IdApString);
    }
}
