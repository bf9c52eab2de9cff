using System.Collections.Generic;
using Calberix.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds a list of buttons, one for each item that the subclass walks in StartLoopUpdate (through
/// UpdateEachButton) and accepts in CheckConditionPreUpdate. The buttons of the last build are reused in order;
/// new ones are copies of ButtonPrefab under ButtonParent, and the ones left over are destroyed. Each button's
/// IObjectData is given its item.
/// </summary>
public abstract class AbsObjectListGenerator : MonoBehaviour
{
    public Button ButtonPrefab;
    public Transform ButtonParent;
    public ScrollController ScrollerController;

    protected List<Button> _ListButtons = new List<Button>();

    /// <summary>
    /// The index of the next button to fill; StartLoopUpdate may start it past buttons that are always there.
    /// </summary>
    protected int indexButton;

    public void UpdateList()
    {
        indexButton = 0;
        StartLoopUpdate();

        if (_ListButtons.Count > indexButton)
        {
            for (int i = indexButton; i < _ListButtons.Count; i++)
            {
                Destroy(_ListButtons[i].gameObject);
            }
            _ListButtons.RemoveRange(indexButton, _ListButtons.Count - indexButton);
        }

        CalberixUtility.SetButtonsNavigationVertical(_ListButtons.ToArray(), false);

        if (ScrollerController)
        {
            ScrollerController.Reset(true);
            foreach (Button button in _ListButtons)
            {
                ScrollerController.AddObjectChild(button.gameObject);
            }
        }
    }

    protected void UpdateEachButton(object data)
    {
        if (!CheckConditionPreUpdate(data))
        {
            return;
        }

        Button button;
        if (indexButton < _ListButtons.Count)
        {
            button = _ListButtons[indexButton];
        }
        else
        {
            button = Instantiate(ButtonPrefab, ButtonParent != null ? ButtonParent : transform, false);
            _ListButtons.Add(button);
        }
        button.gameObject.SetActive(true);
        SetButtonName(button, data);

        IObjectData objectData = button.GetComponent<IObjectData>();
        if (objectData != null)
        {
            objectData.SetData(data);
        }
        AfterDataUpdatedProcess(objectData, data);
        indexButton++;
    }

    public virtual bool FocusToFirstButton()
    {
        return FocusToButton(0);
    }

    public bool FocusToButton(int index)
    {
        if (index < 0 || index >= _ListButtons.Count || _ListButtons[index] == null)
        {
            return false;
        }
        _ListButtons[index].Select();
        return true;
    }

    public int GetListCount()
    {
        return _ListButtons.Count;
    }

    public Button GetFirstButton()
    {
        return _ListButtons.Count > 0 ? _ListButtons[0] : null;
    }

    /// <summary>
    /// The place of the selected button in the list, or -1 when none of them is selected.
    /// </summary>
    public int GetSelectedIndex()
    {
        GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        return _ListButtons.FindIndex(b => b != null && b.gameObject == selected);
    }

    protected abstract void StartLoopUpdate();

    protected abstract bool CheckConditionPreUpdate(object data);

    protected abstract void SetButtonName(Button button, object data);

    protected abstract void AfterDataUpdatedProcess(IObjectData objectData, object data);
}
