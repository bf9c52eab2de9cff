/*
 * Moves a RectTransform back and forth between its resting position and that position plus
 * AddLocalPosition. It uses DOTween tweens whose OnComplete callbacks start each other without
 * end. The resting position is read one frame after Start, and again on later enables if
 * CheckAnchorOnEnable is set. It is read in local or anchored space depending on UseAnchor.
 * _ThisTween holds the running leg so that OnDisable, Reset and Stop can kill it, and
 * _IsGoToTarget lets Resume continue in the same direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PingPongMoveOverTime : MonoBehaviour
{
	private RectTransform thisRT;
	public float Duration = 1.0f;
	public Vector3 AddLocalPosition;
	public bool UseAnchor;
	public bool IgnoreTime = true;

	private Vector3 NormalLocalPosition;
	private bool _IsGoToTarget;

	public bool CheckAnchorOnEnable = false;

	void Start()
	{
		thisRT = this.GetComponent<RectTransform>();

		// Reading the position a frame later records it after the first frame's updates.
		StartCoroutine(WaitUIReady());
	}

	private bool _FirstLaunch = true;

	void OnEnable()
	{
		// OnEnable runs before Start on the first enable, so that launch is left to Start.
		if (!_FirstLaunch)
		{
			//on Resume to normal position
			StartCoroutine(WaitUIReady());
		}
	}

	void OnDisable()
	{
		_ThisTween.Kill();
	}

	private IEnumerator WaitUIReady()
	{
		yield return null;//wait one frame

		if (_FirstLaunch || CheckAnchorOnEnable)
		{
			if (!UseAnchor)
			{
				NormalLocalPosition = thisRT.localPosition;
			}
			else
			{
				NormalLocalPosition = this.thisRT.anchoredPosition3D;
			}
			_FirstLaunch = false;
		}

		GoToTargetPos();
	}

	public void GoToTargetPos()
	{
		if (!UseAnchor)
		{
			// SetUpdate(true) makes the tween ignore Time.timeScale.
			_ThisTween = thisRT.DOLocalMove(NormalLocalPosition + AddLocalPosition, Duration).OnComplete(GoToNormalPos).SetUpdate(IgnoreTime);
		}
		else
		{
			_ThisTween = thisRT.DOAnchorPos3D(NormalLocalPosition + AddLocalPosition, Duration).OnComplete(GoToNormalPos).SetUpdate(IgnoreTime);
		}

		_IsGoToTarget = true;
	}

	public void GoToNormalPos()
	{
		if (!UseAnchor)
		{
			_ThisTween = thisRT.DOLocalMove(NormalLocalPosition, Duration).OnComplete(GoToTargetPos).SetUpdate(IgnoreTime);
		}
		else
		{
			_ThisTween = thisRT.DOAnchorPos3D(NormalLocalPosition, Duration).OnComplete(GoToTargetPos).SetUpdate(IgnoreTime);
		}

		_IsGoToTarget = false;
	}

	Tween _ThisTween;

	/// <summary>
	/// Kill and Reset
	/// </summary>
	public void Reset()
	{
		// The object cast compares the reference directly.
		if ((object)_ThisTween != null)
			_ThisTween.Kill();
		StartCoroutine(WaitUIReady());
	}

	/// <summary>
	/// Resume to last play
	/// </summary>
	public void Resume()
	{
		if (_IsGoToTarget)
		{
			GoToTargetPos();
		}
		else
		{
			GoToNormalPos();
		}
	}

	/// <summary>
	/// Stop
	/// </summary>
	/// <param name="stopImmediately"></param>
	public void Stop(bool stopImmediately)
	{
		if (stopImmediately)
		{
			if ((object)_ThisTween != null)
				_ThisTween.Kill();
		}
		else
		{
			StartCoroutine(WaitToStop());
		}
	}

	private IEnumerator WaitToStop()
	{
		// Waits for the leg running at call time to complete, then kills whatever tween _ThisTween
		// holds at that point.
		yield return _ThisTween.WaitForCompletion();
		if ((object)_ThisTween != null)
			_ThisTween.Kill();
	}

	public void MoveToNormalPos()
	{
		if (!UseAnchor)
		{
			// Snaps without tweening and leaves any running tween alive.
			thisRT.localPosition = NormalLocalPosition;
		}
		else
		{
			this.thisRT.anchoredPosition3D = NormalLocalPosition;
		}
	}

	public void MoveToEndPos()
	{
		if (!UseAnchor)
		{
			thisRT.localPosition = NormalLocalPosition + AddLocalPosition;
		}
		else
		{
			this.thisRT.anchoredPosition3D = NormalLocalPosition + AddLocalPosition;
		}
	}
}
