/*
 * Grants Exp to every member of the party list and adds the same amount once to the party's EXP
 * total.
 */
using UnityEngine;

public class AddExpEvent : MonoBehaviour 
{
	public int Exp;

	private void FireEvent()
	{
        Calberix.core.MainCharacter[] CharArray = PartyManager.Instance.CharacterParty.ToArray();

	    for (int i = 0; i < CharArray.Length; i++)
	    {
            CharArray[i].IncreaseEXP(Exp);
	    }

	    PartyManager.Instance.TotalEXP += Exp;
	}
}
