using UnityEngine;
using System;

/// <summary>
/// War board data model.
/// </summary>
[Serializable]
public class WarBoardDataModel {
	/// <summary>
	/// The I.
	/// </summary>
	public string ID;

	/// <summary>
	/// The ID is left at the language default of null.
	/// </summary>
	public WarBoardDataModel() {

	}
}
