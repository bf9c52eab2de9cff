/*
 * Billboard render modes: normal, horizontal or vertical, with Normal as the default.
 */
using UnityEngine;

public enum RenderBillBoardType
{
    Normal,
    Horizontal,
    Vertical
}
