/*
 * Keeps a pool of buttons cloned from a template in step with a data list. Refresh copies the
 * data, grows or shrinks the pool through Generate, pushes each datum into its item, rebuilds
 * vertical navigation, selects one button, and shows the preview objects only if there is data.
 * ItemList and ButtonList stay parallel, so index i in both refers to the same clone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GenerateObjectList : MonoBehaviour
{

                     private   List<IItem>     ItemList = new List<IItem>();
                     private   List<object>    ListObject = new List<object>();
                     private   List<Button>    ButtonList = new List<Button>();
    [SerializeField] private   Transform       ParentList;
    public                     GameObject[]    PreviewDataObjects;
    /// <summary>
    /// Target pool size, set from the data count in Refresh.
    /// </summary>
    private                    int             Amount;
    public                     GameObject              Template;

    protected void SetListParent(Transform transform)
    {
        ParentList = transform;
    }

    private void SetData()
    {
        for (int i = 0; i < ItemList.Count; i++)
        {
            // Item i receives datum i, and if that item is the currently selected object its
            // detail is refreshed as well.
            ItemList[i].SetData(ListObject[i]);
            GameObject selectedGameObject = EventSystem.current.currentSelectedGameObject;
            if (selectedGameObject)
            {
                IItem thisGo = selectedGameObject.GetComponent<IItem>();
                if (thisGo != null && ItemList[i] == thisGo)
                {
                    ItemList[i].RefreshDetail();
                }
            }

        }
    }

    private void InstantiateItem(int start, int end)
    {
        // The template is switched on so clones start active, then switched off again so the
        // template itself stays hidden.
        Template.SetActive(true);
        for (int i = start; i < end; i++)
        {
            GameObject temp = (GameObject)Instantiate(Template);
            if (ParentList)
            {
                temp.transform.SetParent(ParentList);
            }
            else
            {
                temp.transform.SetParent(transform);
            }
            // Reparenting keeps world scale, so clones are placed at this object's position and
            // their local scale is reset to one.
            temp.transform.position = transform.position;
            temp.transform.localScale = new Vector3(1f, 1f, 1f);
            ItemList.Add(temp.GetComponent<IItem>());
            ButtonList.Add(temp.GetComponent<Button>());
        }
        Template.SetActive(false);
    }

    private void RemoveItem(int start, int end)
    {
        for (int i = start; i < end; i++)
        {
            Destroy(ButtonList[i].gameObject);
        }
        // Example: with 5 items and Amount 2, clones 2 to 4 are destroyed and three entries are
        // removed from each list.
        ItemList.RemoveRange(start, end -start);
        ButtonList.RemoveRange(start, end - start);
    }

    private void Generate()
    {
        // Only the difference is created or destroyed, so existing clones are reused across
        // refreshes.
        if (ItemList.Count < Amount)
            InstantiateItem(ItemList.Count, Amount);
        else if (ItemList.Count > Amount)
            RemoveItem(Amount, ItemList.Count);
    }

    private void SetButtonNavigation(int index)
    {
        CalberixUtility.SetButtonsNavigation(ButtonList, BaseEnum.Orientation.Vertical, false);
        
        // An index outside the pool, such as -1 or one past the end, selects nothing.
        if (index < ButtonList.Count && index > -1)
        {
            ButtonList[index].Select();
        }
    }

    private void SetPreviewData(bool state)
    {

        foreach(GameObject go in PreviewDataObjects)
        {
            go.SetActive(state);
        }

    }

    public void Refresh(System.Collections.IList data, int SelectIndex = 0)
    {
        // The template is hidden first so that, if it is visible in the scene, it is not left
        // showing.
        Template.SetActive(false);

        ListObject.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            ListObject.Add(data[i]);
        }
        Amount = data.Count;
        Generate();
        SetData();
        SetButtonNavigation(SelectIndex);

        SetPreviewData(data.Count > 0 ? true : false);
    }
}
