/*
 * Serializable pairing of a version string with a modification made of a material and game
 * objects; the default constructor gives an empty version and an empty Content.
 */
using System;
using UnityEngine;

[Serializable]
public class RoomVersion
{
    [Serializable]
    public class Content
    {
        public Material material;
        public GameObject[] gameObjects;
    }

    public string version;
    public Content modification;

    public RoomVersion()
    {
        version = string.Empty;
        modification = new Content();
    }
}
