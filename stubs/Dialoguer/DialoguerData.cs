// Stand-in for the Dialoguer dialogue system's dialogue data (DialoguerCore namespace). It is not the
// Dialoguer library. The game's dialogues live in an engine asset that is not here; the host and tests hand
// dialogues in through DialoguerDataManager.AddDialogue. A dialogue is a list of phases; each phase names
// the index of the phase that follows it (-1 ends the dialogue).
using System.Collections.Generic;

namespace DialoguerCore
{
    public enum DialoguerVariableType
    {
        Boolean,
        Float
    }

    public enum DialoguerSetEquation
    {
        Add = 1,
        Subtract,
        Multiply,
        Divide,
        Toggle
    }

    public enum DialoguerGetEquation
    {
        NotEquals = 1,
        GreaterThan,
        LessThan,
        EqualOrGreaterThan,
        EqualOrLessThan
    }

    public enum DialoguerWaitType
    {
        Seconds,
        Continue = 2
    }

    public abstract class DialoguePhase
    {
        /// <summary>Index of the next phase; -1 ends the dialogue.</summary>
        public int next = -1;
    }

    /// <summary>Shows text; with choices, ContinueDialogue(choice) goes to choiceNext[choice].</summary>
    public class TextPhase : DialoguePhase
    {
        public string name;
        public string text;
        public string portrait;
        public string metadata;
        public string[] choices = new string[0];
        public int[] choiceNext = new int[0];
    }

    /// <summary>Waits some seconds, some frames, or until the dialogue is continued.</summary>
    public class WaitPhase : DialoguePhase
    {
        public DialoguerWaitType type;
        public float duration;
    }

    /// <summary>Sets a global variable.</summary>
    public class SetVariablePhase : DialoguePhase
    {
        public DialoguerVariableType type;
        public int variable;
        public DialoguerSetEquation equation;
        public string value;
    }

    /// <summary>Compares a global variable with a value and goes to next or to falseNext.</summary>
    public class ConditionalPhase : DialoguePhase
    {
        public DialoguerVariableType type;
        public int variable;
        public DialoguerGetEquation equation;
        public string value;
        public int falseNext = -1;
    }

    /// <summary>Passes a message and its metadata to the onMessageEvent listeners.</summary>
    public class SendMessagePhase : DialoguePhase
    {
        public string message;
        public string metadata;
    }

    /// <summary>Ends the dialogue.</summary>
    public class EndPhase : DialoguePhase
    {
    }

    public class DialoguerDialogue
    {
        public string name;
        public int startPhase;
        public List<DialoguePhase> phases = new List<DialoguePhase>();
    }

    public static class DialoguerDataManager
    {
        private static readonly Dictionary<int, DialoguerDialogue> dialogues = new Dictionary<int, DialoguerDialogue>();

        public static void AddDialogue(int id, DialoguerDialogue dialogue)
        {
            dialogues[id] = dialogue;
        }

        public static DialoguerDialogue GetDialogue(int id)
        {
            DialoguerDialogue dialogue;
            return dialogues.TryGetValue(id, out dialogue) ? dialogue : null;
        }
    }
}
