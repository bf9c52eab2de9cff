/// <summary>
/// Pairs a tutorial name with whether that tutorial has been completed.
/// </summary>
public class TutorialSaveData {
	public string Name;
	public bool IsCompleted;
}
