/*
 * Static helpers that switch groups of UI controls on or off. The targets are either every Button,
 * Slider or Selectable under a parent GameObject, or every Button in a given list. Each call
 * gathers its targets once, then loops over them and sets either interactable or the component's
 * enabled flag. Variants ending in Except leave one control out, although the parent Button
 * versions also force that control to the opposite state. Nothing is stored between calls, so a
 * later call simply overwrites the state an earlier one set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeInteractableObject
{
    public static void DisableAllButtonInParent(GameObject targetParent, bool isDisableComponent = false)
    {
        // GetComponentsInChildren includes the parent itself and by default only active objects,
        // so Buttons on inactive children keep their state.
        Button[] targetObjectBtn = targetParent.GetComponentsInChildren<Button>();

        foreach (Button btn in targetObjectBtn)
        {
            // With isDisableComponent the Button component is switched off instead, and its
            // interactable flag keeps whatever value it had.
            if (isDisableComponent)
            {
                btn.enabled = false;
            }
            else
            {
                btn.interactable = false;
            }
        }
    }

    public static void DisableAllButtonInParentExcept(GameObject targetParent, GameObject exception)
    {
        Button[] targetObjectBtn = targetParent.GetComponentsInChildren<Button>();

        foreach (Button btn in targetObjectBtn)
        {
            // The exception is made interactable rather than just skipped, so after the call its
            // button is usable while the others are not.
            if (btn.gameObject == exception)
            {
                btn.interactable = true;
                continue;
            }
            btn.interactable = false;
            
        }
    }

    public static void EnableAllButtonInParent(GameObject targetParent, bool isEnableComponent = false)
    {
        Button[] targetObjectBtn = targetParent.GetComponentsInChildren<Button>();

        foreach (Button btn in targetObjectBtn)
        {
            if (isEnableComponent)
            {
                btn.enabled = true;
            }
            else
            {
                btn.interactable = true;
            }
        }
    }

    public static void EnableAllButtonInParentExcept(GameObject targetParent, GameObject exception)
    {
        Button[] targetObjectBtn = targetParent.GetComponentsInChildren<Button>();

        foreach (Button btn in targetObjectBtn)
        {
            // This is the inverse of the disable variant: the exception is forced non-interactable
            // while every other button becomes interactable.
            if (btn.gameObject == exception)
            {
                btn.interactable = false;
                continue;
            }
            btn.interactable = true;
        }
    }

    /// <summary>
    /// The list variants act on exactly the Buttons given, active or not, and need non-null
    /// entries.
    /// </summary>
    public static void DisableAllButtonInList(List<Button> targetList, bool isDisableComponent = false)
    {
        foreach (var btn in targetList)
        {
            if (isDisableComponent)
            {
                btn.enabled = false;
            }
            else
            {
                btn.interactable = false;
            }
        }
    }

    public static void DisableAllButtonInListExcept(List<Button> targetList, Button exception, bool isDisableComponent = false)
    {
        foreach (var btn in targetList)
        {
            // The list variants only skip the exception, so it keeps its previous state; here it
            // is matched by Button reference.
            if (btn == exception)
            {
                continue;
            }

            if (isDisableComponent)
            {
                btn.enabled = false;
            }
            else
            {
                btn.interactable = false;
            }
        }
    }

    public static void EnableAllButtonInList(List<Button> targetList, bool isEnableComponent = false)
    {
        foreach (var btn in targetList)
        {
            if (isEnableComponent)
            {
                btn.enabled = true;
            }
            else
            {
                btn.interactable = true;
            }
        }
    }

    public static void EnableAllButtonInListExcept(List<Button> targetList, GameObject exception, bool isEnableComponent = false)
    {
        foreach (var btn in targetList)
        {
            // Here the exception is a GameObject, compared with each button's gameObject rather
            // than by Button reference.
            if (btn.gameObject == exception)
            {
                continue;
            }

            if (isEnableComponent)
            {
                btn.enabled = true;
            }
            else
            {
                btn.interactable = true;
            }
        }
    }

    public static void DisableAllSliderInParent(GameObject targetParent)
    {
        // Sliders are switched through the component's enabled flag, not through interactable.
        Slider[] targetObjectBtn = targetParent.GetComponentsInChildren<Slider>();

        foreach (Slider btn in targetObjectBtn)
        {
            btn.enabled = false;
        }
    }

    /// <summary>
    /// The Slider Except variants skip the exception, leaving its enabled flag unchanged.
    /// </summary>
    public static void DisableAllSliderInParentExcept(GameObject targetParent, GameObject exception)
    {
        Slider[] targetObjectBtn = targetParent.GetComponentsInChildren<Slider>();

        foreach (Slider btn in targetObjectBtn)
        {
            if (btn.gameObject == exception)
            {
                continue;
            }

            btn.enabled = false;
        }
    }

    public static void EnableAllSliderInParent(GameObject targetParent)
    {
        Slider[] targetObjectBtn = targetParent.GetComponentsInChildren<Slider>();

        foreach (Slider btn in targetObjectBtn)
        {
            btn.enabled = true;
        }
    }

    public static void EnableAllSliderInParentExcept(GameObject targetParent, GameObject exception)
    {
        Slider[] targetObjectBtn = targetParent.GetComponentsInChildren<Slider>();

        foreach (Slider btn in targetObjectBtn)
        {
            if (btn.gameObject == exception)
            {
                continue;
            }

            btn.enabled = true;
        }
    }

    public static void DisableAllInteractableObjectInParent(GameObject targetParent)
    {
        // Selectable is the base of Button, Slider, Toggle, Scrollbar, Dropdown and InputField, so
        // every one of these under the parent is affected.
        Selectable[] targetObjectBtn = targetParent.GetComponentsInChildren<Selectable>();

        foreach (Selectable btn in targetObjectBtn)
        {
            btn.interactable = false;
        }
    }

    /// <summary>
    /// This variant sets interactable false on each Selectable, like
    /// DisableAllInteractableObjectInParent.
    /// </summary>
    public static void DisableAllInteractableObjectInParentExcept(GameObject targetParent, GameObject exception)
    {
        Selectable[] targetObjectBtn = targetParent.GetComponentsInChildren<Selectable>();

        foreach (Selectable btn in targetObjectBtn)
        {
            // The exception is skipped and keeps its current interactable state.
            if (btn.gameObject == exception)
            {
                continue;
            }

            btn.interactable = false;
        }
    }

    public static void EnableAllInteractableObjectInParent(GameObject targetParent)
    {
        Selectable[] targetObjectBtn = targetParent.GetComponentsInChildren<Selectable>();

        foreach (Selectable btn in targetObjectBtn)
        {
            btn.interactable = true;
        }
    }

    public static void EnableAllInteractableObjectInParentExcept(GameObject targetParent, GameObject exception)
    {
        Selectable[] targetObjectBtn = targetParent.GetComponentsInChildren<Selectable>();

        foreach (Selectable btn in targetObjectBtn)
        {
            // Skipping leaves the exception as it was, unlike the parent Button Except variants,
            // which force it to the opposite state.
            if (btn.gameObject == exception)
            {
                continue;
            }

            btn.interactable = true;
        }
    }
}
