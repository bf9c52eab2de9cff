/*
 * Arranges a ring of buttons into five slots centred on a selected option, wrapping around the
 * ends of the list and enlarging the centre option.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RevolvingOptions : MonoBehaviour
{


    public List<Button> Options;
    public List<Transform> Slots;

    int highlightedOptionsIdx = 0;

    /// <summary>
    /// Slot 2 is the centre: with 6 options and selectedIdx 0, slots 0 to 4 receive options 4, 5,
    /// 0, 1 and 2. It needs at least five options and five slots.
    /// </summary>
    public void ImmediatelySetMiddle(int selectedIdx)
    {
        Options[revolvedIndex(selectedIdx, -2)].transform.SetParent(Slots[0]);
        Options[revolvedIndex(selectedIdx, -1)].transform.SetParent(Slots[1]);
        Options[selectedIdx].transform.SetParent(Slots[2]);
        Options[revolvedIndex(selectedIdx, +1)].transform.SetParent(Slots[3]);
        Options[revolvedIndex(selectedIdx, +2)].transform.SetParent(Slots[4]);

        for (int i = 0; i < Options.Count; i++)
        {
            Options[i].transform.localPosition = Vector2.zero;
            if (i == selectedIdx)
                Options[i].transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            else
                Options[i].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Wraps by one list length only, so delta must lie within ±Options.Count.
    /// </summary>
    int revolvedIndex (int reference, int delta)
    {
        int result = reference + delta;
        if (result < 0) return result+Options.Count;
        if(result>Options.Count-1) return result-Options.Count;
        return result;
    }

    private void CopyButtonAndHide()
    {
    }
}
