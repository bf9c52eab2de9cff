/*
 * Builds default names for attack magic: the element picks a table of four base names, the damage
 * modifier picks the entry, and the target type adds a suffix. For example, Fire with damage 2.6
 * and Row targeting gives "Tinesaigh Slash". Elements without a table give "Ruin " plus the
 * suffix.
 */
using UnityEngine;

public class GenerateMagicName : MonoBehaviour {
	private static string[] fireMagicName = {
		"Tine",
		"Tinemor",
		"Tinesaigh",
		"Tinelast"
	};

	private static string[] earthMagicName = {
		"Talamh",
		"Talamhor",
		"Talamhsaigh",
		"Talamhlast"
	};

	private static string[] waterMagicName = {
		"Uisce",
		"Uiscemor",
		"Uiscesaigh",
		"Uiscelast"
	};

	private static string[] lightningMagicName = {
		"Tintre",
		"Tintremor",
		"Tintresaigh",
		"Tintresaigh"
	};

	private static string[] lightMagicName = {
		"Solas",
		"Solamor",
		"Solasaigh",
		"Solaslast"
	};

	private static string[] darkMagicName = {
		"Dorka",
		"Dorkamor",
		"Dorkasaigh",
		"Dorkalast"
	};

	private static string[] airMagicName = {
		"Aer",
		"Aermor",
		"Aersaigh",
		"Aerlast"
	};

	private static string GenerateCharMagicName(Element element, float fDamage, TargetType targetMagic) {
		// Mathf.RoundToInt rounds halves to even, so 2.5 gives 2, which picks the second entry;
		// the rounded damage must be 1–4 to index a table.
		int iDamage = Mathf.RoundToInt(fDamage);
		switch (element) {
			case Element.Fire:
	  			return fireMagicName[iDamage - 1] + GenerateMagicTargetName(targetMagic);

			case Element.Earth:
	  			return earthMagicName[iDamage - 1] + GenerateMagicTargetName(targetMagic);

			case Element.Water:
	  			return waterMagicName[iDamage - 1] + GenerateMagicTargetName(targetMagic);

			case Element.Lighting:
	  			return lightningMagicName[iDamage - 1] + GenerateMagicTargetName(targetMagic);

			case Element.Light:
	  			return lightMagicName[iDamage - 1] + GenerateMagicTargetName(targetMagic);

			case Element.Dark:
	  			return darkMagicName[iDamage - 1] + GenerateMagicTargetName(targetMagic);

			case Element.Air:
				return airMagicName[iDamage - 1] + GenerateMagicTargetName(targetMagic);

			default:
	  			return "Ruin " + GenerateMagicTargetName(targetMagic);
		}
	}

	/// <summary>
	/// Each suffix starts with a space, and Single adds none, so a single-target magic gets the
	/// bare base name.
	/// </summary>
	private static string GenerateMagicTargetName(TargetType targetMagic) {
		switch(targetMagic) {
			case TargetType.Single:
				return string.Empty;
				
	  		case TargetType.Column:
	    		return " Thrust";

			case TargetType.Row:
	   			return " Slash";

			case TargetType.Square:
	    		return " Burst";

			case TargetType.All:
	    		return " Grand";

			default:
	    		return string.Empty;
		}
	}

	public static string GenerateNameAttackMagic(Magic selectedMagic) {
		string name = GenerateCharMagicName(selectedMagic.Element, selectedMagic.MagicDamageModifier, selectedMagic.MagicTargetType);
  		return name;
	}
}
