using System.Collections.Generic;
using UnityEngine;
using System;

namespace Calberix.database
{
	/// <summary>
	/// Shop data model.
	/// </summary>
	[Serializable]
	public class ShopDataModelTest {
		/// <summary>
		/// The I.
		/// </summary>
		public string		_ID;

		/// <summary>
		/// The I.
		/// </summary>
		public List<string> AllItemID;

		/// <summary>
		/// Initializes a new instance of the <see cref="Calberix.database.ShopDataModelTest"/> class.
		/// </summary>
		public ShopDataModelTest() {
			// The item list starts empty, so a new shop offers nothing until IDs are added.
			_ID = string.Empty;
			AllItemID = new List<string> ();
		}
	}
}
