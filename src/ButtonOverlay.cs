/*
 * Holds scene references for a directional command overlay: four direction images, corner objects
 * and texts, a description panel, default sprites, and an array of main-panel button and label
 * pairs. It has no behaviour; other code reads and sets these fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MainPanelComponent
{
    public Button button;

    public Text text;
}

public class ButtonOverlay : MonoBehaviour
{
    public Image UpOverlay;
    public Image RightOverlay;
    public Image DownOverlay;
    public Image LeftOverlay;
    public GameObject DescriptionPanel;
    public Text Description;
    public Sprite DefaultTransparant;
    public GameObject SelectCommand;
    public Sprite DefaultAttack;
    public GameObject up;
    public GameObject right;
    public GameObject down;
    public GameObject left;
    public GameObject righttop;
    public GameObject lefttop;
    public GameObject ArcanaCommand;
    public GameObject SelectedCorner;
    public Text RightTopText;
    public Text LeftTopText;
    public MainPanelComponent[] MainPanelButton;                
}
