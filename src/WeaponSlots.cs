/*
 * Manages weapon models attached to a character's slots. Awake creates one hidden instance per
 * weapon prefab, keeping WeaponGameObjects, WeaponDefaultRotation and Weapons aligned by index.
 * Slots come from the inspector or from the two hand helper bones, and each holds one weapon
 * reference. PutWeapon moves an instance into the slot at a position, and the unequip methods hide
 * instances and return them under this object. DefaultPutWeaponLocation lists which index goes to
 * which position when PutWeaponDefault runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponSlots : MonoBehaviour
{
	public List < WeaponSlot > Slots;
	public List < GameObject > Weapons;
    public bool UseAtStart;
	public List<WeaponSlotHelper> DefaultPutWeaponLocation;

	#region private
	[SerializeField]
	private List < GameObject > WeaponGameObjects;
	private List < Quaternion > WeaponDefaultRotation;
	#endregion


	public enum WeaponPosition{
		LeftHand = 0,
		RightHand =1,
		LeftHip =2,
		RightHip=3,
		BackHip=4,
		Back=5
	}
	[System.Serializable]
	public class WeaponSlotHelper
	{
		public WeaponPosition Position;
		/// <summary>
		/// Index into Weapons and WeaponGameObjects.
		/// </summary>
		public int WeaponIndex;
	}
	private void Awake()
	{
		WeaponGameObjects = new List < GameObject >();
		WeaponDefaultRotation = new List<Quaternion>();
		
		foreach(GameObject Weapon in Weapons)
		{
			GameObject g = GameObject.Instantiate(Weapon) as GameObject;
			ModelChanger model_equipment_changer = CalberixUtility.GetComponentInChildren<ModelChanger>(g);
			if(model_equipment_changer != null)
			{
				// ModelID is parsed as an integer index into the party's model list; a non-numeric
				// ID makes int.Parse throw.
				model_equipment_changer.ChangeModel(PartyManager.Instance.StoryProgression.PartyModels[int.Parse(model_equipment_changer.ModelID)]);
			}
			WeaponDefaultRotation.Add(g.transform.rotation);
			g.SetActive(false);
			// Parented with worldPositionStays false, so the instance keeps its own local
			// transform values under this object while hidden.
			g.transform.SetParent(this.transform,false);
			WeaponGameObjects.Add(g);
		}

        // Uses whatever Slots were serialized, since SearchWeaponSlot is not called here.
        if (UseAtStart) {
            PutWeaponDefault();
        }
	}

	public void SearchWeaponSlot()
	{
		Slots.Clear();
        // Replaces all slots with just the two hand helpers.
        Search("HLP_R_Hand", WeaponPosition.RightHand);
        Search("HLP_L_Hand", WeaponPosition.LeftHand);
    }

	public void Search(string name, WeaponPosition position)
	{
		GameObject g = transform.Search (name).gameObject;
		WeaponSlot w = new WeaponSlot ();
		w.Slot = g;
		w.Position = position;
		Slots.Add (w);
    }

	public void Clear()
	{
		Slots.Clear ();
	}

	public void UnequipAllWeapon()
	{
		for(int i = 0 ; i < Slots.Count ; i++)
		{
			if(Slots[i].Weapon != null)
			{
				Slots[i].Weapon.transform.SetParent(this.transform,false);
				Slots[i].Weapon.SetActive(false);
				Slots[i].Weapon = null;
			}
		}
	}


	public void Unequip(WeaponPosition position)
	{
		WeaponSlot slot = Slots.Find(x => x.Position == position) ;
		if(slot != null && slot.Weapon!= null)
		{
			slot.Weapon.transform.SetParent(this.transform,false);
			slot.Weapon.SetActive(false);
			slot.Weapon = null;
		}
	}

	public void Equip(bool isEquip = true)
	{
		if (isEquip)
		{
			PutWeaponDefault();
		}else{
			UnequipAllWeapon();
		}
	}

	public void PutWeaponDefault()
	{
		// Every slot sharing the entry's position receives the weapon; if several do, the single
		// instance ends up in the last of them.
		foreach (WeaponSlotHelper w in DefaultPutWeaponLocation) {
			foreach (WeaponSlot slot in Slots) {
				if (slot.Position == w.Position) {
					PutWeapon (w.WeaponIndex, slot.Position);
				}
			}
		}
	}

	public void PutWeapon(int index, WeaponPosition position)
	{
		// Indices outside WeaponGameObjects are ignored.
		if(index<WeaponGameObjects.Count && index>=0){

			// Recreates an instance that was destroyed, because Unity's null comparison treats
			// destroyed objects as null.
			if(WeaponGameObjects[index] == null)
			{
				WeaponGameObjects[index] = GameObject.Instantiate(Weapons[index]) as GameObject;
			}

			for(int i = 0 ; i  < Slots.Count ; i++)
			{
				//check if this slot has weapon of this index
				if(Slots[i].Weapon == WeaponGameObjects[index])
				{
					// Another slot holding this instance only drops its reference; Equip below
					// reparents the instance, so it ends up referenced by one slot.
					Slots[i].Weapon = null;
				}
				if(Slots[i].Position == position)
				{
					Slots[i].Equip(WeaponGameObjects[index],WeaponDefaultRotation[index]);
				}
			}
		}
	}
}

[System.Serializable]
public class WeaponSlot
{
	public WeaponSlots.WeaponPosition Position;
	public GameObject Slot;
	public GameObject Weapon;

	public void Equip(GameObject g,
											Quaternion defaultRotation)
	{
		// The old weapon is hidden but stays parented under this slot's object.
		Unequip();
		this.Weapon = g;
		g.transform.parent = Slot.transform;
		g.transform.localPosition = new Vector3(0,0,0);
		g.transform.localEulerAngles = new Vector3(0,0,0);
		g.SetActive(true);
	}

	public void Unequip()
	{
		if(Weapon!=null){
			Weapon.SetActive (false);
		}
		Weapon = null;
	}
}
