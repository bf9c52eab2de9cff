/*
 * Drives a row of tabs that cycle with the left and right tab buttons. Update polls input, and
 * ShiftTab wraps the index between 0 and _MaxIndex. ShiftTabTo restyles the old and new tab
 * images, plays a scroll sound when the index changes, and notifies the registered shifting
 * functions and OnShift. An optional pre-shift delegate, polled each frame, can block shifting.
 * Registering a shifting function sets the wrap limit; otherwise the limit comes from the tab
 * image count on enable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Calberix.GameSettings;

public class ShiftTabController : MonoBehaviour
{
    //Object to Shift
    private int     _CurrIndex;
    /// <summary>
    /// The last index reachable by cycling. A value of 0 counts as unset and is replaced on enable
    /// by TabImages.Length - 1.
    /// </summary>
    private int     _MaxIndex;

    //Pre Shift Function
    private bool            _IsUsePreShift = false;
    public delegate bool    PreShift();
    public delegate void    ShiftingFunction(int index);

    public ChangeGraphicType ShiftGraphicType;
    public ImageShiftSprite[] TabImages;
    public Color SelectedColor;
    public Color DeselectedColor;
    public UnityEvent OnShift;

    [Serializable]
    public class ImageShiftSprite
    {
        public Image TargetImage;
        [Header("Only Used in ChangeSprite Type")]
        public Sprite NormalSprite;
        public Sprite SelectedSprite;
        public UnityEvent OnShiftHere;

        public void ChangeToNormal()
        {
            if(TargetImage)
            {
                TargetImage.sprite = NormalSprite;
            }
        }

        public void ChangeToSelected()
        {
            if (TargetImage)
            {
                TargetImage.sprite = SelectedSprite;
            }
        }
    }
    public enum ChangeGraphicType
    {
        ChangeColor, ChangeSprite
    }

    private event PreShift OnPreShift;
    private event ShiftingFunction OnShiftingFunction;

    /// <summary>
    /// Holds the last pre-shift result. After a delegate returns false, shifting stays blocked
    /// until one returns true, even if that delegate is later removed.
    /// </summary>
    private bool _CanShift = true;

    void Awake()
    {
        // Puts every tab in its deselected look before Start selects one.
        for (int i = 0; i < TabImages.Length; i++)
        {
            DeselectImage(i);
        }
    }

    /// <summary>
    /// Lets OnEnable skip the reset on the first enable, because Start does it then. Later
    /// re-enables return to tab 0.
    /// </summary>
    private bool _IsFirstLaunch = true;
    public bool FirstTabOnStart = true;

    void Start()
    {
        if (FirstTabOnStart)
            ShiftTabTo(0);

        _IsFirstLaunch = false;
    }

    void OnEnable()
    {
        if (!_IsFirstLaunch && FirstTabOnStart)
            ShiftTabTo(0);

        // This fallback applies only while _MaxIndex is still 0; with four tab images the limit
        // becomes 3.
        if(_MaxIndex == 0)
        {
            _MaxIndex = TabImages.Length - 1;
        }
    }

    void Update()
    {
        if (_IsUsePreShift && OnPreShift != null)
        {
            _CanShift = OnPreShift();
        }

        // Input is ignored while pre-shift blocks it or while GlobalGameStatus flag 5 or 6 is set.
        if (_CanShift && !GlobalGameStatus.Instance.StateStatus[5]
            && !GlobalGameStatus.Instance.StateStatus[6])
        {
            // Left wins when both buttons are pressed in the same frame.
            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabL"))
            {
                ShiftTab(-1);
            }
            else if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("ChangeTabR"))
            {
                ShiftTab(1);
            }
        }
    }

    /// <summary>
    /// Shows one tab image per sprite and hides the rest. With 5 images and 3 sprites, images 3 and
    /// 4 are hidden. It sets sprites directly and leaves _MaxIndex unchanged.
    /// </summary>
    public void SetImageArray(Sprite[] items)
    {
        for(int i = 0; i < TabImages.Length; i++)
        {
            if(i < items.Length)
            {
                TabImages[i].TargetImage.gameObject.SetActive(true);
                TabImages[i].TargetImage.sprite = items[i];
            }
            else
            {
                TabImages[i].TargetImage.gameObject.SetActive(false);
            }
        }
    }

    private void FirstLaunchTab()
    {
        // With no tabs there is nothing to select. Otherwise every tab is reset before tab 0 is
        // selected.
        if (TabImages.Length == 0) { return; }

        for (int i = 0; i < TabImages.Length; i++)
            DeselectImage(i);

        SelectImage(0);
    }

    private void SelectImage(int index)
    {
        // ChangeSprite swaps in the selected sprite, and any other type tints with SelectedColor.
        // OnShiftHere fires on every selection, including reselecting the current tab.
        if(ShiftGraphicType == ChangeGraphicType.ChangeSprite)
        {
            TabImages[index].ChangeToSelected();
        }
        else
        {
            TabImages[index].TargetImage.color = SelectedColor;
        }

        if(TabImages[index].OnShiftHere != null)
            TabImages[index].OnShiftHere.Invoke();
    }

    private void DeselectImage(int index)
    {
        if (ShiftGraphicType == ChangeGraphicType.ChangeSprite)
        {
            TabImages[index].ChangeToNormal();
        }
        else
        {
            TabImages[index].TargetImage.color = DeselectedColor;
        }
    }

    public void ShiftTabTo(int index)
    {
        // Deselecting before selecting means that when index equals _CurrIndex, the tab still ends
        // up selected.
        DeselectImage(_CurrIndex);
        SelectImage(index);

        if(index != _CurrIndex)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Scroll);
        }

        _CurrIndex = index;

        if (OnShiftingFunction != null)
        {
            OnShiftingFunction(_CurrIndex);
        }

        if (OnShift != null)
            OnShift.Invoke();
    }

    private void ShiftTab(int increment)
    {
        int i = _CurrIndex;

        i += increment;

        // Wraps in both directions: with _MaxIndex 3, moving right from 3 gives 0 and moving left
        // from 0 gives 3.
        if (i > _MaxIndex)
        {
            i = 0;
        }
        else if (i < 0)
        {
            i = _MaxIndex;
        }

        ShiftTabTo(i);

        if (OnShiftingFunction != null)
        {
            OnShiftingFunction(_CurrIndex);
        }
    }

    /// <summary>
    /// With several pre-shift delegates registered, the multicast call returns only the last
    /// delegate's result.
    /// </summary>
    public void RegisterPreShiftFunction(PreShift preShift)
    {
        _IsUsePreShift = true;
        OnPreShift += preShift;
    }

    /// <summary>
    /// The latest registration decides _MaxIndex and overrides the tab image count.
    /// </summary>
    public void RegisterShiftingFunction(ShiftingFunction shiftingFunction, int maxShiftIndex)
    {
        _MaxIndex = maxShiftIndex;
        OnShiftingFunction += shiftingFunction;
    }

    public void RemovePreShiftFunction(PreShift preShift)
    {
        OnPreShift -= preShift;
        if (OnPreShift == null) { _IsUsePreShift = false; }
    }

    /// <summary>
    /// Once no shifting function remains, _MaxIndex drops to 0 and is recomputed from TabImages on
    /// the next enable.
    /// </summary>
    public void RemoveShiftingFunction(ShiftingFunction shiftingFunction)
    {
        OnShiftingFunction -= shiftingFunction;
        if (OnShiftingFunction == null)
        {
            _MaxIndex = 0;
        }
    }
}
