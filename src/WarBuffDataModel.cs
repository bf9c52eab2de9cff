using UnityEngine;
using System;
using Calberix.War;

/// <summary>
/// War buff data model.
/// </summary>
[Serializable]
public class WarBuffDataModel {

	/// <summary>
	/// The I.
	/// </summary>
	public string ID;

	/// <summary>
	/// The name.
	/// </summary>
	public string Name;

	/// <summary>
	/// The type.
	/// </summary>
	public WarBuffType Type;

	/// <summary>
	/// The is buff.
	/// </summary>
	public bool IsBuff;

	/// <summary>
	/// The attribute modified.
	/// </summary>
	public AttributeBuffed AttributeModified;

	/// <summary>
	/// The modifier.
	/// </summary>
	public float modifier;

	/// <summary>
	/// The trigger type.
	/// </summary>
	public WarBuffTriggerType triggerType;

	/// <summary>
	/// The icon.
	/// </summary>
	public Sprite Icon;

	/// <summary>
	/// Gets or sets the popup.
	/// </summary>
	/// <value>The popup.</value>
	public string popupText;

	/// <summary>
	/// Gets or sets the color of the popup.
	/// </summary>
	/// <value>The color of the popup.</value>
	public Vector3 popupColor;

	/// <summary>
	/// The duration.
	/// </summary>
	public int duration;

	/// <summary>
	/// Name is not set here and stays null. Icon is null, unlike in WarBuff. popupColor defaults to
	/// (1,1,1).
	/// </summary>
	public WarBuffDataModel() {
		ID = string.Empty;
		Type = WarBuffType.HealthModifier;
		IsBuff = false;
		AttributeModified = AttributeBuffed.None;
		modifier = 0f;
		triggerType = WarBuffTriggerType.Ongoing;
		Icon = null;
		popupText = string.Empty;
		// Holds the colour as a Vector3, while WarBuff keeps three separate floats.
		popupColor = Vector3.one;
		duration = 0; 
	}

}
