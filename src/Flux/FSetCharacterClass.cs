/*
 * Timeline event that sets the class level of listed characters. Each ID is looked up in the
 * active party first and then among reserve characters, and IDs found in neither are skipped.
 */
using System;
using UnityEngine;
using Flux;


namespace Flux
{
	[FEvent("Party/Set Character Class")]
	public class FSetCharacterClass: FEvent
	{

		[Serializable]
		public struct CharacterClassSet
		{
			public string ID;
			public int NewClassLevel;
		}

		public CharacterClassSet[] CharacterClass;
		
		protected override void OnTrigger(float timeSinceTrigger)
		{
			base.OnTrigger(timeSinceTrigger);

		    for (int i = 0; i < CharacterClass.Length; i++)
		    {
                var theCharacter = PartyManager.Instance.GetCharacter(CharacterClass[i].ID);

                if (theCharacter == null)
                {
                    theCharacter = PartyManager.Instance.GetReserveCharacter(CharacterClass[i].ID);
                }
                
                if (theCharacter != null)
                {
                    theCharacter.ChangeClassLevel(CharacterClass[i].NewClassLevel);

                    // Character ID "0" also sets the inventory weight limit. Its ClassLevel, read
                    // after the change, picks a constant, so a level of 3 reads "WeightLevel_3",
                    // and the result is truncated to int.
                    if (theCharacter._ID == "0")
                    {
                        PartyManager.Instance.Inventory.MaxWeight = (int) CalberixBackend.Instance.GetConstantValueFormula(
                            "WeightLevel_" + theCharacter.ClassLevel);
                    }
                }                              
		    }
		}

	}
}
