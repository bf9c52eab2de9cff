/*
 * Serializable graph node for an editor: an ID, integer lists of parents and children, its
 * on-screen Rect and a NodeType that defaults to QUEST.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Calberix.database;

[Serializable]
public class EditorNodeData
{
    public string NodeID;
    public List<int> Parent;
    public List<int> Child;
    public Rect NodeRect;
    public NodeType NodeType;
    public EditorNodeData()
    {
        NodeType = NodeType.QUEST;
        NodeID = string.Empty;
        Parent = new List<int>();
        Child = new List<int>();
        NodeRect = new Rect();
    }
}
