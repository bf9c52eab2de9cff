/*
 * Serializable story entry: an ID, one QuestWorldEvents scene, and further scenes listed as active
 * after its trigger.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StoryData
{
    public string ID = string.Empty;
    public QuestWorldEvents Scene = new QuestWorldEvents();

    public List<QuestWorldEvents> SceneActiveAfterTrigger = new List<QuestWorldEvents>();
}
