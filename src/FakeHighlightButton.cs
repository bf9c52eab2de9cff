using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Hybrid class between button (can get event handler interface like onDeselect) with too much overhead
/// This class is useful if you need button behaviour but only change the individual graphic, nothing else.
/// Works with ChangeGraphicByEvent
/// </summary>
public class FakeHighlightButton : MonoBehaviour, IDeselectHandler
{
	public ChangeGraphicByEvent GraphicChanger;

	#region Button Event

	private bool _DetectingOnDeselect;

	/// <summary>
	/// Add Detector To launch OnDeselectAction
	/// </summary>
	public void AddDetector()
	{
		StartDetector();
	}

	/// <summary>
	/// Deselect handling is armed only until the end of the current frame, so only a deselect in
	/// that same frame runs the graphic change.
	/// </summary>
	private void StartDetector()
	{
		_DetectingOnDeselect = true;
		StartCoroutine(WaitToDeactivatingDetector());
	}

	private IEnumerator WaitToDeactivatingDetector()
	{
		yield return new WaitForEndOfFrame();
		_DetectingOnDeselect = false;

	}

	private void OnDeselectAction()
	{
		print("Success Detect OnDeselect");
		if (GraphicChanger)
		{
			GraphicChanger.ForceProcess();
		}
	}

	public void OnDeselect(BaseEventData eventData)
	{
		if (_DetectingOnDeselect)
		{
			OnDeselectAction();
		}
	}

	#endregion
}
