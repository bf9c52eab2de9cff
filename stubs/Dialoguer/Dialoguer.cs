// Stand-in for the Dialoguer dialogue system's runtime. It is not the Dialoguer library.
// Dialoguer.StartDialogue runs a dialogue that was handed in through DialoguerCore.DialoguerDataManager:
// text phases show their text through events.onTextPhase and wait for ContinueDialogue, wait phases wait
// on the frame loop, variable phases set and test the global variables, message phases pass their
// message on, and the end of the dialogue raises events.onEnded.
using System.Collections.Generic;
using DialoguerCore;
using UnityEngine;

public static class Dialoguer
{
    private static readonly DialoguerEvents _events = new DialoguerEvents();
    private static readonly Dictionary<int, bool> booleans = new Dictionary<int, bool>();
    private static readonly Dictionary<int, float> floats = new Dictionary<int, float>();
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>();

    private static DialoguerDialogue current;
    private static DialoguePhase currentPhase;
    private static int run;
    private static float waitLeft;

    // A phase chain with no text or wait phase that loops on itself would never stop.
    private const int MaxPhasesInOneStep = 10000;

    public static DialoguerEvents events
    {
        get { return _events; }
    }

    /// <summary>
    /// Makes Dialoguer ready as at the start of the game: global variables back to their defaults and no
    /// dialogue running. The listeners on events and the dialogues handed in stay.
    /// </summary>
    public static void Initialize()
    {
        booleans.Clear();
        floats.Clear();
        strings.Clear();
        current = null;
        currentPhase = null;
        run++;
    }

    /// <summary>True while a dialogue runs.</summary>
    public static bool IsRunning
    {
        get { return current != null; }
    }

    public static bool GetGlobalBoolean(int id)
    {
        bool value;
        return booleans.TryGetValue(id, out value) && value;
    }

    public static void SetGlobalBoolean(int id, bool value)
    {
        booleans[id] = value;
    }

    public static float GetGlobalFloat(int id)
    {
        float value;
        return floats.TryGetValue(id, out value) ? value : 0f;
    }

    public static void SetGlobalFloat(int id, float value)
    {
        floats[id] = value;
    }

    public static string GetGlobalString(int id)
    {
        string value;
        return strings.TryGetValue(id, out value) ? value : string.Empty;
    }

    public static void SetGlobalString(int id, string value)
    {
        strings[id] = value;
    }

    /// <summary>Starts dialogue number id; a dialogue that is still running is dropped.</summary>
    public static void StartDialogue(int id)
    {
        DialoguerDialogue dialogue = DialoguerDataManager.GetDialogue(id);
        if (dialogue == null)
        {
            Debug.LogWarning("Dialoguer: there is no dialogue " + id);
            return;
        }

        current = dialogue;
        currentPhase = null;
        int thisRun = ++run;
        _events.Started();
        if (thisRun == run)
        {
            RunFrom(dialogue.startPhase, thisRun);
        }
    }

    /// <summary>
    /// Continues the running dialogue: a text phase closes its window and goes on with the choice
    /// made (or its next phase when it has no choices); a wait-for-continue phase ends.
    /// </summary>
    public static void ContinueDialogue(int choice = 0)
    {
        if (current == null)
        {
            return;
        }
        int thisRun = run;

        TextPhase text = currentPhase as TextPhase;
        if (text != null)
        {
            int next = text.next;
            if (text.choices.Length > 0)
            {
                next = choice >= 0 && choice < text.choiceNext.Length ? text.choiceNext[choice] : -1;
            }
            currentPhase = null;
            _events.WindowClose();
            if (thisRun == run && currentPhase == null)
            {
                RunFrom(next, thisRun);
            }
            return;
        }

        WaitPhase wait = currentPhase as WaitPhase;
        if (wait != null && wait.type == DialoguerWaitType.Continue)
        {
            CompleteWait(wait, thisRun);
        }
    }

    internal static void Tick(float deltaTime)
    {
        WaitPhase wait = currentPhase as WaitPhase;
        if (wait == null || wait.type == DialoguerWaitType.Continue)
        {
            return;
        }
        waitLeft -= wait.type == DialoguerWaitType.Seconds ? deltaTime : 1f;
        if (waitLeft <= 0f)
        {
            CompleteWait(wait, run);
        }
    }

    private static void CompleteWait(WaitPhase wait, int thisRun)
    {
        currentPhase = null;
        _events.WaitComplete();
        if (thisRun == run && currentPhase == null)
        {
            RunFrom(wait.next, thisRun);
        }
    }

    /// <summary>Runs phases from index until one waits for the player or time, or the dialogue ends.</summary>
    private static void RunFrom(int index, int thisRun)
    {
        for (int steps = 0; steps < MaxPhasesInOneStep; steps++)
        {
            if (thisRun != run)
            {
                return;
            }
            if (index < 0 || index >= current.phases.Count || current.phases[index] is EndPhase)
            {
                End();
                return;
            }

            DialoguePhase phase = current.phases[index];
            TextPhase text = phase as TextPhase;
            if (text != null)
            {
                currentPhase = text;
                _events.TextPhase(new DialoguerTextData(text.text, text.name, text.portrait, text.metadata, text.choices));
                return;
            }

            WaitPhase wait = phase as WaitPhase;
            if (wait != null)
            {
                currentPhase = wait;
                waitLeft = wait.duration;
                DialoguerRunner.Ensure();
                _events.WaitStart();
                return;
            }

            SetVariablePhase set = phase as SetVariablePhase;
            if (set != null)
            {
                SetVariable(set);
                index = set.next;
                continue;
            }

            ConditionalPhase conditional = phase as ConditionalPhase;
            if (conditional != null)
            {
                index = Test(conditional) ? conditional.next : conditional.falseNext;
                continue;
            }

            SendMessagePhase message = phase as SendMessagePhase;
            if (message != null)
            {
                _events.MessageEvent(message.message, message.metadata);
                index = message.next;
                continue;
            }

            index = phase.next;
        }

        Debug.LogError("Dialoguer: the dialogue loops without a text or wait phase; it is ended");
        End();
    }

    private static void End()
    {
        current = null;
        currentPhase = null;
        run++;
        _events.Ended();
    }

    private static void SetVariable(SetVariablePhase phase)
    {
        switch (phase.type)
        {
            case DialoguerVariableType.Boolean:
                bool b = GetGlobalBoolean(phase.variable);
                SetGlobalBoolean(phase.variable, phase.equation == DialoguerSetEquation.Toggle ? !b : ParseBool(phase.value));
                break;
            case DialoguerVariableType.Float:
                float f = GetGlobalFloat(phase.variable);
                float v = ParseFloat(phase.value);
                switch (phase.equation)
                {
                    case DialoguerSetEquation.Add: f += v; break;
                    case DialoguerSetEquation.Subtract: f -= v; break;
                    case DialoguerSetEquation.Multiply: f *= v; break;
                    case DialoguerSetEquation.Divide: f /= v; break;
                    default: f = v; break;
                }
                SetGlobalFloat(phase.variable, f);
                break;
            default:
                string s = GetGlobalString(phase.variable);
                SetGlobalString(phase.variable, phase.equation == DialoguerSetEquation.Add ? s + phase.value : phase.value ?? string.Empty);
                break;
        }
    }

    private static bool Test(ConditionalPhase phase)
    {
        int compare;
        switch (phase.type)
        {
            case DialoguerVariableType.Boolean:
                compare = GetGlobalBoolean(phase.variable).CompareTo(ParseBool(phase.value));
                break;
            case DialoguerVariableType.Float:
                compare = GetGlobalFloat(phase.variable).CompareTo(ParseFloat(phase.value));
                break;
            default:
                compare = string.CompareOrdinal(GetGlobalString(phase.variable), phase.value ?? string.Empty);
                break;
        }

        switch (phase.equation)
        {
            case DialoguerGetEquation.NotEquals: return compare != 0;
            case DialoguerGetEquation.GreaterThan: return compare > 0;
            case DialoguerGetEquation.LessThan: return compare < 0;
            case DialoguerGetEquation.EqualOrGreaterThan: return compare >= 0;
            case DialoguerGetEquation.EqualOrLessThan: return compare <= 0;
            default: return compare == 0;
        }
    }

    private static bool ParseBool(string value)
    {
        bool b;
        return bool.TryParse(value, out b) && b;
    }

    private static float ParseFloat(string value)
    {
        float f;
        return float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : 0f;
    }
}
