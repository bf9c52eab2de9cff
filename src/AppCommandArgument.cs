/*
 * When the app starts, switches on the game objects set for any command-line argument that exactly
 * matches a configured Command string. Argument zero, the executable path, is checked too.
 */
using System;
using UnityEngine;

public class AppCommandArgument : MonoBehaviour
{
    [Serializable]
    public class CommandLineCode
    {
        public string Command;
        public GameObject[] ActivatedGameObject;
    }

    public CommandLineCode[] Commands;
    
    void Start ()
    {        
        string[] args = System.Environment.GetCommandLineArgs();	
        for(int i =0;i < args.Length;i++)
        {
            // Array.Find returns only the first entry with this exact, case-sensitive string, so
            // later entries with the same Command are ignored.
            CommandLineCode ValidCommand = Array.Find<CommandLineCode>(Commands, x => x.Command == args[i]);
            if(ValidCommand != null)
            {                
                foreach(GameObject gameObj in ValidCommand.ActivatedGameObject)
                {
                    gameObj.SetActive(true);                    
                }                
            }
        }
	}	
}
