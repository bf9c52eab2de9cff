/*
 * Serializable holder for the 6 by 14 controller string grid that DefaultController loads.
 */
using UnityEngine;

[System.Serializable]
public class ControllerSaveClass
{
    public string[,] Controller = new string[6, 14];

    public ControllerSaveClass()
    {
        Controller = new string[6, 14];
    }
}
