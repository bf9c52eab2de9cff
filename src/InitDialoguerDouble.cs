using UnityEngine;

/// <summary>
/// Starts Dialoguer for a scene that shows two Live2D speakers, and knows the model path of each
/// speaker by name.
/// </summary>
public class InitDialoguerDouble : MonoBehaviour
{
	[System.Serializable]
	public class Live2DModelPath
	{
		public string Name;
		public string Path;
	}

	public Live2DModelPath[] ModelPaths = new Live2DModelPath[0];

	void Awake()
	{
		Dialoguer.Initialize();
	}

	/// <summary>
	/// The model path listed for the speaker (names match without regard to case), or an empty
	/// string.
	/// </summary>
	public string GetPath(string name)
	{
		foreach (Live2DModelPath model in ModelPaths)
		{
			if (model != null && string.Equals(model.Name, name, System.StringComparison.OrdinalIgnoreCase))
			{
				return model.Path;
			}
		}
		return string.Empty;
	}
}
