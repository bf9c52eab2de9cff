/*
 * Defines serializable pairs of fixed field types, each with field-setting and copying
 * constructors, for storing paired values such as key bindings or named numbers.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector2Integer
{
    public int x;
    public int y;

    public Vector2Integer()
    {
        x = 0;
        y = 0;
    }

    public Vector2Integer(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Copies both fields from another instance, so the new pair can be changed without affecting
    /// the source.
    /// </summary>
    public Vector2Integer(Vector2Integer NewVector)
    {
        x = NewVector.x;
        y = NewVector.y;
    }

    /// <summary>
    /// The casts truncate toward zero, so (1.9, -1.9) becomes (1, -1).
    /// </summary>
    public Vector2Integer(Vector2 FloatVector)
    {
        x = (int)FloatVector.x;
        y = (int)FloatVector.y;
    }
}
[Serializable]
public class Vector2KeycodeString
{
    public UnityEngine.KeyCode x;
    public string y;

    public Vector2KeycodeString(UnityEngine.KeyCode x, string y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2KeycodeString(Vector2KeycodeString NewVector)
    {
        x = NewVector.x;
        y = NewVector.y;
    }
}

[Serializable]
public class Vector2String
{
    public string x;
    public string y;

    public Vector2String()
    {
        x = string.Empty;
        y = string.Empty;
    }

    public Vector2String(string x, string y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2String(Vector2String NewVector)
    {
        x = NewVector.x;
        y = NewVector.y;
    }
}

[Serializable]
public class VectorStringDouble
{
    public string x;
    public double y;

    public VectorStringDouble()
    {
        x = string.Empty;
        y = 0;
    }

    public VectorStringDouble(string x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public VectorStringDouble(VectorStringDouble NewVector)
    {
        x = NewVector.x;
        y = NewVector.y;
    }
}

[Serializable]
public class VectorStringInteger
{
    public string x;
    public int y;

    public VectorStringInteger()
    {
        x = string.Empty;
        y = 0;
    }

    public VectorStringInteger(string x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public VectorStringInteger(VectorStringInteger NewVector)
    {
        x = NewVector.x;
        y = NewVector.y;
    }
}

/// <summary>
/// Unlike the pair classes above, this is a struct, so assignment copies the pair while both copies
/// still refer to the same Transform.
/// </summary>
[Serializable]
public struct VectorTransformBool
{
    public Transform x;
    public bool y;

    public VectorTransformBool(Transform x, bool y)
    {
        this.x = x;
        this.y = y;
    }
}
