/*
 * Parses a CutsceneFX name from the metadata string and plays that effect through WwiseManager.
 */
using UnityEngine;

public class SFXEventListener : MonoBehaviour {
    public void PlayBattleSFX(string metadata)
    {
        object temp = System.Enum.Parse(typeof(WwiseManager.CutsceneFX), metadata);

        WwiseManager.CutsceneFX SFX = (WwiseManager.CutsceneFX)(int)(temp);

        WwiseManager.Instance.PlaySFX(SFX);
    }
}
