/*
 * Keeps a caret index into an InputField's text for an on-screen keyboard and draws a caret image
 * at that index every frame. It also switches the keyboard's eight row groups between a word and a
 * symbol layout, and between lower and upper case. OnEnable must run before the other methods,
 * since it collects the rows and resets to word mode with the caret at the end of the text.
 * InputWord drives the caret moves and mode switches.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldCaret : MonoBehaviour
{
    public bool isWordMode = true;
    public InputField targetTextField;
    private int _caretPosition;
    public int caretPosition
    {
        get { return this._caretPosition; }
    }
    public Image caretBlinkImage;
    private float caretBlinkImageLeftBorder;

    private HorizontalLayoutGroup[] rowsKeyboard;

    // Use this for initialization
    void OnEnable()
    {
        this._caretPosition = targetTextField.text.Length;
        this.caretBlinkImageLeftBorder = targetTextField.textComponent.rectTransform.offsetMin.x;

        var keyboardMode = this.GetComponentInChildren<VerticalLayoutGroup>().gameObject;
        // Inactive rows are included so indexes 0 to 7 stay fixed. Rows 0 to 3 form the symbol
        // layout and rows 4 to 7 the word layout, with the letters in rows 5 to 7.
        this.rowsKeyboard = keyboardMode.GetComponentsInChildren<HorizontalLayoutGroup>(true);

        this.isWordMode = true;
        this.WordModeKeyboard();
    }

    /// <summary>
    /// Called from CancelInputKeyboard.OnCancel. The caret index is not changed here; OnEnable sets
    /// it again on the next opening.
    /// </summary>
    public void BackToDefaultKeyboard()
    {
        //clear target text field
        this.targetTextField.text = string.Empty;

        //show all keyboard rows
        foreach (HorizontalLayoutGroup row in rowsKeyboard)
        {
            row.gameObject.SetActive(true);
        }

        //set all button value to be in lower case 
        for(int i = 5; i < 8; ++i)
        {
            foreach (Text letter in rowsKeyboard[i].GetComponentsInChildren<Text>())
            {
                letter.text = letter.text.ToLower();
            }
        }
    }
    void Update()
    {
        this.PutCaretImage();
    }

    private void PutCaretImage()
    {
        var rectOffset = this.caretBlinkImage.rectTransform.localPosition;
        // For example, a caret index of 3 places the image at the left border plus 66 local units.
        rectOffset.x = this.caretBlinkImageLeftBorder + (this.caretPosition * 22);
        this.caretBlinkImage.rectTransform.localPosition = rectOffset;
    }

    public void MoveRight()
    {
        // The result is clamped to 0 through the text length, so moving past either end leaves the
        // caret at that end.
        this._caretPosition = Mathf.Clamp(this._caretPosition += 1, 0, this.targetTextField.text.Length);
    }

    public void MoveLeft()
    {
        this._caretPosition = Mathf.Clamp(this._caretPosition -= 1, 0, this.targetTextField.text.Length);
    }

    public void MoveToLast()
    {
        this._caretPosition = this.targetTextField.text.Length;
    }

    public void MoveToFirst()
    {
        this._caretPosition = 0;
    }

    /// <summary>
    /// Acts only in word mode. The first Text in row 5 decides the direction. If it already equals
    /// its upper-case form, rows 5 to 7 go lower case with row 0 hidden and row 4 shown; otherwise
    /// they go upper case with row 0 shown and row 4 hidden.
    /// </summary>
    public void CapslockOrShiftMode()
    {
        if(this.isWordMode)
        {
            bool isUpper = false;
            string compareLetter = rowsKeyboard[5].GetComponentInChildren<Text>().text;
            if (compareLetter.Equals(compareLetter.ToUpper()))
            {
                isUpper = true;
            }

            //change the text in the keyboard
            for(int i = 5; i < 8; ++i)
            {
                foreach (Text letter in rowsKeyboard[i].GetComponentsInChildren<Text>())
                {
                    if(isUpper)
                    {
                        letter.text = letter.text.ToLower();
                        rowsKeyboard[0].gameObject.SetActive(false);
                        rowsKeyboard[4].gameObject.SetActive(true);
                    }
                    else
                    {
                        letter.text = letter.text.ToUpper();
                        rowsKeyboard[0].gameObject.SetActive(true);
                        rowsKeyboard[4].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    private void WordModeKeyboard()
    {
        for(int i = 0; i < 8; ++i)
        {
            if(i >= 4)
            {
                this.rowsKeyboard[i].gameObject.SetActive(true);
            }
            else
            {
                this.rowsKeyboard[i].gameObject.SetActive(false);
            }
        }
    }

    private void SymbolModeKeyboard()
    {
        for (int i = 0; i < 8; ++i)
        {
            if (i < 4)
            {
                this.rowsKeyboard[i].gameObject.SetActive(true);
            }
            else
            {
                this.rowsKeyboard[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Toggling shows rows 4 to 7 in word mode or rows 0 to 3 in symbol mode; letter case is left
    /// as it was.
    /// </summary>
    public void SwitchKeyboardMode()
    {
        this.isWordMode = !this.isWordMode;
        if (this.isWordMode)
        {
            this.WordModeKeyboard();
        }
        else
        {
            this.SymbolModeKeyboard();
        }
    }
}
