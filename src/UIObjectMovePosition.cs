using UnityEngine;
using DG.Tweening;

/// <summary>
/// Slides a UI object between its normal place and its end place. There is one pair of places per
/// layout; the current layout is chosen by index (for instance 0 without and 1 with an extra value
/// shown beside it).
/// </summary>
public class UIObjectMovePosition : MonoBehaviour
{
	public Vector3[] NormalPositions = new Vector3[0];
	public Vector3[] EndPositions = new Vector3[0];
	public float Duration = 0.2f;

	private int _CurrentIndexNormalPosition;
	private Tween _Tween;

	public int CurrentIndexNormalPosition
	{
		get { return _CurrentIndexNormalPosition; }
	}

	/// <summary>
	/// An index outside the layouts is ignored.
	/// </summary>
	public void SetNormalPositionIndex(int index)
	{
		if (index < 0 || index >= NormalPositions.Length)
		{
			return;
		}
		_CurrentIndexNormalPosition = index;
	}

	public void GoToNormalPos()
	{
		if (_CurrentIndexNormalPosition < NormalPositions.Length)
		{
			MoveTo(NormalPositions[_CurrentIndexNormalPosition]);
		}
	}

	public void GoToEndPos()
	{
		if (_CurrentIndexNormalPosition < EndPositions.Length)
		{
			MoveTo(EndPositions[_CurrentIndexNormalPosition]);
		}
	}

	void MoveTo(Vector3 target)
	{
		if (_Tween != null)
		{
			_Tween.Kill();
		}
		// The menus run while time is stopped, so the slide ignores the time scale.
		_Tween = transform.DOLocalMove(target, Duration).SetUpdate(true);
	}
}
