/*
 * Plays ArcanaFX sounds by looking each one up in ArcanaFXDictionary and passing the result to the
 * other PlaySFX overloads.
 */
using UnityEngine;

public partial class WwiseManager : MonoBehaviour {

    public uint SearchStopBattleFX(WwiseManager.BattleFX f)
    {
        return 0u;
    }
	public void PlaySFX(WwiseManager.ArcanaFX f){
		PlaySFX (ArcanaFXDictionary [f]);
	}
	/// <summary>
	/// Does the same lookup, and also forwards g.
	/// </summary>
	public void PlaySFX(WwiseManager.ArcanaFX f, GameObject g){
		PlaySFX(ArcanaFXDictionary[f], g);
	}
	public void StopSFX( WwiseManager.ArcanaFX f ){
	}
}
