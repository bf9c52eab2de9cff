/*
 * Moves a cloud sprite sideways or diagonally at a random speed drawn from MinMaxSpeed. Once the
 * sprite fully leaves the cloudArea collider's bounds, it is placed just beyond the opposite edge
 * and given a new speed. The sprite's bounds from Awake and the area's bounds decide when it
 * wraps.
 */
using Calberix;
using UnityEngine;

public class CloudMovement : MonoBehaviour
{
	public BoxCollider cloudArea;

	private SpriteRenderer cloudSprite;

	public Vector2 MinMaxSpeed;

	private float speed;

	public bool diagonalMove;

	public float direction = -1f;

	private void Awake()
	{
		cloudSprite = GetComponent<SpriteRenderer>();
	}

	private void Start()
	{
		speed = CalberixUtility.Random(MinMaxSpeed.x, MinMaxSpeed.y);
		// Any direction other than 1 or -1, such as 0 or 0.5, is forced to 1.
		if (direction != 1f && direction != -1f)
		{
			direction = 1f;
		}
	}

	private void Update()
	{
		if (diagonalMove)
		{
			// The y step has the opposite sign to the x step, so direction -1 moves left and up,
			// and direction 1 moves right and down.
			base.transform.Translate(direction * speed * Time.deltaTime, direction * (0f - speed) * Time.deltaTime, 0f);
		}
		else
		{
			base.transform.Translate(direction * speed * Time.deltaTime, 0f, 0f);
		}
		if (direction < 0f)
		{
			if (diagonalMove)
			{
				// Leftward diagonal clouds wrap once their bottom passes the area's top, and
				// re-enter at the right edge, half a sprite height below the area's bottom.
				if (cloudSprite.bounds.min.y > cloudArea.bounds.max.y)
				{
					base.transform.localPosition = new Vector3(cloudArea.bounds.max.x, cloudArea.bounds.min.y - cloudSprite.bounds.extents.y, base.transform.localPosition.z);
					speed = CalberixUtility.Random(MinMaxSpeed.x, MinMaxSpeed.y);
				}
			}
			else if (cloudSprite.bounds.max.x < cloudArea.bounds.min.x)
			{
				// Offsetting by extents.x puts the sprite's left edge on the area's right edge, so
				// it slides back in from fully outside.
				base.transform.localPosition = new Vector3(cloudArea.bounds.max.x + cloudSprite.bounds.extents.x, base.transform.localPosition.y, base.transform.localPosition.z);
				speed = CalberixUtility.Random(MinMaxSpeed.x, MinMaxSpeed.y);
			}
		}
		else if (diagonalMove)
		{
			// Rightward diagonal clouds wrap once their top drops below the area's bottom, and
			// re-enter at the left edge above the area's top.
			if (cloudSprite.bounds.max.y < cloudArea.bounds.min.y)
			{
				base.transform.localPosition = new Vector3(cloudArea.bounds.min.x, cloudArea.bounds.max.y + cloudSprite.bounds.extents.y, base.transform.localPosition.z);
				speed = CalberixUtility.Random(MinMaxSpeed.x, MinMaxSpeed.y);
			}
		}
		else if (cloudSprite.bounds.min.x > cloudArea.bounds.max.x)
		{
			base.transform.localPosition = new Vector3(cloudArea.bounds.min.x - cloudSprite.bounds.extents.x, base.transform.localPosition.y, base.transform.localPosition.z);
			speed = CalberixUtility.Random(MinMaxSpeed.x, MinMaxSpeed.y);
		}
	}
}
