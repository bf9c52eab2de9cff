using UnityEngine;
using System;

/// <summary>
/// Sprite data model.
/// </summary>
[Serializable]
public class SpriteDataModel {
	/// <summary>
	/// The I.
	/// </summary>
	public string ID;

	/// <summary>
	/// The sprite.
	/// </summary>
	public Sprite sprite;
	/// <summary>
	/// Initializes a new instance of the <see cref="SpriteDataModel"/> class.
	/// </summary>
	public SpriteDataModel() {
		// The ID starts empty and the sprite is built in code rather than left null.
		ID = string.Empty;
		sprite = new Sprite ();
	}
}
