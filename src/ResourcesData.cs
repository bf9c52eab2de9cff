using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Resources object.
/// </summary>
[Serializable]
public class ResourcesObject
{
    /// <summary>
    /// The name.
    /// </summary>
    public string Name;

    /// <summary>
    /// The resources object.
    /// </summary>
    public GameObject ResourcesObj;

    /// <summary>
    /// Initializes a new instance of the <see cref="ResourcesObject"/> class.
    /// </summary>
    public ResourcesObject() {
        // Starts empty rather than null so name comparisons and serialization work before a name
        // is set. The object reference is left for the inspector or the other constructor to fill.
        Name = string.Empty;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ResourcesObject"/> class.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="obj">Object.</param>
    public ResourcesObject(string name, GameObject obj) {
        // Stores the given name and object as they are, with no null or duplicate check.
        Name = name;
        ResourcesObj = obj;
    }
}

/// <summary>
/// Resources data.
/// </summary>
[Serializable]
public class ResourcesData : MonoBehaviour
{
    /// <summary>
    /// The resources.
    /// </summary>
    public List<ResourcesObject> Resources;

    /// <summary>
    /// Initializes a new instance of the <see cref="ResourcesData"/> class.
    /// </summary>
    public ResourcesData() {
        // Starts with an empty list so callers can add entries without a null check.
        Resources = new List<ResourcesObject>();
    }
}
