using System;

/// <summary>
/// Inn data.
/// </summary>
[Serializable]
public class InnData {
	/// <summary>
	/// The ID.
	/// </summary>
	public string ID;

	/// <summary>
	/// The value.
	/// </summary>
	public int Value;

	/// <summary>
	/// Initializes a new instance of the <see cref="InnData"/> class.
	/// </summary>
	public InnData() {
		// An empty ID and a value of 0 mark an inn entry that has not been filled in yet.
		ID = string.Empty;
		Value = 0;
	}
}
