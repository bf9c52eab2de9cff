/*
 * Phase kinds the dialogue editor offers: text and branched text, wait, set variable, conditional,
 * send message, end and empty phases.
 */
namespace DialoguerEditor {
    public enum DialogueEditorPhaseTypes {
        TextPhase, 
        BranchedTextPhase,
        WaitPhase,
        SetVariablePhase,
        ConditionalPhase,
        SendMessagePhase,
        EndPhase,
        EmptyPhase,
    };
}
