/*
 * Ways an editor wait phase can wait: by seconds, by frames, or until continued.
 */
namespace DialoguerEditor {
    public enum DialogueEditorWaitTypes {
        Seconds,
        Frames,
        Continue
    };
}
