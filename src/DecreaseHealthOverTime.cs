/*
 * Poisons the whole party on a timer. After initialCooldown seconds, and then every nextCooldown
 * seconds, each member loses decreasePercentage of their max health, unless the area reports that
 * the player is inside a heal point.
 */
using UnityEngine;

public class DecreaseHealthOverTime : MonoBehaviour {
	[SerializeField] float initialCooldown = 20.0f;
	[SerializeField] float nextCooldown = 10.0f;
	[SerializeField] float decreasePercentage = 1f;

	void OnEnable () {
		InvokeRepeating("DecreaseHealth", initialCooldown, nextCooldown);
	}

	void DecreaseHealth()
	{
        if (AreaController.Instance.insideHealPoint == false)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.Poisoned);
            var party = PartyManager.Instance.CharacterParty;

            EventManager.Instance.TriggerEvent(new PoisonEvent());
            for (int i = 0; i < party.Count; i++)
            {
                var maxH = party[i].GetHealth().MaxValue;
                // For example, MaxValue 250 with decreasePercentage 1 gives 2.5 per tick.
                var decreaseValue = maxH * (decreasePercentage / 100);

                party[i].GetHealth().Decrease(decreaseValue);
				// Poison never takes health below 1: any value at or under 1 is set back to
				// exactly 1.
				if (party[i].GetHealth().Value <= 1)
				{
					party[i].GetHealth().ChangeCurrentValue(1);
				}
			}
        }
	} 

	void OnDisable()
	{
		// Re-enabling schedules the ticks again from scratch, so the full initial delay applies
		// again.
		CancelInvoke();
	}
}
