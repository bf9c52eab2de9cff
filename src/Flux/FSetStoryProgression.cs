/*
 * Timeline event that writes story progression values into PartyModels.
 */
using UnityEngine;
using Flux;


namespace Flux
{
	[FEvent("Party/Set Story Progression Data")]
	public class FSetStoryProgression: FEvent
	{
		
		public Vector2Integer[] DataSet;
		
		protected override void OnTrigger(float timeSinceTrigger)
		{
			base.OnTrigger(timeSinceTrigger);

			for (int i = 0; i < DataSet.Length; i++)
			{
				// x is the slot and y the value, so (2, 5) stores 5 in PartyModels[2].
				PartyManager.Instance.StoryProgression.PartyModels[DataSet[i].x] = DataSet[i].y;
			}			
		}

	}
}
