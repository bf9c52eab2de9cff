/// <summary>
/// Serializable pair of a level and a point count, with no behaviour of its own.
/// </summary>
[System.Serializable]
public class AttributePoint
{
	public int Level;
	public int Point;
}
