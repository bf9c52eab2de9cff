/*
 * Sets PointerImage as the cursor once at start, with its hotspot at the texture's top-left
 * corner.
 */
using UnityEngine;

public class MousePointerScript : MonoBehaviour 
{
	public Texture2D PointerImage;
	bool MouseSupportPrevValue;

	void Start () 
	{
		Cursor.SetCursor (PointerImage, Vector2.zero, CursorMode.Auto);
	}
}
