using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Random = UnityEngine.Random;

/// <summary>
/// Static helpers shared by menus, input, dialogue and scene code. They hold no state except the
/// random generator and the dead zone.
/// </summary>
public static class CalberixUtility
{
    /// <summary>
    /// Exchanges the entries at two indexes of a list.
    /// </summary>
    public static void Swap<T>(this List<T> list, int first, int second)
    {
        T temp = list[first];
        list[first] = list[second];
        list[second] = temp;
    }

    /// <summary>
    /// The index of the class's template in CalberixBackend.FormationTemplates, which lists one
    /// template a class in FormationClass's order.
    /// </summary>
    public static int GetBattleFormationIndex(BattleFormation.FormationClass formationClass)
    {
        return System.Array.IndexOf(System.Enum.GetValues(typeof(BattleFormation.FormationClass)), formationClass);
    }

    /// <summary>
    /// A single generator seeded once from the clock. It is separate from UnityEngine.Random, so
    /// seeding that one does not change these results.
    /// </summary>
    private static System.Random rnd = new System.Random();
    public static bool CompareString(string str1,string str2)
    {
        // Ordinal and case-insensitive, so culture has no effect. Two nulls compare equal, and
        // null never equals a string.
        return string.Equals(str1, str2, StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Wait for the given delay in real time, independent of the time scale
    /// </summary>
    /// <param name="delay"></param>
    /// <returns></returns>
    public static IEnumerator WaitForRealTime(float delay)
    {
        while (true)
        {
            // The end time is taken from real time, so a time scale of 0 does not stall the wait.
            // A delay of 0 or less finishes without yielding.
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
            break;
        }
    }

    /// <summary>
    /// Set the focus on the target object when the frames are reached
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="frames"></param>
    /// <returns></returns>
    public static IEnumerator WaitToSelectObject(GameObject obj, int frames = 1)
    {
        yield return WaitFor.Frames(frames);
        // EventSystem.current is read only after the wait, so it must exist at that moment and not
        // when the coroutine starts.
        EventSystem.current.SetSelectedGameObject(obj);
    }

    /// <summary>
    /// Set the layer for the object and its child
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="newLayer"></param>
    public static void SetLayer(this GameObject obj, int newLayer)
    {
        // Passing true includes inactive children, so they also get the new layer.
        foreach (Transform trans in obj.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = newLayer;
        }
    }

    /// <summary>
    /// Get game object path name
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static string GetGameObjectPath(GameObject obj)
    {
        // Builds the path from the object up to its root, as in "/Root/Panel/Button". Sibling
        // names need not be unique, so one path can match several objects.
        string path = "/" + obj.name;
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = "/" + obj.name + path;
        }
        return path;
    }

    /// <summary>
    /// Get input component in child
    /// </summary>
    /// <typeparam name="TType"> Type of component to search in </typeparam>
    /// <param name="objRoot"></param>
    /// <param name="depth"></param>
    /// <param name="currentDepth"></param>
    /// <returns> TType component </returns>
    public static TType GetComponentInChildren<TType>(GameObject objRoot, int depth = -1, int currentDepth = 0) where TType : Component
    {
        TType res = objRoot.GetComponent<TType>();

        if (null == res)
        {
            Transform trans = objRoot.transform;
            int childCount = trans.childCount;
            int baseDepth = 0;

            // depth -1 searches the whole tree, depth 0 checks only objRoot, depth 1 adds its
            // direct children, and so on. The search is depth-first and returns the first match,
            // or null.
            if (depth >= 0)
            {
                baseDepth = currentDepth + 1;
            }

            for (int i = 0; i < childCount; ++i)
            {
                if ((depth < 0) || ((depth >= 0) && (baseDepth <= depth)))
                {
                    res = GetComponentInChildren<TType>(trans.GetChild(i).gameObject, depth, baseDepth);
                }

                if (null != res)
                {
                    break;
                }
            }
        }

        return res;
    }
    
    /// <summary>
    /// Get component in child list
    /// </summary>
    /// <typeparam name="TType"> Type of component to search in </typeparam>
    /// <param name="objRoot"></param>
    /// <returns> TType component list </returns>
    public static TType[] GetComponentsInChildren<TType>(GameObject objRoot) where TType : Component
    {
        List<TType> result = new List<TType>();
        TType res = objRoot.GetComponent<TType>();

        if (null != res)
        {
            result.Add(res);
        }

        Transform trans = objRoot.transform;
        int childCount = trans.childCount;

        // Each direct child contributes at most one component, the first one found depth-first in
        // its subtree, so deeper siblings that also have TType are not collected.
        for (int i = 0; i < childCount; ++i)
        {
            res = GetComponentInChildren<TType>(trans.GetChild(i).gameObject);

            if (null != res)
            {
                result.Add(res);
            }
        }

        return result.ToArray();
    }
    
    /// <summary>
    /// Convert string format to int - for performance 
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static int GetUniqueSymbol(string str)
    {
        // Equal strings give equal values, the same in every run, as the engine's runtime gave them (saves and
        // rules keep these values; .NET's own string hash changes from run to run). Passing null throws
        // NullReferenceException.
        unchecked
        {
            int hash = (int)2166136261;
            foreach (char c in str) hash = (hash ^ c) * 16777619;
            return hash;
        }
    }
    /// <summary>
    /// Disable renderer for the object and child
    /// </summary>
    /// <param name="root"></param>
    /// <param name="affectParent"></param>
    public static void DisableAllRendererInChildren(GameObject root, bool affectParent = true)
    {
        Renderer[] r = root.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer ren in r)
        {
            if (!affectParent && ren.gameObject == root)
            {
                continue;
            }
            ren.enabled = false;
        }
    }

    /// <summary>
    /// Enable renderer for the object and child
    /// </summary>
    /// <param name="root"></param>
    /// <param name="affectParent"></param>
    public static void EnableAllRendererInChildren(GameObject root, bool affectParent = true)
    {
        Renderer[] r = root.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer ren in r)
        {
            if (!affectParent && ren.gameObject == root)
            {
                continue;
            }
            ren.enabled = true;
        }
    }

    #region KeyboardUtility
    /// <summary>
    /// Shared by every input reader in this class, so changing it affects movement and triggers
    /// alike.
    /// </summary>
    public static float DeadZone = 0.25f;
    /// <summary>
    /// Get horizontal input to move the character.
    /// </summary>
    /// <returns></returns>
    public static float GetAxisRawHorizontal()
    {
        float horizontal = 0;
        // Values inside the dead zone read as 0. The primary axis wins over the Alt axis, and the
        // value is not rescaled: Horizontal 0.1 with AltHorizontal -0.8 gives -0.8, and Horizontal
        // 0.3 gives 0.3.
        if (GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("Horizontal") < -DeadZone ||
            GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("Horizontal") > DeadZone)
        {
            horizontal = GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("Horizontal");
        }
        else if (GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("AltHorizontal") < -DeadZone ||
                 GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("AltHorizontal") > DeadZone)
        {
            horizontal = GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("AltHorizontal");
        }
        return horizontal;
    }

    /// <summary>
    /// Get vertical input to move the character.
    /// </summary>
    /// <returns></returns>
    public static float GetAxisRawVertical()
    {
        float vertical = 0;
        if (GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("Vertical") < -DeadZone ||
            GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("Vertical") > DeadZone)
        {
            vertical = GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("Vertical");
        }
        else if (GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("AltVertical") < -DeadZone ||
                 GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("AltVertical") > DeadZone)
        {
            vertical = GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("AltVertical");
        }
        return vertical;
    }

    /// <summary>
    /// Get if next tab or previous tab is pressed
    /// </summary>
    /// <returns>0: left, 1: right, -1: not pressed.</returns>
    public static int GetChangeTab()
    {
        // When both tab buttons go down in the same frame, left wins.
        if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL"))
        {
            return 0;
        }
        else if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR"))
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Get if left trigger, right trigger or no trigger is pressed
    /// </summary>
    /// <returns>0: left, 1: right, -1: None.</returns>
    public static int GetTriggerInput()
    {
        // Only the positive side of each trigger axis counts. When both triggers are held, left
        // wins.
        if (GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("LeftTrigger") > DeadZone)
        {
            return 0;
        }
        else if (GameSettingHandler.Instance.ControlPlayer.GetAxisRaw("RightTrigger") > DeadZone)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }
    #endregion

    #region SetButtonsNavigation
    /// <summary>
    /// Create navigation between buttons in vertical axis for keyboard & controller inputs.
    /// </summary>
    /// <param name="buttonSet">Contains all button to declare navigation.</param>
    /// <param name="includeInActive">Options to declare navigation to button which include deactive button or not.</param>
    public static void SetButtonsNavigationVertical(Button[] buttonSet, bool includeInActive = false)
    {
        List <Button> buttonList = new List<Button> ();
        for(int i = 0; i < buttonSet.Length; i++)
        {
            buttonList.Add(buttonSet[i]);
        }
        SetButtonsNavigationVertical(buttonList, includeInActive);
    }

    /// <summary>
    /// Create navigation between buttons in vertical axis for keyboard & controller inputs
    /// </summary>
    /// <param name="buttonSet">Contains all button to declare navigation.</param>
    /// <param name="includeInActive">Options to declare navigation to button which include deactive button or not.</param>
    public static void SetButtonsNavigationVertical(List<Button> buttonSet, bool includeInActive = false)
    {
        int index = 0;
        Button lastInteractableButton = null;
        int firstButtonIndex = -1;
        int lastButtonIndex = -1;
        Navigation navigation;
        bool avoidDeactive = includeInActive ? false : true;
        bool inActiveBlocked = false;
        foreach (Button butt in buttonSet)
        {
            inActiveBlocked = butt.gameObject.activeInHierarchy;
            if (includeInActive)
            {
                inActiveBlocked = true;
            }
            if (butt.interactable && inActiveBlocked)
            {
                if(firstButtonIndex < 0)
                {
                    firstButtonIndex = index;
                }
                if(lastInteractableButton == null)
                {
                    lastInteractableButton = butt;
                }
                lastButtonIndex = index;
                navigation = butt.navigation;
                navigation.mode = Navigation.Mode.Vertical;
                butt.navigation = navigation;
            }
            index++;
        }

        if(lastButtonIndex > firstButtonIndex && firstButtonIndex >= 0)
        {
            // Indices here point into buttonSet itself, so the links from each middle button go to
            // the entries just before and after it in buttonSet. The first and last chosen buttons
            // wrap to each other.
            navigation = buttonSet[firstButtonIndex].navigation;
            navigation.mode = Navigation.Mode.Explicit;
            navigation.selectOnUp = buttonSet[lastButtonIndex];
            navigation.selectOnDown = buttonSet[firstButtonIndex + 1];
            buttonSet[firstButtonIndex].navigation = navigation;

            index = firstButtonIndex + 1;
            for (; index < lastButtonIndex; ++index)
            {
                navigation = buttonSet[index].navigation;
                navigation.mode = Navigation.Mode.Explicit;
                navigation.selectOnUp = buttonSet[index - 1];
                navigation.selectOnDown = buttonSet[index + 1];
                buttonSet[index].navigation = navigation;
            }

            navigation = buttonSet[lastButtonIndex].navigation;
            navigation.mode = Navigation.Mode.Explicit;
            navigation.selectOnUp = buttonSet[lastButtonIndex - 1];
            navigation.selectOnDown = buttonSet[firstButtonIndex];
            buttonSet[lastButtonIndex].navigation = navigation;
        }
        else if(firstButtonIndex >= 0)
        {
            navigation = buttonSet[firstButtonIndex].navigation;
            navigation.mode = Navigation.Mode.None;
            buttonSet[firstButtonIndex].navigation = navigation;
        }
    }
    
    /// <summary>
    /// Create navigation between buttons for keyboard & controller inputs based on orientation
    /// </summary>
    /// <param name="buttonSet">Contains all button to declare navigation.</param>
    /// <param name="includeInActive">Options to declare navigation to button which include deactive button or not.</param>
    public static void SetButtonsNavigation(List<Button> buttonSet, BaseEnum.Orientation orientation, bool includeInActive = false)
    {
        int index = 0;
        int firstButtonIndex = -1;
        int lastButtonIndex = -1;
        Navigation navigation;
        bool avoidDeactive = includeInActive ? false : true;
        bool inActiveBlocked = false;
        List<Button> interactableButtons = new List<Button>();
        foreach (Button butt in buttonSet)
        {
            inActiveBlocked = butt.gameObject.activeInHierarchy;
            if (includeInActive)
            {
                inActiveBlocked = true;
            }
            if (butt.interactable && inActiveBlocked)
            {
                if (firstButtonIndex < 0)
                {
                    firstButtonIndex = index;
                }
                
                lastButtonIndex = index;
                interactableButtons.Add(butt);
            }
            index++;
        }
        // After the scan, indices refer to the compacted interactableButtons list, so the
        // positions found during the scan are replaced by 0 and Count - 1.
        firstButtonIndex = 0;
        lastButtonIndex = interactableButtons.Count - 1;
        if (interactableButtons.Count > 1 && firstButtonIndex >= 0)
        {
            navigation = interactableButtons[firstButtonIndex].navigation;
            // Orientation None turns navigation off on every button instead of linking them.
            if(orientation != BaseEnum.Orientation.None)
            {
                navigation.mode = Navigation.Mode.Explicit;
            }
            else
            {
                navigation.mode = Navigation.Mode.None;
            }

            if(orientation == BaseEnum.Orientation.Vertical)
            {
                navigation.selectOnUp = interactableButtons[lastButtonIndex];
                navigation.selectOnDown = interactableButtons[firstButtonIndex + 1];
            }
            else if(orientation == BaseEnum.Orientation.Horizontal)
            {
                navigation.selectOnLeft = interactableButtons[lastButtonIndex];
                navigation.selectOnRight = interactableButtons[firstButtonIndex + 1];
            }
            else if (orientation == BaseEnum.Orientation.Both)
            {
                navigation.mode = Navigation.Mode.Automatic;
            }
            interactableButtons[firstButtonIndex].navigation = navigation;

            index = firstButtonIndex + 1;
            for (; index < lastButtonIndex; ++index)
            {
                navigation = interactableButtons[index].navigation;
                if (orientation != BaseEnum.Orientation.None)
                {
                    navigation.mode = Navigation.Mode.Explicit;
                }
                else
                {
                    navigation.mode = Navigation.Mode.None;
                }

                if (orientation == BaseEnum.Orientation.Vertical)
                {
                    navigation.selectOnUp = interactableButtons[index - 1];
                    navigation.selectOnDown = interactableButtons[index + 1];
                }
                else if (orientation == BaseEnum.Orientation.Horizontal)
                {
                    navigation.selectOnLeft = interactableButtons[index - 1];
                    navigation.selectOnRight = interactableButtons[index + 1];
                }
                else if (orientation == BaseEnum.Orientation.Both)
                {
                    navigation.mode = Navigation.Mode.Automatic;
                }
                interactableButtons[index].navigation = navigation;
            }
            
            navigation = interactableButtons[lastButtonIndex].navigation;
            if (orientation != BaseEnum.Orientation.None)
            {
                navigation.mode = Navigation.Mode.Explicit;
            }
            else
            {
                navigation.mode = Navigation.Mode.None;
            }

            if (orientation == BaseEnum.Orientation.Vertical)
            {
                navigation.selectOnUp = interactableButtons[lastButtonIndex - 1];
                navigation.selectOnDown = interactableButtons[firstButtonIndex];
            }
            else if (orientation == BaseEnum.Orientation.Horizontal)
            {
                navigation.selectOnLeft = interactableButtons[lastButtonIndex - 1];
                navigation.selectOnRight = interactableButtons[firstButtonIndex];
            }
            else if (orientation == BaseEnum.Orientation.Both)
            {
                navigation.mode = Navigation.Mode.Automatic;
            }

            interactableButtons[lastButtonIndex].navigation = navigation;
        }
        else if (interactableButtons.Count == 1)
        {
            navigation = interactableButtons[firstButtonIndex].navigation;
            navigation.mode = Navigation.Mode.None;
            interactableButtons[firstButtonIndex].navigation = navigation;
        }
    }

    /// <summary>
    /// Create navigation between buttons laid out in a grid for keyboard & controller inputs
    /// </summary>
    /// <param name="buttonSet">Contains all button to declare navigation.</param>
    /// <param name="seenCol">Number of columns in the grid.</param>
    /// <param name="includeInActive">Options to declare navigation to button which include deactive button or not.</param>
    public static void SetGridButtonsNavigation(List<Button> buttonSet, int seenCol, bool includeInActive = false)
    {
        int index = 0;
        int firstButtonIndex = -1;
        int lastButtonIndex = -1;
        Navigation navigation;
        bool avoidDeactive = includeInActive ? false : true;
        bool inActiveBlocked = false;
        List<Button> interactableButtons = new List<Button>();
        // Grid positions are counted over the interactable buttons only, so skipped buttons shift
        // every later button one cell back.
        foreach (Button butt in buttonSet)
        {
            inActiveBlocked = butt.gameObject.activeInHierarchy;
            if (includeInActive)
            {
                inActiveBlocked = true;
            }
            if (butt.interactable && inActiveBlocked)
            {
                if (firstButtonIndex < 0)
                {
                    firstButtonIndex = index;
                }

                lastButtonIndex = index;
                interactableButtons.Add(butt);
            }
            index++;
        }
        firstButtonIndex = 0;
        lastButtonIndex = interactableButtons.Count - 1;
        if (interactableButtons.Count > 1 && firstButtonIndex >= 0)
        {
            
            for (index = firstButtonIndex; index <= lastButtonIndex; ++index)
            {
                navigation = interactableButtons[index].navigation;
                navigation.mode = Navigation.Mode.Explicit;
                // Up and down are only linked when there is more than one row. A single row keeps
                // only left and right. seenCol must be positive, since zero throws
                // DivideByZeroException here.
                if (lastButtonIndex >= seenCol)
                {
                    if(index - seenCol < firstButtonIndex)
                    {
                        // Up from the top row wraps to the same column in the last row, clamped to
                        // the last button when that row is shorter. With seenCol 3 and 8 buttons
                        // (last index 7), index 1 goes to 1 + 3 * 2 = 7, and index 2 gives 8,
                        // clamped to 7.
                        int refVal = index + (seenCol * (lastButtonIndex / seenCol));
                        navigation.selectOnUp = interactableButtons[refVal > lastButtonIndex ? lastButtonIndex : refVal];
                    }
                    else
                    {
                        navigation.selectOnUp = interactableButtons[index - seenCol];
                    }

                    if (index + seenCol > lastButtonIndex)
                    {
                        // Down past the end goes to the same column in the first row when already
                        // in the last row, or to the last button otherwise. With seenCol 3 and
                        // last index 7, index 6 (row 2) goes to 6 % 3 = 0, and index 5 (row 1)
                        // goes to 7.
                        int refVal = (index / seenCol == lastButtonIndex / seenCol) ? (index % seenCol) : lastButtonIndex;
                        navigation.selectOnDown = interactableButtons[refVal];
                    }
                    else
                    {
                        navigation.selectOnDown = interactableButtons[index + seenCol];
                    }
                }

                // Left and right wrap across the whole list, not within a row: left of the first
                // button is the last, and right of the last is the first.
                navigation.selectOnLeft = interactableButtons[index - 1 < firstButtonIndex ? lastButtonIndex : index - 1];
                navigation.selectOnRight = interactableButtons[index + 1 > lastButtonIndex ? firstButtonIndex : index + 1];
                interactableButtons[index].navigation = navigation;
            }
        }
        else if (interactableButtons.Count == 1)
        {
            navigation = interactableButtons[firstButtonIndex].navigation;
            navigation.mode = Navigation.Mode.None;
            interactableButtons[firstButtonIndex].navigation = navigation;
        }
    }
    #endregion

    public static bool IsAnyInEnumerable<T>(IEnumerable<T> data)
    {
        // Null is treated the same as an empty sequence.
        return data != null && data.Any();
    }

    public static int GetDialogueID(String DialogueName)
    {
        try
        {
            // Enum.Parse is case-sensitive and also accepts numeric strings. A null, empty or
            // unknown name throws and is mapped to -1.
            object eff = Enum.Parse(typeof(DialoguerDialogues), DialogueName);
            return (int)eff;
        }
        catch (Exception)
        {
            return -1;
        }
    }

    /// <summary>
    /// Get Random number between Min until Max-1
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns>min -> Max-1</returns>
    public static int Random(int min, int max)
    {
        // Next excludes max, so the result lies from min to max - 1. When min equals max it
        // returns min, and min above max throws ArgumentOutOfRangeException.
        int res = rnd.Next(min, max);
        return res == max ? res - 1 : res;
    }

    /// <summary>
    /// Get Random number between Min and Max, stepping back by 1 if Max is hit
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns>min -> below Max</returns>
    public static float Random(float min, float max)
    {
        // NextDouble lies in [0, 1), so the result is normally below max. If rounding lands
        // exactly on max, it steps back by 1 but never below min.
        float res = min + (float)rnd.NextDouble() * (max - min);
        
        if (res == max)
        {
            res -= 1f;
            if (res < min)
            {
                res = min;
            }
        }
        return res;
    }

    /// <summary>
    /// Start dialogue by string name.
    /// </summary>
    /// <param name="name">Dialogue name</param>
    public static void StartDialogue(String name)
    {
        StartDialogue(GetDialogueID(name));
    }

    /// <summary>
    /// Start dialogue by ID of the dialogue.
    /// </summary>
    /// <param name="dialogIndex">Dialogue ID</param>
    public static void StartDialogue(int dialogIndex)
    {
        // The quest check runs before the dialogue starts and receives the enum member name. For a
        // number with no member, ToString gives the number as text. The check is skipped when no
        // QuestManager exists.
        if (QuestManager.Instance != null)
        {
            QuestManager.Instance.CheckTaskDialog(((DialoguerDialogues)dialogIndex).ToString());
        }

        Dialoguer.StartDialogue(dialogIndex);
    }


    /// <summary>
    /// Copy Component to the target game object
    /// </summary>
    /// <param name="original">The component to Copy</param>
    /// <param name="destination">The target game object</param>
    /// <returns></returns>
    public static Component CopyComponent(Component original, GameObject destination)
    {
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        // Copied fields can be restricted with BindingFlags
        System.Reflection.FieldInfo[] fields = type.GetFields(); 
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy;
    }

    /// <summary>
    /// Deep copy of a serializable object
    /// </summary>
    /// <typeparam name="T">Type of the object to copy</typeparam>
    /// <param name="obj">The object to Copy</param>
    /// <returns></returns>
    public static T DeepCopy<T>(T obj)
    {
        using (var ms = new MemoryStream())
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(ms, obj);
            // Writing leaves the stream at its end, so it is rewound before reading back. T and
            // everything it references must be marked Serializable, or Serialize throws.
            ms.Position = 0;

            return (T) formatter.Deserialize(ms);
        }
    }

    /// <summary>
    /// Get if the point is inside the collider.
    /// </summary>
    /// <param name="test"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    public static bool IsInside(Collider test, Vector3 point)
    {
        var center = test.bounds.center;

        // Casts from the point toward the bounds center, no farther than the center.
        // Collider.Raycast tests only this collider, so any surface hit on the way means the point
        // lies outside, and no hit counts as inside.
        var dir = center-point;
        Ray r = new Ray(point, dir);
        RaycastHit hit;
        bool result = test.Raycast(r, out hit, dir.magnitude);
        return !result;
    }
}
