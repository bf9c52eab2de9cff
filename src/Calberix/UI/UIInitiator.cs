using UnityEngine;

namespace Calberix.UI
{
	/// <summary>
	/// Calls Init on every ICalberixUI component of the listed objects once, at Start.
	/// </summary>
	public class UIInitiator : MonoBehaviour
	{
		[SerializeField] public GameObject[] InitiatedUI;

		private void Start()
		{
			for (int i = 0; i < InitiatedUI.Length; i++)
			{
				// Only components on the object itself are included, not those on its children.
				ICalberixUI[] InitiabledUI = InitiatedUI[i].GetComponents<ICalberixUI>();

				for (int j = 0; j < InitiabledUI.Length; j++)
				{
					InitiabledUI[j].Init();
				}				
			}
		}
	}
}
