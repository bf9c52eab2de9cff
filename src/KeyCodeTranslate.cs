/*
 * Serializable mapping from a Unity KeyCode or an input axis name to two display names and two
 * icon sprites. The constructor starts with KeyCode.None, empty strings and two newly created
 * Sprite objects.
 */
using System;
using UnityEngine;

[System.Serializable]
public class KeyCodeTranslate
{
    public KeyCode KeyCode;
    public string AxisCode;
    public string KeyName;
    public string KeyName_2;
    public Sprite Icon;
    public Sprite Icon2;


    public KeyCodeTranslate()
    {
        this.KeyCode = KeyCode.None;
        this.AxisCode = string.Empty;
        this.KeyName = string.Empty;
        this.KeyName_2 = string.Empty;
        this.Icon = new Sprite();
        this.Icon2 = new Sprite();
    }
}
