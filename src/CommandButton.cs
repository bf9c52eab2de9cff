/*
 * Command button that swaps its label font when enabled and, when disabled, restores its default
 * icon only if its data has PanelPos 3.
 */
using UnityEngine;
using UnityEngine.UI;
public class CommandButton : MonoBehaviour
{
	public CommandData commandButtonData;
	
	public Image image;

	public Transform SelectedParents;
	
    public Text CommandAOE;

	public Text ButtonText;
	
	public Sprite DefaultIcon;
	
	public Sprite SelectedIcon;
	
	public bool ClearOnBeginning;
	
	private void OnEnable()
	{
	    // Unity's bool conversion skips a missing or destroyed Text.
	    if ((bool) ButtonText)
	    {
	        ButtonText.font = CalberixBackend.Instance.FindFont(ButtonText.font, true);
	    }
	}

	private void OnDisable()
	{
	    OnDisabled();
	}

	private void OnDisabled()
	{
        if (this.commandButtonData.PanelPos == 3 && this.DefaultIcon != null)
        {
            image.sprite = this.DefaultIcon;
        }
	}

    public void ResetImage() {
        image.sprite = this.DefaultIcon;
    }
}
