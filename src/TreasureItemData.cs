/*
 * Row component that shows one VectorStringInteger as a name text and an amount text, and stores
 * it so the list generator can compare and refresh it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class TreasureItemData : MonoBehaviour, ISelectHandler, IObjectData
{
	public Text TreasureName;
	public Text TreasureAmount;

	VectorStringInteger _TreasureDataVector;
	

    public void SetData(object obj)
    {
        // Any other data type is logged and ignored, leaving the previous data and texts in place.
        if (!(obj is VectorStringInteger)) {
			Debug.LogError("Wrong Data sent Format, TreasureItemData need VectorStringInteger data format");
			return;
		}
		
		_TreasureDataVector = (VectorStringInteger) obj;

		if (TreasureName) {
			TreasureName.text = _TreasureDataVector.x;
		}

		if (TreasureAmount) {
			TreasureAmount.text = _TreasureDataVector.y.ToString();
		}
		
    }
    public object GetData()
    {
        return _TreasureDataVector;
    }

    public void RefreshData()
    {
		SetData(_TreasureDataVector);
    }

    public void OnSelect(BaseEventData eventData)
    {
    }

}
