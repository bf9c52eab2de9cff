/*
 * Serializable starting inventory: starting cash plus a list of item ids with stack counts. The
 * item list comes from its field initializer, not from the constructor.
 */
using System.Collections.Generic;

namespace Calberix.database
{
	[System.Serializable]
	public class InventoryModel
	{
		[System.Serializable]
		public class ItemID
		{
			public string AllItemID;
			
			public int Stack;

			public ItemID()
			{
				this.AllItemID = string.Empty;
				this.Stack = 0;
			}
		}
		
		public int NewGameCash;

		public List<ItemID> item = new List<ItemID>();
		
		public InventoryModel()
		{
			this.NewGameCash = 0;
		}
	}
}
