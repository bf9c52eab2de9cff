using System;
using System.Collections.Generic;
using Calberix.core;

/// <summary>
/// Character's Attribute Growth to set scale of each growths per level in each encounter
/// When using, will grab this data to calculate
/// </summary>
[Serializable]
public class EncounterGrowth
{
    /// <summary>
    /// Names the growth set; the per-level scale per attribute is in AttributeGrowth.
    /// </summary>
    public string Name;
    public List<AttributeValue> AttributeGrowth;

    #region public methods
    /// <summary>
    /// Default constructor
    /// </summary>
    public EncounterGrowth()
    {
        this.Name = string.Empty;
        this.AttributeGrowth = new List<AttributeValue>();
    }
    #endregion
}
