/*
 * Describes a recipe: the items and amounts it requires, the item it yields, its kind, level,
 * price and locked state. TryCombine reports whether the party currently holds enough of every
 * required item, without consuming anything.
 */
using System;
using System.Collections.Generic;

namespace Calberix.core
{
    [Serializable]
    public class BlueprintRequirement
    {
        public string AllItemID;
        public int Amount;
    
        public BlueprintRequirement()
        {
            this.AllItemID = string.Empty;
            this.Amount = 0;
        }
    }
    
    [Serializable]
    public class BluePrint
    {
        /// <summary>
        /// BluePrint ID
        /// </summary>
        public string ID;
        /// <summary>
        /// Character's ID
        /// </summary>
        public string CharacterID;
    
        public enum Type
        {
            Crafting,
            Alchemy
        }
    
        public int Level = 1;
        public string Description;
        public int Price;

        public string ResultItemID;

        public Type BluePrintType;
        public bool IsLocked = true;
    
        /// <summary>
        /// Each entry pairs an item ID with the quantity TryCombine demands. The constructor starts
        /// it empty, so a new blueprint needs nothing.
        /// </summary>
        public List<BlueprintRequirement> RequiredItems;
    
        /// <summary>
        /// Default contructor for BluePrint object
        /// </summary>
        public BluePrint()
        {
            this.ID = string.Empty;
            this.CharacterID = string.Empty;
            this.Description = string.Empty;
            this.Level = 1;
            this.Price = 0;

            this.ResultItemID = string.Empty;
            this.BluePrintType = Type.Crafting;
            this.RequiredItems = new List<BlueprintRequirement>();
            IsLocked = true;
        }

        public bool TryCombine()
        {
            bool unFtn = false;
            // Stops at the first requirement that falls short. An empty requirement list never
            // enters the loop, so TryCombine returns true.
            for (int i = 0; i < RequiredItems.Count && unFtn == false; i++)
            {
                BlueprintRequirement selectedItem = RequiredItems[i];
                bool ftn = false;
                var item = CalberixBackend.Instance.ItemData[selectedItem.AllItemID];
                // Counts the item in both the carried inventory and storage. For example, needing
                // 5 with 3 carried and 2 stored passes, since 5 <= 3 + 2.
                int comAmount = (PartyManager.Instance.Inventory.GetStackItem(item) +
                                 PartyManager.Instance.Storage.GetStackItem(item));
                if (selectedItem.Amount <= comAmount)
                {
                    ftn = true;
                }

                if (ftn == false)
                {
                    unFtn = true;
                }
            }

            return !unFtn;
        }
    }
}
