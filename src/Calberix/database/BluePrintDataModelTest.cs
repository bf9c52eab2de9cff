using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using Calberix.core;

namespace Calberix.database
{
	/// <summary>
	/// Blue print data model.
	/// </summary>
	[Serializable]
	public class BluePrintDataModelTest {
		/// <summary>
		/// The type of blue print.
		/// </summary>
		public enum Type {
			/// <summary>
			/// The crafting.
			/// </summary>
			Crafting,
			/// <summary>
			/// The alchemy.
			/// </summary>
			Alchemy
		};

		/// <summary>
		/// The ID.
		/// </summary>
		public string ID;

		/// <summary>
		/// The description.
		/// </summary>
		public string Description;

		/// <summary>
		/// The level.
		/// </summary>
		public int Level = 1;

		/// <summary>
		/// The price.
		/// </summary>
		public int Price;

		/// <summary>
		/// The result item I.
		/// </summary>
		public string ResultItemID;

		/// <summary>
		/// The required items.
		/// </summary>
		[Header("X For ID, Y For Amount")]
		public List<VectorStringInteger> RequiredItems;

		/// <summary>
		/// The type of the blue print.
		/// </summary>
		public Type BluePrintType;

		/// <summary>
		/// Initializes a new instance of the <see cref="Calberix.database.BluePrintDataModelTest"/> class.
		/// </summary>
		public BluePrintDataModelTest() {
			// The defaults describe a level-1, free crafting recipe with no inputs. TryCombine on
			// that recipe returns true.
			ID = string.Empty;
			Description = string.Empty;
			Level = 1;
			Price = 0;
			ResultItemID = string.Empty;
			BluePrintType = Type.Crafting;
			RequiredItems = new List<VectorStringInteger> ();
		}

		/// <summary>
		/// Tries the combine.
		/// </summary>
		/// <returns><c>true</c>, if combine was tryed, <c>false</c> otherwise.</returns>
		public bool TryCombine() {
			// The recipe fails as soon as one required entry has no match. The loop condition then
			// stops checking the rest.
			bool isFail = false;
			for (int i = 0; i < RequiredItems.Count && !isFail; i++) {
				VectorStringInteger requiredItem = RequiredItems [i];

				bool isFound = false;
				// Inventory group 3 is searched first and group 2 second. A match in group 3 skips
				// the search of group 2.
				int item_group = 3;
				for (int j = 0; j < PartyManager.Instance.Inventory.Items [item_group].Count && !isFound; j++) {
					ItemSlot slot = PartyManager.Instance.Inventory.Items [item_group] [j];
					// The ID is compared as a string, because X holds the ID as text and Y the
					// amount. One slot must hold at least Y on its own. For example, a need of 5
					// is met by a stack of 5, not by stacks of 3 and 2.
					if (requiredItem.x == slot.ItemMaster._ID + string.Empty && requiredItem.y <= slot.Stack) {
						isFound = true;
					}
				}

				if (isFound) {
					continue;
				}

				// Reached only when group 3 held no slot with that ID and enough stack.
				item_group = 2;
				for (int j = 0; j < PartyManager.Instance.Inventory.Items [item_group].Count && !isFound; j++) {
					ItemSlot slot = PartyManager.Instance.Inventory.Items [item_group] [j];
					if (requiredItem.x == slot.ItemMaster._ID + string.Empty && requiredItem.y <= slot.Stack) {
						isFound = true;
					}
				}

				if (isFound) {
					continue;
				}

				// Neither group had a fitting slot, so the whole recipe fails.
				isFail = true;
			}
			return !isFail;
		}
	}
}
