/*
 * Moves or turns the current player using a source transform or fixed values, and reports the
 * change through a LastPositionCheckEvent.
 */
using UnityEngine;

public class ApplyNewPosition : MonoBehaviour 
{

	public Transform SourceTransform;

	[Header("If not using gameobject transform")]
	public Vector3 NewPosition;
	public Vector3 NewRotation;

	public bool ChangePosition = true;
	public bool ChangeRotation = true;

	public void FireEvent()
	{
		Vector3 pos, rot;

		// An assigned SourceTransform takes precedence, and NewPosition and NewRotation are read
		// only when it is null.
		if(SourceTransform != null)
		{
			pos = SourceTransform.position;
			rot = SourceTransform.eulerAngles;
		}
		else
		{
			pos = NewPosition;
			rot = NewRotation;
		}
		
		// Only the case with both flags sets the player transform here. The single-flag cases just
		// raise the event, with true marking a position and false a rotation, and clearing both
		// flags does nothing.
		if(ChangePosition && ChangeRotation)
		{
			AreaController.Instance.CurrPlayer.transform.position = pos;
			AreaController.Instance.CurrPlayer.transform.rotation = Quaternion.Euler(rot);

		    EventManager.Instance.TriggerEvent(new LastPositionCheckEvent(pos, rot));
		}
		else if(ChangePosition)
		{
			EventManager.Instance.TriggerEvent(new LastPositionCheckEvent(true, pos));
		}
		else if(ChangeRotation)
		{
			EventManager.Instance.TriggerEvent(new LastPositionCheckEvent(false, rot));
		}

	}	
}
