/*
 * Lets other components end the current turn through the ArcheryGame singleton.
 */
using UnityEngine;

public class ArcheryOnTimeEnd : MonoBehaviour
{
    public void OnTimeEndArcheryBar()
    {
        ArcheryGame.Instance.OnChangedTurn();
    }
}
