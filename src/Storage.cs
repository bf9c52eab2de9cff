/*
 * Keeps the party's stored items grouped by item type: Items and Facts are arrays indexed by the
 * int value of Item.Type, each holding one list per type. Within a type list each item id has one
 * ItemSlot carrying its stack. For every id that has been stored, a Fact named "Storage Has Item "
 * plus the id mirrors the current stack; it is updated on add and delete and is kept at 0 rather
 * than removed. New slots are placed in order by CompareItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Storage {

	public List<ItemSlot>[] Items;
	public List<Fact>[] Facts;
	public Storage() {
		// ItemTypeAmount is used as the number of types, and every list is created here, so
		// indexing by any real type never meets a null list.
		this.Items = new List<ItemSlot>[(int)Item.Type.ItemTypeAmount];
		for (int i = 0; i < this.Items.Length; i++) {
			this.Items[i] = new List<ItemSlot> ();
		}
	
		this.Facts = new List<Fact>[(int)Item.Type.ItemTypeAmount];
		for (int i = 0; i < this.Facts.Length; i++) {
			this.Facts[i] = new List<Fact>();
		}
	}

	public bool Contains(Item item)
	{ 
		foreach(ItemSlot x in Items[((int)item.ItemType)]) {
			if (x.ItemMaster._ID == item._ID) {
				return true;
			}
		}
		return false;
	}

	public int GetStackItem(Item item)
	{
		foreach (ItemSlot x in Items[((int)item.ItemType)]) {
			if (x.ItemMaster._ID == item._ID) {
				return x.Stack;
			}
		}
		return 0;
	}

	public bool AddItem(Item itemToAdd)
	{
		return AddItems (itemToAdd, 1);
	}
	
	public bool AddItems(Item itemToAdd, int amount)
	{
		// Matching is by id inside the item's own type list only.
		ItemSlot invenSlot = Items [(int)itemToAdd.ItemType].Find (x => x.ItemMaster._ID == itemToAdd._ID);
		if (invenSlot != null) {
			invenSlot.Stack += amount;
		} else {
			invenSlot = new ItemSlot(itemToAdd);
			invenSlot.Stack = amount;
			Items [(int)itemToAdd.ItemType].Add (invenSlot);

			// Sorting is needed only when a slot is added, since CompareItem never looks at Stack
			// and a stack change cannot alter the order.
			SortItem ((int)itemToAdd.ItemType); // Sorting item awalnya ga fast
		}

		// Distribute fact
		Fact fact = Facts[(int)itemToAdd.ItemType].Find (x => x.Name == "Storage Has Item " + itemToAdd._ID);
		// The fact is created once per id and afterwards only has its Value overwritten, so its
		// Value always holds the latest stack.
		if (fact == null) {
			Facts[(int)itemToAdd.ItemType].Add(new Fact ("Storage Has Item " + invenSlot.ItemMaster._ID, invenSlot.Stack));
		} else {
			fact.Value = invenSlot.Stack;
		}

		return true;
	}

	/// <summary>
	/// Deletes the items from storage
	/// </summary>
	/// <returns>
	/// 0 = Success
	/// 1 = No item / null item
	/// 2 = Overstock
	/// </returns>
	public int DeleteItemsByItemID(string ItemID, int number)
	{
		// All type lists are searched, and the first slot with the id decides the result: with a
		// stack of 5, deleting 3 leaves 2 and returns 0, deleting 6 changes nothing and returns 2,
		// and deleting 5 sets the fact to 0, removes the slot and returns 0.
		for (int i = 0; i < Items.Length; i++)
		foreach (ItemSlot i2 in Items[i]) {
			ItemSlot invenSlot = i2;
			
			if(invenSlot.ItemMaster._ID == ItemID) {
				if(invenSlot.Stack >= number) {
					// remove
					invenSlot.Stack -= number;
					
					// Distribute fact
					Fact fact = Facts [(int)invenSlot.ItemMaster.ItemType].Find (x => x.Name == "Storage Has Item " + invenSlot.ItemMaster._ID);
					if (fact == null) {
						Facts[(int)invenSlot.ItemMaster.ItemType].Add(new Fact ("Storage Has Item " + invenSlot.ItemMaster._ID, invenSlot.Stack));
					} else {
						fact.Value = invenSlot.Stack;
					}
					
					if(invenSlot.Stack == 0) {
						// The slot is removed from the list being enumerated, which is safe only
						// because the method returns right after.
						Items[i].Remove(invenSlot);
					}
					
					return 0;
				}
				else {
					return 2;
				}
			}
		}

		return 1;
	}

	public ItemSlot GetItem(string itemID) {
		// This overload searches the Key type list only; other items need the overload that takes
		// a type.
		foreach (ItemSlot invenSlot in Items[(int)Item.Type.Key]) {
			if( invenSlot.ItemMaster!=null && invenSlot.ItemMaster._ID == itemID ) {
				return invenSlot;
			}
		}
		return null;
	}

	public ItemSlot GetItem(string itemID, Item.Type typeItem) {
		foreach (ItemSlot invenSlot in Items[(int)typeItem]) {
			if( invenSlot.ItemMaster!=null && invenSlot.ItemMaster._ID == itemID ) {
				return invenSlot;
			}
		}
		return null;
	}

	public void DeleteAll() {
		// Slots are emptied but facts stay, with Value 0, so a reader of the facts still finds
		// every id that was stored.
		for(int i = 0; i < Items.Length; i++) {
			Items[i].Clear();
			foreach (Fact fact in Facts[i]) {
				fact.Value = 0;
			}
		}
	}

	/// <summary>
	/// The type of a decides the rule, and both slots share it within one list. Consumables sort by
	/// ConsumableType and then by id, crafting materials by name, keys by the first two characters
	/// of the id and then by name, and all other types by id.
	/// </summary>
	public int CompareItem(ItemSlot a, ItemSlot b)
	{
		int ret = 0;
		if(a.ItemMaster.ItemType == Item.Type.Consumable) {
			ret = (int) ((Consumable) a.ItemMaster).ConsumableType - (int) ((Consumable) b.ItemMaster).ConsumableType;
			if(ret == 0) {
				ret = a.ItemMaster._ID.CompareTo(b.ItemMaster._ID);
			}
		}
		else if(a.ItemMaster.ItemType == Item.Type.CraftingMaterial) {
			ret = a.ItemMaster.GetName().CompareTo(b.ItemMaster.GetName());
		}
		else if(a.ItemMaster.ItemType == Item.Type.Key) {

			// Substring(0, 2) needs key ids of at least two characters; for ids starting "AB" and
			// "AB", the names decide the order.
			ret = ret = a.ItemMaster._ID.Substring(0, 2).CompareTo(b.ItemMaster._ID.Substring(0,2));
			if(ret == 0) {
				ret = a.ItemMaster.GetName().CompareTo(b.ItemMaster.GetName());
			}
		}
		else {
			ret = a.ItemMaster._ID.CompareTo(b.ItemMaster._ID);
		}
		return ret;
	}

	public void SortItem(int type)
	{
		Items [type].Sort (CompareItem);
	}

	private void SortAll()
	{
		for (int i = 0; i < Items.Length; i++) {
			SortItem(i);
		}
	}

    public List<Fact> GetFacts(Item.Type type)
    {
        return Facts[(int)type];
    }
}
