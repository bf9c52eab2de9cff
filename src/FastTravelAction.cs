/*
 * Holds a FastTravelAttribute passed to its constructor and exposes it as a settable property.
 */
using UnityEngine;

public class FastTravelAction : MonoBehaviour {

    public FastTravelAction(FastTravelAttribute fta)
    {
        this.FastTravelAttribute = fta;
    }
    public FastTravelAttribute FastTravelAttribute { get; set; }

    public void DoFastTravel()
    {
    }
}
