/*

ResponseDatabase adalah sebagai tempat menaruh semua method response drama management yang mungkin terjadi dalam game.

Note : jika response bukan void dan memiliki parameter string, maka beri '-' di awal response.
Contoh : -MethodName SuaraPetir (tanpa spasi didepan tanda minus)

*/

using UnityEngine;
using System.Reflection;

public class ResponseDatabase : MonoBehaviour
{ 
	#region Execution
	/// <summary>
	/// Execute the predefined response.
	/// </summary>
	/// <param name="responseName">Name of the response.</param>
	public void ExecuteResponse(string responseName)
	{
		// Null or empty names do nothing.
		if(responseName == null || responseName == string.Empty)
			return;
		
		object[] parameters = null;
		string methodName = string.Empty;
		bool hasParameter = false;
		char dash = '-';
		
		// A leading dash marks a response that takes one string argument. For example,
		// "-FinishTask Q1" splits at spaces into "-FinishTask" and "Q1". The dash is stripped to
		// give the method name FinishTask, and "Q1" becomes the only argument. Any further words
		// are ignored.
		if(responseName.ToCharArray()[0] == dash)
		{
			hasParameter = true;
			string[] names = responseName.Split(' ');
			methodName = names[0].Remove(0, 1);
			parameters = new object[] { names[1] };
		}
		else
			methodName = responseName;

        // Looks up a public method on this type by name. When an argument was given, the lookup
        // requires a single string parameter. Otherwise it matches by name alone, and Invoke then
        // passes null arguments, which suits parameterless methods.
        MethodInfo theMethod = hasParameter ? typeof(ResponseDatabase).GetMethod(methodName, new System.Type[] { typeof(string) }) : typeof(ResponseDatabase).GetMethod(methodName);

		// Names that match no method are silently ignored.
		if(theMethod != null)
		{
			theMethod.Invoke (this, parameters);
		}

	}
	#endregion

	#region Responses
    public void OpenDringrsKeepEntranceDoor()
    {
        // Each of these responses instantiates a cinematic prefab loaded from Resources by path;
        // the instance is not kept.
        GameObject interaction = Instantiate<GameObject> (Resources.Load<GameObject> ("Cinematics/World Sequences/Dringrs Keep Entrance Door Open"));
    }

    public void OpenDringrsKeepInsideCDoor()
    {
        GameObject interaction = Instantiate<GameObject> (Resources.Load<GameObject> ("Cinematics/World Sequences/Dringrs Keep Inside C Door Open"));
    }

    public void SummonDringrsKeepBauBau()
    {
        GameObject interaction = Instantiate<GameObject> (Resources.Load<GameObject> ("Cinematics/World Sequences/Dringrs Keep Bau Bau Spawner Sequence"));
    }

    public void InsertBlueStone()
    {
        WwiseManager.Instance.PlaySFX (WwiseManager.CutsceneFX.Dringrs_Keep_Ground);
        // Plays the ground sound, removes one KI-42 item from the party inventory, then spawns the
        // stone-inserted sequence; InsertPurpleStone does the same with KI-43.
        PartyManager.Instance.Inventory.DeleteItemsByItemID ("KI-42", 1);    
        GameObject interaction = Instantiate<GameObject> (Resources.Load<GameObject> ("Cinematics/World Sequences/Dunabad Cave Inside E Stone Inserted"));
    }

    public void InsertPurpleStone()
    {
        WwiseManager.Instance.PlaySFX (WwiseManager.CutsceneFX.Dringrs_Keep_Ground);
        PartyManager.Instance.Inventory.DeleteItemsByItemID ("KI-43", 1);    
        GameObject interaction = Instantiate<GameObject> (Resources.Load<GameObject> ("Cinematics/World Sequences/Dunabad Cave Inside F Stone Inserted"));
    }

    public void HealSphereDialog()
    {
        // Raises a TalkToPlayerEvent with false before starting the dialogue found by its key;
        // SearchLazarusNotif follows the same steps.
        EventManager.Instance.TriggerEvent (new TalkToPlayerEvent (false));
        CalberixUtility.StartDialogue (CalberixUtility.GetDialogueID ("CH1_Tutorial_Healing_Point"));
    }

    public void SearchLazarusNotif()
    {
        EventManager.Instance.TriggerEvent (new TalkToPlayerEvent (false));
        CalberixUtility.StartDialogue (CalberixUtility.GetDialogueID ("CH1_Find_Lazarus_Notif"));
    }

    /// <summary>
    /// Increments the fact "ErisLittleTripProgress", creating it when missing
    /// </summary>
    public void ErisLittleTripProgressing()
    {
        // A missing fact is created at 1. The first call therefore gives 1, the second 2, and so
        // on.
        Fact progressData = PartyManager.Instance.WorldInfo.GetFact("ErisLittleTripProgress");
        if( progressData == null )
            PartyManager.Instance.WorldInfo.NewFact("ErisLittleTripProgress", 1.0f);
        else
            progressData.Value += 1;
    }

    /// <summary>
    /// Takes a string argument, so it is reached through a dash-prefixed response such as
    /// "-FinishTask X".
    /// </summary>
    public void FinishTask(string param)
    {
        QuestManager.Instance.FinishTask (param);
    }

	#endregion
}
