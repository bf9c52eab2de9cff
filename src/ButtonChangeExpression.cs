/*
 * Debug panel for Live2D models. The IMGUI button loads the model named in the text field, using a
 * path from Initializer, and collects its motion group names. Those names are drawn as a grid of
 * buttons, and each button force-plays its motion. Clicking the GUITexture starts the selected
 * dialogue.
 */
using UnityEngine;

public class ButtonChangeExpression : MonoBehaviour 
{
	public InitDialoguerDouble Initializer;
	public DialoguerDialogues Dialogue;
	public LAppModelProxy SelectedLive2D;
	public string Live2DName;
	public int MotionPerRow = 5;
	private Rect tfPos = new Rect(0f, 20f, 200f, 20f);
	private Rect btnMotPos = new Rect(10f, 40f, 100f, 50f);
	private string[] Motions = new string[0];

	void Awake()
	{
		// The icon is a square of one fourteenth of the screen height, for example 77 pixels at
		// 1080.
		int px = (int)Screen.height / 14;

		Rect P = new Rect(0, 0, px, px);

		GetComponent<GUITexture>().pixelInset = P;
	}

	// Use this for initialization
	void Start () 
	{
	
	}

	void OnMouseUp()
	{
		CalberixUtility.StartDialogue((int)Dialogue);
	}

	void OnGUI()
	{
		if(GUILayout.Button("Activate Selected Live2D"))
		{
			SelectedLive2D.path = Initializer.GetPath(Live2DName);
			SelectedLive2D.Init();
			SelectedLive2D.SetVisible(true);
			Motions = SelectedLive2D.GetModel().ModelSetting.GetMotionGroupNames();
		}

		Live2DName = GUI.TextField(tfPos, Live2DName);

		if(Motions.Length > 0)
		{
			// The row count is the ceiling of motions over MotionPerRow. With 12 motions and 5 per
			// row that is 3 rows, and the break stops the last row after index 11.
			for(int i = 0; i < Mathf.CeilToInt((float)Motions.Length/(float)MotionPerRow); i++)
			{
				for(int j = 0; j < MotionPerRow; j++)
				{
					if(i*MotionPerRow + j >= Motions.Length)
						break;

					// Each button is offset by its column times the width and its row times the
					// height, plus 10 pixels.
					if(GUI.Button(new Rect(btnMotPos.x + (j*btnMotPos.width) + 10f, btnMotPos.y + (i*btnMotPos.height) + 10f, btnMotPos.width, btnMotPos.height), Motions[i*MotionPerRow + j]))
					{
						SelectedLive2D.GetModel().StartMotion(Motions[i*MotionPerRow + j], 0, LAppDefine.PRIORITY_FORCE);
					}
				}
			}
		}
	}
}
