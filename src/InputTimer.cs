using UnityEngine;

/// <summary>
/// Values for manage time between 2 input on UI Selectable Object,
/// SelectableData need InputTimer value to force
/// </summary>
public class InputTimer
{
	/// <summary>
	/// Orientation
	/// </summary>
	private BaseEnum.Orientation _Orientation;
	/// <summary>
	/// Input was Alive ?
	/// </summary>
	private bool _Allow;

	/// <summary>
	/// Input Value
	/// </summary>
	private float _Input;

	/// <summary>
	/// Check if input more than 0 then true, if input less than 0 then false
	/// </summary>
	private bool _IsInputPositive;

	/// <summary>
	/// Time between 2 input
	/// </summary>
	private float _DefaultActionTime;

	/// <summary>
	/// Time between 2 input Action Alive but will change based on holding time limit
	/// </summary>
	private float _ActionTime;

	/// <summary>
	/// Time value for force if more than limit
	/// </summary>
	private float _ThresholdTime;

	private float _Time;

	private bool _InFastInput;

	/// <summary>
	/// Tolerance Axis Input For forcing to change to keypad mode
	/// </summary>
	private float _ToleranceInput;

	public InputTimer(BaseEnum.Orientation orientation, float inputActionPerSecond)
	{
		_ToleranceInput = .25f;

		_Orientation = orientation;
		// For example, 5 actions per second gives 0.2 s between repeats.
		_DefaultActionTime = 1f / inputActionPerSecond;
		ResetTime();
	}

	public bool IsAllowed
	{
		get { return _Allow; }
	}

	public void ResetTime()
	{
		_ThresholdTime = _DefaultActionTime;
		_ActionTime = _ThresholdTime; ;

		_Time = _ActionTime;
		_InFastInput = false;
	}

	public void ScanInput()
	{
		//for player only
		if (_Orientation == BaseEnum.Orientation.Horizontal)
		{
			_Input = CalberixUtility.GetAxisRawHorizontal();
		}
		else if (_Orientation == BaseEnum.Orientation.Vertical)
		{
			_Input = CalberixUtility.GetAxisRawVertical();
		}

		// Input within the tolerance band counts as released and resets the timer.
		if (_Input > _ToleranceInput || _Input < -_ToleranceInput)
		{
			_Time += Time.unscaledDeltaTime;

			// _Time starts equal to _ActionTime, so the first frame of a press is allowed at once.
			if (_Time < _ActionTime)
			{
				_Allow = false;
			}
			else
			{
				_Allow = true;

				// Each allowed action moves the next deadline one threshold later.
				_ActionTime += _ThresholdTime;

				// After about ten repeats the interval drops to a third; _InFastInput keeps this
				// from happening twice.
				if (_ActionTime >= _ThresholdTime * 10f && !_InFastInput)
				{
					_ThresholdTime /= 3f;
					_InFastInput = true;
				}
			}
		}
		else
		{
			_Allow = false;
			ResetTime();
		}
	}

	public float GetInput()
	{
		return _Input;
	}

	public void SetToleranceInputValue(float tol)
	{
		// Sign is dropped and the value kept in 0..1.
		_ToleranceInput = Mathf.Clamp(Mathf.Abs(tol), 0, 1);
	}
}
