/*
 * Applies the default game settings once, when its object starts.
 */
using UnityEngine;

public class SoundDefaultSetter : MonoBehaviour
{
    private void Start()
    {
		GameSetting.DefaultSetting();
    }
}
