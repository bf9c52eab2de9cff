// Stand-in for the Dialoguer dialogue system's event hub and text data. It is not the Dialoguer library.
public class DialoguerEvents
{
    public delegate void StartedHandler();
    public delegate void EndedHandler();
    public delegate void TextPhaseHandler(DialoguerTextData data);
    public delegate void WindowCloseHandler();
    public delegate void WaitStartHandler();
    public delegate void WaitCompleteHandler();
    public delegate void MessageEventHandler(string message, string metadata);

    /// <summary>A dialogue started.</summary>
    public event StartedHandler onStarted;

    /// <summary>The running dialogue reached its end.</summary>
    public event EndedHandler onEnded;

    /// <summary>A text phase shows its text (and choices, when it has some).</summary>
    public event TextPhaseHandler onTextPhase;

    /// <summary>A text phase was continued: its window closes.</summary>
    public event WindowCloseHandler onWindowClose;

    /// <summary>A wait phase began.</summary>
    public event WaitStartHandler onWaitStart;

    /// <summary>A wait phase is over.</summary>
    public event WaitCompleteHandler onWaitComplete;

    /// <summary>A send-message phase passed its message and metadata.</summary>
    public event MessageEventHandler onMessageEvent;

    internal void Started()
    {
        if (onStarted != null) onStarted();
    }

    internal void Ended()
    {
        if (onEnded != null) onEnded();
    }

    internal void TextPhase(DialoguerTextData data)
    {
        if (onTextPhase != null) onTextPhase(data);
    }

    internal void WindowClose()
    {
        if (onWindowClose != null) onWindowClose();
    }

    internal void WaitStart()
    {
        if (onWaitStart != null) onWaitStart();
    }

    internal void WaitComplete()
    {
        if (onWaitComplete != null) onWaitComplete();
    }

    internal void MessageEvent(string message, string metadata)
    {
        if (onMessageEvent != null) onMessageEvent(message, metadata);
    }
}

/// <summary>What a text phase shows: the text and speaker name that the dialogue was given.</summary>
public class DialoguerTextData
{
    public readonly string text;
    public readonly string name;
    public readonly string portrait;
    public readonly string metadata;

    /// <summary>The choices of a branched text phase; empty for plain text.</summary>
    public readonly string[] choices;

    public DialoguerTextData(string text, string name, string portrait, string metadata, string[] choices)
    {
        this.text = text;
        this.name = name;
        this.portrait = portrait;
        this.metadata = metadata;
        this.choices = choices ?? new string[0];
    }
}

/// <summary>
/// The names of the dialogues. The real enum is generated from the game's dialogue data, which is not
/// here, so it names none; dialogues are started by number.
/// </summary>
public enum DialoguerDialogues
{
}
