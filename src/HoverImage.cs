/*
 * Positions a highlight image either at a fixed column offset or over a remembered RectTransform,
 * which it applies again on each enable.
 */
using UnityEngine;

public class HoverImage : MonoBehaviour
{
	public float HeightAddition;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnEnable()
	{
		if (_RefRT != null)
		{
			UpdatePosition(_RefRT);
		}
	}

	public void UpdatePosition(int row, int col)
	{
		gameObject.SetActive(true);
		var rt = GetComponent<RectTransform>();

		// For example, column 1 gives x = 100 and column 2 gives x = -140.
		float x = (340 - (col * 240));
		float y = 0;

		rt.anchoredPosition = new Vector2(x, y);
	}

	private RectTransform _RefRT;

	public void UpdatePosition(RectTransform refPosition)
	{
		gameObject.SetActive(true);

		_RefRT = refPosition;
		var rt = GetComponent<RectTransform>();

		float x = refPosition.position.x;
		float y = refPosition.position.y;

		// Casting to Vector2 drops the reference's z, so the image is placed at z = 0.
		rt.position = (Vector2)refPosition.position;
	}
}
