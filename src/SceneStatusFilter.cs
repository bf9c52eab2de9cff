using System.Collections.Generic;
using Calberix.core;

/// <summary>
/// Sets the status of the story's scenes for a loaded game, after its story progress, quests and
/// tutorials came back and before the world loads (PartyManager.DeserializeFromSave), from the
/// story table (Database.storyData).
/// progression: the active events (StoryProgression.ActiveEventID, the ones the rooms' story
/// triggers play, RoomController.SetTriggersActive) are worked out again: a finished event or one
/// the table does not hold leaves, an active one stays; an event becomes active when a finished
/// event lists its scene in SceneActiveAfterTrigger, or when no event lists it there (a start of
/// the story).
/// tutorial: the tutorial steps (CalberixBackend.ListTutorialSteps) are completed as the loaded
/// game has seen them (Database.Tutorial).
/// quest: no story entry and no quest names the other, so quests leave the scenes as they are.
/// </summary>
public static class SceneStatusFilter
{
    public static void FilterScene(bool quest = true, bool tutorial = false, bool progression = true)
    {
        CalberixBackend backend = CalberixBackend.Instance;
        if (progression)
        {
            StoryProgression story = PartyManager.Instance.StoryProgression;
            StoryDatabase table = backend.CalberixDatabase.storyData;
            List<string> active = new List<string>();
            for (int i = 0; i < table.Count; i++)
            {
                StoryData entry = table.Get(i);
                if (story.FinishedEventID.Contains(entry.ID))
                    continue;
                bool listed = false, opened = story.ActiveEventID.Contains(entry.ID);
                for (int j = 0; j < table.Count; j++)
                {
                    StoryData other = table.Get(j);
                    if (other.SceneActiveAfterTrigger.Exists(x => x.WorldTriggerID == entry.Scene.WorldTriggerID && x.WorldEvent == entry.Scene.WorldEvent))
                    {
                        listed = true;
                        opened |= story.FinishedEventID.Contains(other.ID);
                    }
                }
                if (opened || !listed)
                    active.Add(entry.ID);
            }
            story.ActiveEventID = active;
        }
        if (tutorial)
        {
            foreach (TutorialSteps step in backend.ListTutorialSteps)
            {
                bool seen;
                if (backend.CalberixDatabase.Tutorial.TutorialSeen.TryGetValue(step.Name, out seen))
                    step.IsCompleted = seen;
            }
        }
    }
}
