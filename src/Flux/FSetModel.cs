/*
 * Timeline event that raises one ChangeModelEvent per entry in Sets, carrying the model ID and new
 * model type for listeners to apply.
 */
using System;
using UnityEngine;
using Flux;


namespace Flux
{
	[FEvent("Party/Set Character Model")]
	public class FSetModel: FEvent
	{

		[Serializable]
		public struct ModelSet
		{
			public string ModelID;
			public int NewModelType;
		}

		public ModelSet[] Sets;
		
		protected override void OnTrigger(float timeSinceTrigger)
		{
			base.OnTrigger(timeSinceTrigger);

			// Events go out in array order.
			for (int i = 0; i < Sets.Length; i++)
			{
				EventManager.Instance.TriggerEvent(new ChangeModelEvent(Sets[i].ModelID, Sets[i].NewModelType));
			}			
		}

	}
}
