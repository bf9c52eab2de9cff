/*
 * Colors a ring of element boxes for one character. On first use each box gets the colors and one
 * element; after that each call compares every box's element with the character's Stronger and
 * Weakness.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Calberix.core;

public class ElementCircleImageHandler : MonoBehaviour {
    [SerializeField]
    private Color StrongerColor = new Color(1, 0, 0, 1); //Red
    [SerializeField]
    private Color WeakerColor = new Color(0, 0, 1, 1); //Blue
    [SerializeField]
    private Color NeutralColor = new Color(1, 1, 1, 1); //White

    public Calberix.UI.CharacterTypeBox[] _ElementBox;
    /// <summary>
    /// Public, so clearing it makes the next DefineElementCircle call reassign colors and elements.
    /// </summary>
    public bool _Init = false;

    private void Initiate()
    {
        for (int a = 0; a < _ElementBox.Length; a++)
        {
            _ElementBox[a].StrongColor = StrongerColor;
            _ElementBox[a].WeakColor = WeakerColor;
            _ElementBox[a].NeutralColor = NeutralColor;
        }
        int count = 0;
        // Elements are handed out in enum order with None skipped; the array needs at least as
        // many boxes as non-None elements.
        foreach (Element type in Enum.GetValues(typeof(Element)))
        {
            if (type == Element.None) { continue; }
            _ElementBox[count].SetType(type);
            count++;
        }
        _Init = true;
    }

    public void DefineElementCircle(CharacterElement element)
    {
        if (!_Init) { Initiate(); }
        for (int a = 0; a < _ElementBox.Length; a++)
        {
            // The cast requires every box to be an ElementBox.
            var ele = (Calberix.UI.ElementBox)_ElementBox[a];
            if (ele.ThisElement != element.Stronger && ele.ThisElement != element.Weakness)
            {
                _ElementBox[a].SetNeutral();
            }
            else if (ele.ThisElement == element.Stronger && ele.ThisElement != element.Weakness)
            {
                _ElementBox[a].SetStrong();
            }
            else if (ele.ThisElement != element.Stronger && ele.ThisElement == element.Weakness)
            {
                _ElementBox[a].SetWeak();
            }
            else
            {
                _ElementBox[a].SetStrongWeak();
            }
        }
    }
}
