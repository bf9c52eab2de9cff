using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The amount picker shown beside an item while it is assigned to a member's command slot: left
/// and right change the amount between 1 and maxStack (0 when nothing can be assigned).
/// </summary>
public class SetAmountItemAssign : MonoBehaviour
{
	public Text AmountText;
	/// <summary>
	/// Seconds between two steps while the direction is held.
	/// </summary>
	public float StepDelay = 0.1f;

	[System.NonSerialized]
	public int maxStack;
	[System.NonSerialized]
	public int assignAmount;

	private float _SinceStep;

	/// <summary>
	/// Starts again at one, or at zero when maxStack is zero.
	/// </summary>
	public void Reset()
	{
		assignAmount = maxStack > 0 ? 1 : 0;
		_SinceStep = StepDelay;
		UpdateText();
	}

	void Update()
	{
		_SinceStep += Time.unscaledDeltaTime;
		if (_SinceStep < StepDelay)
		{
			return;
		}

		float horizontal = CalberixUtility.GetAxisRawHorizontal();
		if (horizontal > 0.5f && assignAmount < maxStack)
		{
			assignAmount++;
		}
		else if (horizontal < -0.5f && assignAmount > Mathf.Min(1, maxStack))
		{
			assignAmount--;
		}
		else
		{
			return;
		}
		_SinceStep = 0f;
		UpdateText();
	}

	void UpdateText()
	{
		if (AmountText)
		{
			AmountText.text = assignAmount.ToString();
		}
	}
}
