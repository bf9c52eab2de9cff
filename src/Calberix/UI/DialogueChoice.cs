/*
 * When clicked, a choice button waits one frame, then tells the dialogue controller (if one is
 * set) to remove its choice buttons, and resumes Dialoguer at ChoiceDialogueId.
 */
using UnityEngine;
using System.Collections;



using System.Collections.Generic;


namespace Calberix.UI
{
    public class DialogueChoice : MonoBehaviour
    {


        public int ChoiceDialogueId;
        public CalberixDialogueGUI ControllerDialogue;

        public void ContinueDialogue()
        {
            StartCoroutine(WaitToContinueDialogue());


        }

        IEnumerator WaitToContinueDialogue()
        {
            yield return null;

            if (ControllerDialogue)
            {
                ControllerDialogue.DestroyChoiceButtons();
            }
            Dialoguer.ContinueDialogue(ChoiceDialogueId);
        }

    }

}
