using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// War arcana data model.
/// </summary>
[Serializable]
public class WarArcanaDataModel {
	/// <summary>
	/// The I.
	/// </summary>
	public string	ID;

	/// <summary>
	/// The E n_ NAME.
	/// </summary>
	public string	ENName;

	/// <summary>
	/// The name.
	/// </summary>
	public string	Name;

	/// <summary>
	/// The description.
	/// </summary>
	public string	Description;

	/// <summary>
	/// The range.
	/// </summary>
	public int		TargetRange;

	/// <summary>
	/// The area range.
	/// </summary>
	public int		AreaRange;

	/// <summary>
	/// The damage modifier.
	/// </summary>
	public float	DamageModifier;

	/// <summary>
	/// The effect.
	/// </summary>
	public List<Calberix.War.WarArcanaEffect> ArcanaEffects;

	/// <summary>
	/// The straight range only.
	/// </summary>
	public bool StraightRangeOnly = false;

	/// <summary>
	/// The target friendly.
	/// </summary>
	public bool TargetFriendly = false;

	/// <summary>
	/// The name of the particle.
	/// </summary>
	public string ParticleName;

	/// <summary>
	/// Initializes a new instance of the <see cref="WarArcanaDataModel"/> class.
	/// </summary>
	public WarArcanaDataModel() {
		// Ranges and the damage modifier start at 0. An arcana left at the defaults therefore has
		// no reach and a modifier of zero.
		ID = string.Empty;
		ENName = string.Empty;
		Name = string.Empty;
		Description = string.Empty;
		TargetRange = 0;
		AreaRange = 0;
		DamageModifier = 0f;
		StraightRangeOnly = false;
		TargetFriendly = false;
		ParticleName = string.Empty;
		ArcanaEffects = new List<Calberix.War.WarArcanaEffect> ();
	}
}
