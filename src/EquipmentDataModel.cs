/*
 * Serializable equipment record with an id, name, description, sprite and attribute values.
 * GetName and GetDescription pass the stored Name or Description to
 * CalberixBackend.Instance.GetLanguageData to get display text.
 */
using System.Collections.Generic;
using Calberix.database;
using UnityEngine;
using Calberix.core;

[System.Serializable]
public class EquipmentDataModel
{
	public string ID;
	public string Name;
	public string Description;
	public Sprite Picture;
	public List<AttributeValue> Attributes;

	public EquipmentDataModel()
	{
		this.ID = string.Empty;
		this.Name = string.Empty;
		this.Description = string.Empty;
		// Each instance creates its own new Sprite for Picture rather than leaving it null.
		this.Picture = new Sprite();
		this.Attributes = new List<AttributeValue>();
	}

	/// <summary>
	/// CalberixBackend.Instance must exist when this is called; the stored Name is passed
	/// unchanged, with true as the second argument.
	/// </summary>
	public string GetName()
	{

		return CalberixBackend.Instance.GetLanguageData(Name, true);
	}

	public string GetDescription()
	{
		return CalberixBackend.Instance.GetLanguageData(Description, true);
	}


}
