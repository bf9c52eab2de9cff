using System.Collections;
using UnityEngine;
using Calberix.War;

/// <summary>
/// Opens the selection panel one second after the scene starts.
/// </summary>
public class MultipleWarSelection : MonoBehaviour
{
    public SelectionPanel panel;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(ActivatePanel());
    }

    private IEnumerator ActivatePanel()
    {
        yield return new WaitForSeconds(1f);
        panel.Activate();
    }
}
