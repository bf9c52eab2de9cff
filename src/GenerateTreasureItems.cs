/*
 * Builds and refreshes a list of UI rows from a list of VectorStringInteger entries, reusing row
 * objects rather than destroying them. UpdateList walks the stored entries in order. For each
 * entry it either rebinds an already active row, reactivates the pooled row at the same index, or
 * instantiates TemplateObject under the root. Rows past the last entry are hidden and dropped from
 * the active list but stay in the pool. SetTreasureItems has to be called before UpdateList,
 * because the loop reads the stored list directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GenerateTreasureItems : MonoBehaviour
{	

	public GameObject TemplateObject;
	GameObject _Root;
	public GameObject Root;
	protected List <GameObject> _Objects = new List<GameObject>();
	/// <summary>
	/// _Objects holds the rows shown by the last pass, while _PoolingObjects keeps every row ever
	/// created in creation order. The first entries of the pool can therefore be reactivated by
	/// index.
	/// </summary>
	protected List <GameObject> _PoolingObjects = new List<GameObject>();
	/// <summary>
	/// Counts the rows filled during the current pass, and also serves as the index of the next row
	/// to fill.
	/// </summary>
	protected int indexObject = 0;
	
	List <VectorStringInteger> _TreasureItems;
	List <IObjectData> _ListDataHandler = new List <IObjectData> ();
    public int SeenRow = 1;

	
	void OnEnable() {
		SetRoot();
	}

	/// <summary>
	/// True when the EventSystem's selected object is one of the currently active rows.
	/// </summary>
	bool IsChildSelected() {
		GameObject selectedObject = null;
		selectedObject = EventSystem.current.currentSelectedGameObject;
		if (selectedObject != null && _Objects.Contains(selectedObject) ) {
			return true;
		}
		return false;
	}

	void SetRoot() {
		if (Root) {
			_Root = Root;
		}
		else {
			_Root = this.gameObject;
		}
	}

	public void SetTreasureItems(List<VectorStringInteger> treasuresData) {
		_TreasureItems = treasuresData;
	}

	public void UpdateList() {
		UpdateListItem();
	}

	void UpdateListItem () {
		indexObject = 0;
		StartLoopUpdate();
		// Example: with 5 active rows and 3 entries, indexObject ends at 3, so rows 3 and 4 are
		// hidden and removed from _Objects but kept in _PoolingObjects.
		if (_Objects.Count > indexObject) {
			for (int i = indexObject; i < _Objects.Count; i++) {
				_Objects[i].gameObject.SetActive(false);
			}
			_Objects.RemoveRange(indexObject, _Objects.Count - indexObject);
		}
	}

	public void StartLoopUpdate() {
		foreach (VectorStringInteger tmp in _TreasureItems) {
			UpdateEachObject( tmp );
		}
	}

	public bool CheckConditionPreUpdate(object data) {
		return true;
	}

	public void SetObjectName(GameObject obj, object data) {
		obj.name = ((VectorStringInteger) data).x;
		
	}

	protected void UpdateEachObject(object data) {
		if (CheckConditionPreUpdate(data)) {
			UpdateOrCreate(data);
			indexObject += 1;
		}
	}

	void UpdateOrCreate(object data) {
		if (indexObject < _Objects.Count) {
			UpdateObjectData(_Objects[indexObject], data);
		} 
		else {
			// The pool is indexed like the active list, so when _Objects has indexObject entries,
			// the pooled row at indexObject is the next unused one.
			if (indexObject < _PoolingObjects.Count) {
				_Objects.Add( _PoolingObjects[indexObject] );
				_Objects[indexObject].gameObject.SetActive(true);
				UpdateObjectData(_Objects[indexObject], data);
			}
			else {
				CreateNewObject(data);     
			}       
		}
	}

	void UpdateObjectData(GameObject obj, object data) {
		// The object-typed != compares references, so only the exact same data object counts as
		// unchanged and just gets refreshed; anything else is rebound and the row is renamed.
		if (obj.GetComponent<IObjectData>().GetData() != data) {
			obj.GetComponent<IObjectData>().SetData(data);
			SetObjectName(obj, data);
		}
		else {
			obj.GetComponent<IObjectData>().RefreshData();
		}
	}
	
	void CreateNewObject(object data) {
		if (_Root == null) SetRoot();
		GameObject newObject = Instantiate (TemplateObject) as GameObject;
		newObject.transform.SetParent(_Root.transform, false);
		newObject.gameObject.SetActive(true);
		newObject.GetComponent<IObjectData>().SetData(data);
		SetObjectName(newObject, data);
		_Objects.Add(newObject);
		_PoolingObjects.Add(newObject);
		_ListDataHandler.Add( newObject.GetComponent<IObjectData>() );

	}


}
