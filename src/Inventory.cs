/*
 * Holds a party's items in per-category lists of stacked slots, plus a parallel set of "Has Item
 * <id>" facts that mirror each item's stack. AddItems and DeleteItemsByItemID keep slot stacks,
 * facts and CurrentWeight in step. The CurrentWeight and MaxWeight setters flip IsOverWeight and
 * raise SetEncumberedEvent only when that flag changes, and the Gold setter raises MoneyChange.
 * Buying and selling check gold or the delete result before moving Gold. UseItem applies a
 * consumable's effects to party members whose ids are in the target list, then removes one from
 * the stack.
 */
using System.Collections.Generic;
using Calberix.core;
using UnityEngine;

[System.Serializable]
public class Inventory
{
    #region Fields
    // Indexed by Item.Type
    public List<ItemSlot>[] Items;

    // Indexed by Item.Type
    public List<Fact>[] InventoryFacs;

    private int _Gold;

    /// <summary>
    /// Sum of Stack × Weight over all slots, kept up to date by AddItems, DeleteItemsByItemID,
    /// DeleteAll and RecalculateCurrentSize.
    /// </summary>
    private int _CurrentWeight;
    private int _MaxWeight;

    /// <summary>
    /// Changed only by the CurrentWeight and MaxWeight setters, and events fire only on a change of
    /// this flag.
    /// </summary>
    public bool IsOverWeight;
    #endregion

    #region Constructor & Getter & Setter
    public Inventory()
    {
        _Gold = 0;
        // The limit starts at 0, so adding any item with positive weight marks the inventory over
        // weight until MaxWeight is set.
        _MaxWeight = 0;
        
        // There is one list per Item.Type value, from Weapon (0) to Key (4), matching
        // ItemTypeAmount (5). The size here is written as a literal.
        Items = new List<ItemSlot>[5];
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i] = new List<ItemSlot>();
        }
        InventoryFacs = new List<Fact>[5];
        for (int i = 0; i < InventoryFacs.Length; i++)
        {
            InventoryFacs[i] = new List<Fact>();
        }

        IsOverWeight = false;
    }

    /// <summary>
    /// An inventory that holds the items of an inventory table's row (each by its ID and stack).
    /// </summary>
    public Inventory(Calberix.database.InventoryModel model) : this()
    {
        // Each stored id goes through AddItems, so slots, facts, sort order and weight are built
        // the same way as during play. An id that ItemData maps to null is skipped because
        // AddItems returns false.
        foreach (Calberix.database.InventoryModel.ItemID item in model.item)
        {
            AddItems(item.AllItemID, item.Stack);
        }
    }

    /// <summary>
    /// Setting Gold, whether directly, through AddCurrency or through buying and selling, raises
    /// MoneyChange only when an EventManager instance exists. The value is stored as given, with no
    /// lower bound.
    /// </summary>
    public int Gold
    {
        get
        {
            return this._Gold;
        }
        set
        {
            this._Gold = value;

            if (EventManager.Instance)
                EventManager.Instance.TriggerEvent(new MoneyChange());
        }
    }

    /// <summary>
    /// Over weight means strictly above MaxWeight. Example: with MaxWeight 100, a weight of 100 is
    /// not over. At 101, IsOverWeight becomes true and one SetEncumberedEvent(true) fires. Further
    /// increases raise nothing until the weight drops back to 100 or below.
    /// </summary>
    public int CurrentWeight
    {
        get
        {
            return this._CurrentWeight;
        }
        set
        {
            this._CurrentWeight = value;

            if (!IsOverWeight && this._CurrentWeight > this.MaxWeight)
            {
                this.IsOverWeight = true;
                EventManager.Instance.TriggerEvent(new SetEncumberedEvent(this.IsOverWeight));
            }
            else if (this.IsOverWeight && this._CurrentWeight <= this.MaxWeight)
            {
                this.IsOverWeight = false;
                EventManager.Instance.TriggerEvent(new SetEncumberedEvent(this.IsOverWeight));
            }
        }
    }

    public void AddCurrency(int amount)
    {
        Gold += amount;
    }

    /// <summary>
    /// This runs the same check from the other side, so lowering the limit below the weight already
    /// carried also marks the inventory over weight.
    /// </summary>
    public int MaxWeight
    {
        get
        {
            return this._MaxWeight;
        }
        set
        {
            this._MaxWeight = value;

            if (!IsOverWeight && this._CurrentWeight > this._MaxWeight)
            {
                this.IsOverWeight = true;
                EventManager.Instance.TriggerEvent(new SetEncumberedEvent(this.IsOverWeight));
            }
            else if (this.IsOverWeight && this._CurrentWeight <= this._MaxWeight)
            {
                this.IsOverWeight = false;
                EventManager.Instance.TriggerEvent(new SetEncumberedEvent(this.IsOverWeight));
            }
        }
    }
    #endregion

    /// <summary>
    /// Searches only the list for the item's own category and matches by _ID, not by object
    /// reference.
    /// </summary>
    public bool Contains(Item item)
    {
        foreach (ItemSlot slot in this.Items[(int)item.ItemType])
        {
            if (slot.ItemMaster._ID == item._ID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the stack of the first slot with the same _ID in the item's category, or 0 when
    /// there is none.
    /// </summary>
    public int GetStackItem(Item item)
    {
        foreach (ItemSlot slot in this.Items[(int)item.ItemType])
        {
            if (slot.ItemMaster._ID == item._ID)
            {
                return slot.Stack;
            }
        }
        return 0;
    }

    /// <summary>
    /// Uses GetItem(string), which searches only Consumable slots, so ids of other categories give
    /// 0.
    /// </summary>
    public int GetStackItem(string itemID)
    {
        ItemSlot slot = this.GetItem(itemID);
        return slot == null ? 0 : slot.Stack;
    }

    public bool AddItem(Item itemToAdd)
    {
        return this.AddItems(itemToAdd, 1);
    }

    /// <summary>
    /// Looks the item up in CalberixBackend.Instance.ItemData. A null entry returns false and
    /// leaves the inventory unchanged.
    /// </summary>
    public bool AddItems(string itemID, int amount)
    {
        Item item = CalberixBackend.Instance.ItemData[itemID];

        if (item == null)
        {
            return false;
        }

        return this.AddItems(item, amount);
    }

    /// <summary>
    /// An existing slot with the same _ID gains amount; otherwise a new slot is added and the
    /// category is re-sorted with CompareItem. Then the category's fact is created or updated, Key
    /// items for which AchievementData.IsNut is true add to the nut count on every add, and weight
    /// grows. Amount is not checked, and the method always returns true.
    /// </summary>
    public bool AddItems(Item itemToAdd, int amount)
    {
        ItemSlot slot = this.Items[(int)itemToAdd.ItemType].Find(x => 
            x.ItemMaster._ID == itemToAdd._ID);
        if (slot != null)
        {
            // Exist
            slot.Stack += amount;
        }
        else
        {
            // New
            slot = new ItemSlot(itemToAdd);
            // ItemSlot(Item) starts the stack at 1, so it is overwritten with the requested
            // amount.
            slot.Stack = amount;
            this.Items[(int)itemToAdd.ItemType].Add(slot);

            // Sort the current inventory
            this.SortItem((int)itemToAdd.ItemType);
        }

        // The fact name is "Has Item " followed by the id, so item "X" is tracked as "Has Item X"
        // with its current stack as the value.
        Fact fact = this.InventoryFacs[(int)itemToAdd.ItemType].Find(x => 
            x.Name == "Has Item " + itemToAdd._ID);
        if (fact == null)
        {
            this.InventoryFacs[(int)itemToAdd.ItemType].Add(
            new Fact("Has Item " + slot.ItemMaster._ID, slot.Stack, string.Empty, new List<string>(), new List<string>())
            );
        }
        else
        {
            fact.Value = slot.Stack;
        }

        if(itemToAdd.ItemType == Item.Type.Key && PartyManager.Instance.AchievementData.IsNut(itemToAdd._ID))
        {
            // Add + 1 to nut count
            PartyManager.Instance.AchievementData.AddNutsCount(true);
        }

        // Re-calculate Weight
        this.CurrentWeight += itemToAdd.Weight * amount;
        // Before this return, weight grows by Weight × amount. Example: Weight 3 and amount 4 add
        // 12, which may flip IsOverWeight through the setter.
        return true;
    }

    /// <summary>
    /// Scans every category for the first slot with this id. It returns 0 after taking number from
    /// the slot, 2 when the stack is smaller than number (nothing changes), and 1 when no slot has
    /// the id. On success the fact takes the new stack, a slot that reaches 0 is removed, and
    /// CurrentWeight falls by Weight × number.
    /// </summary>
    public int DeleteItemsByItemID(string ItemID, int number)
    {
        for (int i = 0; i < this.Items.Length; i++)
        {
            foreach (ItemSlot slot in this.Items[i])
            {
                ItemSlot invenSlot = slot;
                if (invenSlot.ItemMaster._ID == ItemID)
                {
                    // Right Item
                    if (invenSlot.Stack >= number)
                    {
                        invenSlot.Stack -= number;

                        Fact fact = this.InventoryFacs[(int)invenSlot.ItemMaster.ItemType].Find(x => 
                            x.Name == "Has Item " + invenSlot.ItemMaster._ID);
                        if (fact == null)
                        {
                            this.InventoryFacs[(int)invenSlot.ItemMaster.ItemType].Add(
                                new Fact("Has Item " + invenSlot.ItemMaster._ID, invenSlot.Stack, string.Empty, new List<string>(), new List<string>())
                            );
                        }
                        else
                        {
                            fact.Value = invenSlot.Stack;
                        }

                        // Check for zero
                        if (invenSlot.Stack == 0)
                        {
                            // remove it
                            this.Items[i].Remove(invenSlot);
                        }
                        // Re-calculate Weight
                        this.CurrentWeight -= (invenSlot.ItemMaster.Weight * number);
                        // Returning right after the possible Remove keeps the foreach from moving
                        // on over a list that has just changed.
                        return 0;
                    }
                    else
                    {
                        return 2;
                    }
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// Searches only the Consumable list and passes over slots whose ItemMaster is null.
    /// </summary>
    public ItemSlot GetItem(string itemID)
    {
        foreach (ItemSlot slot in this.Items[(int)Item.Type.Consumable])
        {
            if (slot.ItemMaster != null && slot.ItemMaster._ID == itemID)
            {
                return slot;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetItem(string), but within the category given by typeItem.
    /// </summary>
    public ItemSlot GetItem(string itemID, Item.Type typeItem)
    {
        foreach (ItemSlot slot in this.Items[(int)typeItem])
        {
            if (slot.ItemMaster != null && slot.ItemMaster._ID == itemID)
            {
                return slot;
            }
        }
        return null;
    }

    // Consumable Only
    public bool UseItem(string itemID, List<string> targetIDs)
    {
        // Needs a Consumable slot with this id and a stack above 0. One item is removed only when
        // the effect call returns true, and the method returns false when no such slot exists or
        // every matching effect call fails.
        foreach (ItemSlot slot in this.Items[(int)Item.Type.Consumable])
        {
            if (slot.ItemMaster != null && slot.Stack > 0 && slot.ItemMaster._ID == itemID)
            {
                if (UseItem(slot.ItemMaster, targetIDs))
                {
                    // Returning at once also stops the foreach after DeleteItemsByItemID may have
                    // removed the slot from this list.
                    this.DeleteItemsByItemID(itemID, 1);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Non-consumables return false with no effect. Healing items revive targets, then add health;
    /// Attributes items call LevelUp for each raised attribute on each target. Every targeted party
    /// member then runs CalculateAttributes(false), including for Magic and Misc consumables, which
    /// still return false.
    /// </summary>
    public bool UseItem(Item itemToUse, List<string> targetIDs)
    {
		bool isSuccess = false;
        if (itemToUse.ItemType == Item.Type.Consumable)
        {
			// The cast relies on objects whose ItemType is Consumable being Consumable instances;
			// otherwise it throws InvalidCastException.
			Consumable itemConsumable = (Consumable)itemToUse;
			if (itemConsumable.ConsumableType == Consumable.ConsumeType.Healing)
			{
				ConsumableHealing healingItem = (ConsumableHealing)itemConsumable;

				foreach (Status status in healingItem.CuredStatuses)
				{
					// A revive runs once for each Dead entry in CuredStatuses combined with each
					// ReviveHealth entry, so repeated entries revive repeatedly.
					if (status == Status.Dead)
					{
                        foreach (ConsumableHealing.RestoredAttribute restoredAttribute in healingItem.RestoredAttributes)
						{
							if (restoredAttribute._Attribute == Calberix.core.Attribute.ReviveHealth)
							{
								foreach (MainCharacter pr in PartyManager.Instance.CharacterParty)
								{
									if (targetIDs.Contains(pr._ID))
									{
                                        // Value is a percentage of max health, and dividing by
                                        // 100f keeps the fraction. Example: Value 50 with MaxValue
                                        // 200 revives with 200 × 0.5 = 100.
                                        pr.Health.Revive(pr.Health.MaxValue * (restoredAttribute.Value / 100f));
									}
								}
							}
						}
					}
				}
				
				foreach (ConsumableHealing.RestoredAttribute restoredAttribute in healingItem.RestoredAttributes)
				{
					if (restoredAttribute._Attribute == Calberix.core.Attribute.Health)
					{
						foreach (MainCharacter pr in PartyManager.Instance.CharacterParty)
						{
							if (targetIDs.Contains(pr._ID))
							{
                                // Uses the same percentage rule for healing: Value 25 on a
                                // MaxValue of 400 adds 100 health.
                                pr.Health.Increase(pr.Health.MaxValue * (restoredAttribute.Value / 100f));
							}
						}
					}
				}
				isSuccess = true;
			}

            if (itemConsumable.ConsumableType == Consumable.ConsumeType.Attributes)
            {
                ConsumableAttribute attributeBoostItem = (ConsumableAttribute)itemConsumable;

                foreach (ConsumableAttribute.RaisedAttribute raisedAttribute in attributeBoostItem.RaisedAttributes)
                {
                    foreach (MainCharacter pr in PartyManager.Instance.CharacterParty)
                    {
                        if (targetIDs.Contains(pr._ID))
                        {
                            pr.LevelUp(raisedAttribute._Attribute, raisedAttribute._Value);
                        }
                    }
                }

				isSuccess = true;
            }

			foreach (MainCharacter pr in PartyManager.Instance.CharacterParty)
			{
				if (targetIDs.Contains(pr._ID))
				{
					pr.CalculateAttributes(false);
				}
			}

			return isSuccess;
        }

        return false;
    }

    /// <summary>
    /// The "Has Item" facts drop to 0 with the items.
    /// </summary>
    public void DeleteAll()
    {
        // Weight is zeroed through the setter, which clears IsOverWeight and raises an event if it
        // was set. The facts themselves stay in their lists, and Gold is untouched.
        this.CurrentWeight = 0;
        for (int i = 0; i < this.Items.Length; i++)
        {
            this.Items[i].Clear();
            foreach (Fact fact in this.InventoryFacs[i])
            {
                fact.Value = 0;
            }
        }
    }

    /// <summary>
    /// Returns 0 after adding one item and then taking BuyPrice from Gold, or 1 when Gold would go
    /// below 0. Gold equal to the price is enough: Gold 50 with BuyPrice 50 returns 0 and leaves
    /// Gold at 0.
    /// </summary>
    public int BuyItemByItemID(string itemID)
    {
        Item item = CalberixBackend.Instance.ItemData[itemID];
        bool IsAdded;

        if (this.Gold - item.BuyPrice >= 0)
        {
            IsAdded = this.AddItem(item);
            if (IsAdded)
            {
                // Succesful add then we reduce the money
                this.Gold -= item.BuyPrice;

                return 0;
            }
            else
            {
                // NO CARRY
                return 2;
            }
        }
        else
        {
            // NO MONEY FOR BUY
            return 1;
        }
    }

    /// <summary>
    /// Needs amount above 0 and Gold of at least BuyPrice × amount, so a zero or negative amount
    /// returns 1, the same as too little gold. Example: Gold 100, price 30, amount 3 gives a cost
    /// of 90, returns 0 and leaves Gold at 10.
    /// </summary>
    public int BuyItemsByItemID(string itemID, int amount)
    {
        Item item = CalberixBackend.Instance.ItemData[itemID];
        bool IsAdded;

        if (this.Gold - (item.BuyPrice * amount) >= 0 && amount > 0)
        {
            IsAdded = this.AddItems(item, amount);
            if (IsAdded)
            {
                // Successful add then we reduce the money
                this.Gold -= item.BuyPrice * amount;

                return 0;
            }
            else
            {
                // NO CARRY
                return 2;
            }
        }
        else
        {
            // NO MONEY FOR BUY
            return 1;
        }
    }

    /// <summary>
    /// Gold is added only when DeleteItemsByItemID returns 0. A missing item or an empty stack
    /// leaves Gold unchanged and reports nothing to the caller.
    /// </summary>
    public void SellItemByItemID(string itemID)
    {
        int wkwk;
        Item item = CalberixBackend.Instance.ItemData[itemID];
        wkwk = this.DeleteItemsByItemID(itemID, 1);

        if (wkwk == 0)
        {
            // Give Player Gold
            this.Gold += item.SellPrice;
        }
    }

    /// <summary>
    /// Example: SellPrice 7 and amount 3 on a stack of 5 leave 2 and add 21 gold. On a stack of 2,
    /// nothing changes.
    /// </summary>
    public void SellItemsByItemID(string itemID, int amount)
    {
        int wkwk;
        Item item = CalberixBackend.Instance.ItemData[itemID];
        wkwk = this.DeleteItemsByItemID(itemID, amount);

        if (wkwk == 0)
        {
            // Give Player Gold
            this.Gold += (item.SellPrice * amount);
        }
    }

    /// <summary>
    /// Only A's category is checked, so both slots must be of the same category, as they are within
    /// one Items list. Consumables order by ConsumableType (Healing, Magic, Attributes, Misc), then
    /// by _ID. Keys order by the first two characters of _ID, then by the whole _ID, so Key ids
    /// need at least two characters or Substring throws. All other categories order by _ID.
    /// </summary>
    public int CompareItem(ItemSlot A, ItemSlot B)
    {
        int result = 0;
        if (A.ItemMaster.ItemType == Item.Type.Consumable)
        {
            result = (int)((Consumable)A.ItemMaster).ConsumableType - (int)((Consumable)B.ItemMaster).ConsumableType;
            if (result == 0)
            {
                result = A.ItemMaster._ID.CompareTo(B.ItemMaster._ID);
            }
        }
        else if (A.ItemMaster.ItemType == Item.Type.CraftingMaterial)
        {
            result = A.ItemMaster._ID.CompareTo(B.ItemMaster._ID);
        }
        else if (A.ItemMaster.ItemType == Item.Type.Key)
        {
            result = A.ItemMaster._ID.Substring(0,2).CompareTo(B.ItemMaster._ID.Substring(0,2));
            if (result == 0)
            {
                result = A.ItemMaster._ID.CompareTo(B.ItemMaster._ID);
            }
        }
        else
        {
            result = A.ItemMaster._ID.CompareTo(B.ItemMaster._ID);
        }
        return result;
    }

    /// <summary>
    /// Zeroes CurrentWeight and then adds Stack × Weight slot by slot through the setter.
    /// IsOverWeight may therefore flip, and events may fire, partway through the sum.
    /// </summary>
    public void RecalculateCurrentSize()
    {
        this.CurrentWeight = 0;
        for (int i = 0; i < this.Items.Length; i++)
        {
            foreach (ItemSlot slot in this.Items[i])
            {
                this.CurrentWeight += slot.Stack * slot.ItemMaster.Weight;
            }
        }
    }

    /// <summary>
    /// The type argument is an index into Items, from 0 to 4.
    /// </summary>
    public void SortItem(int type)
    {
        this.Items[type].Sort(this.CompareItem);
    }

    /// <summary>
    /// Re-sorts each category list in turn with CompareItem.
    /// </summary>
    private void SortAll()
    {
        for (int i = 0; i < this.Items.Length; i++)
        {
            this.SortItem(i);
        }
    }

    /// <summary>
    /// Returns the live list, so a caller's changes affect this inventory's facts.
    /// </summary>
    public List<Fact> GetInventoryFacts(Item.Type type)
    {
        return this.InventoryFacs[(int)type];
    }
}
