/*
 * Scrolls a background texture sideways with the player's position on screen. Each frame the
 * player's screen position, normalized to 0–1, is mapped linearly from the minMaxScreen range onto
 * the minMaxOffset range, clamped, and applied as the material's _MainTex offset. playerScreenPos
 * exposes that normalized position.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour {
	public Camera cam;
	public Vector2 minMaxOffsetX;
	public Vector2 minMaxOffsetY;
	public Vector2 minMaxScreenHorizontal;
	public Vector2 minMaxScreenVertical;
	public Vector3 playerScreenPos;
	
	GameObject player;
	Material mat;

	float rangeHorizontal;
	float rangeOffsetX;
	float rangeVertical;
	float rangeOffsetY;

	float playerOnScreenPosX;
	float playerOnScreenPosY;

	float x; 
	float y;

	void Start()
	{
		player = GameObject.Find("PartyLeader");
		// Renderer.material gives this renderer its own material instance, so the offset doesn't
		// change other renderers that share the material.
		mat = GetComponent<Renderer>().material;

		// In each Vector2, x is the minimum and y is the maximum.
		rangeHorizontal = minMaxScreenHorizontal.y - minMaxScreenHorizontal.x;
		rangeOffsetX = minMaxOffsetX.y - minMaxOffsetX.x;

		rangeVertical = minMaxScreenVertical.y - minMaxScreenVertical.x;
		rangeOffsetY = minMaxOffsetY.y - minMaxOffsetY.x;
	}
	
	void Update()
	{
		playerOnScreenPosX = cam.WorldToScreenPoint(player.transform.position).x/Screen.width;
		playerOnScreenPosY = cam.WorldToScreenPoint(player.transform.position).y/Screen.height;

		// For example, a screen range of 0.2–0.8 and an offset range of 0–0.5 with the player at
		// half the screen width give (0.3 / 0.6) × 0.5 = 0.25.
		x = ((playerOnScreenPosX - minMaxScreenHorizontal.x)/rangeHorizontal) * rangeOffsetX + minMaxOffsetX.x;
		y = ((playerOnScreenPosY - minMaxScreenVertical.x)/rangeVertical) * rangeOffsetY + minMaxOffsetY.x;

		// Outside the screen range, the offset holds at its nearest limit.
		x = Mathf.Clamp(x, minMaxOffsetX.x, minMaxOffsetX.y);
		y = Mathf.Clamp(y, minMaxOffsetY.x, minMaxOffsetY.y);

		mat.SetTextureOffset("_MainTex", new Vector2(x, 0));

		playerScreenPos = cam.WorldToScreenPoint(player.transform.position);
		// z stays in world units, as the distance from the camera.
		playerScreenPos = new Vector3(playerScreenPos.x/Screen.width, playerScreenPos.y/Screen.height, playerScreenPos.z);
	}
}
