/*
 * Holds one passive war skill: language keys for its name and description, its type and category,
 * and an integer chance that is written into the localized description. Both constructors set
 * every field, and ToString maps the four listed passive types to fixed language keys, falling
 * back to the enum name for any other value.
 */
using UnityEngine;
using System;
using System.Text;

namespace Calberix.War
{
	[Serializable]
	public class PassiveTypeAndChance
	{
		public string				Name;
		public PassiveSkillType		Type;
		public SkillCategory		Category;
		public string				Description;
		public int					Chance;

		public PassiveTypeAndChance() {
			Name = string.Empty;
			Type = PassiveSkillType.Counter;
			Category = SkillCategory.Defensive;
			Description = string.Empty;
			Chance = 0;
		}

		public PassiveTypeAndChance(PassiveTypeAndChance passive) {
			this.Name = passive.Name;
			this.Type = passive.Type;
			this.Category = passive.Category;
			this.Description = passive.Description; 
			this.Chance = passive.Chance;
		}

		public string GetSkillName() {
			return CalberixBackend.Instance.GetLanguageData (Name, true);
		}

		public string GetDescription() {
			StringBuilder desc = new StringBuilder (CalberixBackend.Instance.GetLanguageData (Description, true), 500);
			// Every "<chance>" placeholder in the localized text is replaced, so with Chance 25
			// the text reads "25" at each one.
			desc.Replace ("<chance>", Chance.ToString ());
			return desc.ToString ();
		}

		public override string ToString () {
			switch (Type) {
			case PassiveSkillType.Counter:
				return CalberixBackend.Instance.GetLanguageData ("WS-01N", false);
			case PassiveSkillType.SPCharge:
				return CalberixBackend.Instance.GetLanguageData ("WS-02N", false);
			case PassiveSkillType.Evasion:
				return CalberixBackend.Instance.GetLanguageData ("WS-03N", false);
			case PassiveSkillType.Block:
				return CalberixBackend.Instance.GetLanguageData ("WS-04N", false);
			}
			return Type.ToString ();
		}
	}
}
