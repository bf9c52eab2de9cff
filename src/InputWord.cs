/*
 * Handles one key of the on-screen keyboard. A click inserts the key's label, or a fixed word set
 * by DefineUniqueWord, into the text field at the InputFieldCaret position. It then advances the
 * caret and marks the rename data as no longer using its default name. Nothing is inserted for an
 * empty word or when the text length has reached characterLimit. BackSpace removes the character
 * before the caret; the other methods forward caret and mode changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class InputWord : MonoBehaviour
{
    public InputField targetTextField;
    public InputFieldCaret inputFieldCaret;
    private string word = string.Empty;
    private bool isUnique = false;

    // Use this for initialization
    void Start()
    {
        this.GetComponent<Button>().onClick.AddListener(delegate()
        {
            this.OnClickHandler();
        });
    }

    void Update()
    {

    }

    private void OnClickHandler()
    {
        // After DefineUniqueWord the label is no longer read, so the set word is inserted even if
        // the label text changes.
        if (!this.isUnique)
        {
            this.word = this.GetComponentInChildren<Text>().text;
        }
        
        if (!string.IsNullOrEmpty(word) && targetTextField.text.Length < targetTextField.characterLimit)
        {
            this.targetTextField.text = this.targetTextField.text.Insert(this.inputFieldCaret.caretPosition, word);
            this.MoveRight();
            this.inputFieldCaret.GetComponent<MagicPresetRenameData>().isUseDefaultName = false;
        }
    }

    public void DefineUniqueWord(string uWord)
    {
        this.isUnique = true;
        this.word = uWord;
    }

    public void BackSpace()
    {
        var text = this.targetTextField.text;
        if (!string.IsNullOrEmpty(text) && this.inputFieldCaret.caretPosition > 0)
        {
            text = text.Remove(this.inputFieldCaret.caretPosition - 1, 1);
            this.targetTextField.text = text;
        }
        // The caret moves left even when nothing was removed; clamping in InputFieldCaret keeps it
        // at 0 or above.
        this.MoveLeft();
    }

    public void MoveRight()
    {
        this.inputFieldCaret.MoveRight();
    }

    public void MoveLeft()
    {
        this.inputFieldCaret.MoveLeft();
    }

    public void CapslockOrShift()
    {
        this.inputFieldCaret.CapslockOrShiftMode();
    }

    public void SwitchInputMode()
    {
        this.inputFieldCaret.SwitchKeyboardMode();
    }
}
