using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// bantu ini, bentuknya kaya fake scolbar aja
// yang di pakai di quest log
public class FakeScrollBar : MonoBehaviour {

	public Slider slider;

	void Start()
	{
		// Needs a Scrollbar on the same object and slider set, or value changes throw.
		GetComponent<Scrollbar> ().onValueChanged.AddListener (delegate {
			ValueChanged ();
		});
	}

	void ValueChanged()
	{
		slider.value = GetComponent<Scrollbar> ().value;
	}
}
