using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// bantu ini, bentuknya kaya fake scolbar aja
// yang di pakai di quest log
[AddComponentMenu("Layout/Extensions/ScrollByPixelsScrollbar")]
public class ScrollByPixelScrollbar : MonoBehaviour, UnityEngine.EventSystems.IUpdateSelectedHandler
{

	/// <summary>
	/// These fields are set up for pixel-step scrolling; Start, Update and OnUpdateSelected have no
	/// body.
	/// </summary>
	public Scrollbar TargetScrollbar;
	public float PixelPerScroll = 10f;



	void Start()
	{
		
	}

	void Update()
	{
	}




	public void OnUpdateSelected(UnityEngine.EventSystems.BaseEventData eventData)
	{
        
	}
}
