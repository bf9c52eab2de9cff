/*
 * Keeps a story's saved state: a fixed table of party model numbers, the IDs of active and
 * finished events, and the chapter. The constructor builds the table and empty lists. Copy and
 * CopyTo move all of that state between instances as new lists, so later edits to one instance
 * don't reach the other. ChangeModelData and GetLatestModelSet treat a numeric string as an index
 * into the model table.
 */
using System.Collections.Generic;
using System;

namespace Calberix.core
{
    [Serializable]
    public class StoryProgression
    {
        /// <summary>
        /// One int per party slot, reached by index; the constructor makes 15 slots, each starting
        /// at 0.
        /// </summary>
        public List<int> PartyModels;
        public List<string> ActiveEventID;
        public List<string> FinishedEventID;
        /// <summary>
        /// The story's chapter: a story starts in chapter 1 (CalberixSharedEvents.UpdateChapter moves it on).
        /// </summary>
        public int Chapter = 1;

        public StoryProgression()
        {
            PartyModels = new List<int>();
            // Fills slots 0 to 14, so IDs "0" to "14" are valid for ChangeModelData and
            // GetLatestModelSet.
            for (int x = 0; x < 15; x ++)
            {
                PartyModels.Add(0);
            }
            ActiveEventID = new List<string>();
            FinishedEventID = new List<string>();
        }

        /// <summary>
        /// Copies this instance into the other one by calling its Copy, the reverse direction of
        /// Copy.
        /// </summary>
        public void CopyTo(StoryProgression anotherClass)
        {
            anotherClass.Copy(this);
        }

        public void Copy(StoryProgression anotherClass)
        {
            // Builds a new list rather than sharing the source's, and takes the source's count, so
            // a source with fewer than 15 slots leaves this one shorter.
            this.PartyModels = new List<int>();
            for (int x = 0; x < anotherClass.PartyModels.Count; x++)
            {
                this.PartyModels.Add(anotherClass.PartyModels[x]);
            }
            this.Chapter = anotherClass.Chapter;
            // A null active-event list in the source resets both event lists here to empty ones.
            if(anotherClass.ActiveEventID == null)
            {
                this.ActiveEventID = new List<string>();
                this.FinishedEventID = new List<string>();
            }
            else
            {
                this.ActiveEventID = new List<string>(anotherClass.ActiveEventID);
                this.FinishedEventID = new List<string>(anotherClass.FinishedEventID);
            }

        }

        public void ChangeModelData(string ID, int set)
        {
            // The ID is parsed as a list index: "3" sets slot 3. Non-numeric text makes int.Parse
            // throw, and a number outside 0 to Count-1 makes the indexer throw.
            this.PartyModels[int.Parse(ID)] = set;
        }

        public int GetLatestModelSet(string ID)
        {
            return this.PartyModels[int.Parse(ID)];
        }
    }
}
