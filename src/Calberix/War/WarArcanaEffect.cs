/*
 * One arcana effect holds its type, the WarBuff it applies, a chance and a power, and the copy
 * constructor reuses the source's AppliedBuff object.
 */
using UnityEngine;
using System;

namespace Calberix.War
{
	[Serializable]
	public class WarArcanaEffect {
		public WarArcanaEffectType		type;
		public WarBuff					AppliedBuff;
		public float					chance;
		public int						power;

		public WarArcanaEffect() {
			type = WarArcanaEffectType.Burn;
			AppliedBuff = new WarBuff ();
			chance = 0;
			power = 0;
		}

		public WarArcanaEffect(WarArcanaEffect wae) {
			this.type = wae.type;
			this.AppliedBuff = wae.AppliedBuff;
			this.chance = wae.chance;
			this.power = wae.power;
		}
	}
}
