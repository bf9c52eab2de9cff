using UnityEngine;

/// <summary>
/// A radar (spider) graph of the five attributes. Each district is an axis starting straight up and
/// going round clockwise; a value lies on its axis at value / maxValue of Radius from the centre.
/// UpdateGraph works out the corner points of the value polygon, which the graph's shape follows.
/// </summary>
public class RadarGraphUI : MonoBehaviour
{
	public const int DistrictCount = 5;

	public float Radius = 100f;

	[System.NonSerialized]
	public int[] districtValue = new int[DistrictCount];

	[System.NonSerialized]
	public float maxValue = 20f;

	private Vector2[] _Points = new Vector2[DistrictCount];
	private bool _IsReady;

	public bool IsReady
	{
		get { return _IsReady; }
	}

	/// <summary>
	/// Corner points of the value polygon, relative to the graph's centre.
	/// </summary>
	public Vector2[] Points
	{
		get { return _Points; }
	}

	public void Init()
	{
		if (districtValue == null || districtValue.Length != DistrictCount)
		{
			districtValue = new int[DistrictCount];
		}
		_Points = new Vector2[DistrictCount];
		_IsReady = true;
	}

	/// <summary>
	/// Values are clamped between the centre and the rim.
	/// </summary>
	public void UpdateGraph()
	{
		if (!_IsReady)
		{
			Init();
		}

		for (int i = 0; i < DistrictCount; i++)
		{
			float ratio = maxValue > 0f ? Mathf.Clamp01(districtValue[i] / maxValue) : 0f;
			float angle = Mathf.PI / 2f - i * 2f * Mathf.PI / DistrictCount;
			_Points[i] = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * (ratio * Radius);
		}
	}
}
