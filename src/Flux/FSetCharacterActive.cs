/*
 * Timeline event that marks each listed character ID as active or non-active in the party,
 * depending on SetActive.
 */
using UnityEngine;
using Flux;


namespace Flux
{
	[FEvent("Party/Set Character Active")]
	public class FSetCharacterActive: FEvent
	{
		public string[] playerID;
		public bool SetActive;
		
		protected override void OnTrigger(float timeSinceTrigger)
		{
			// An empty playerID array leaves the party unchanged.
			for (int i = 0; i < playerID.Length; i++)
			{
				if (SetActive)
				{
					PartyManager.Instance.SetCharacterActive(playerID[i]);
				}
				else
				{
					PartyManager.Instance.SetCharacterNonActive(playerID[i]);
				}
			}			
		}

    }
}
