/*
 * A target option in the magic tweaker. Selecting it applies its target type to the shared
 * DataTweakMagic, refreshes the tweaker and passes false to every button under its parent.
 * Clicking it saves the tweak data. SelectTarget and DeselectTarget swap its sprite and text color
 * for highlighting.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SetMagicTargetTweak : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	public DataTweakMagic dataTweak;
	public TargetType magicTarget;	
	public Image ImageTarget;
	public Sprite selectSprite,deselectSprite;
	public Text textTarget;
	public Color selectTextCol, deselectTextCol;

	void Start () {
		GetComponent<Button>().onClick.AddListener(()=>OnClickHandler());
	}
	void OnClickHandler () {
		dataTweak.SaveData();
	}
	public void SelectTarget()
	{
		ImageTarget.sprite = selectSprite;
		textTarget.color = selectTextCol;
	}
	public void DeselectTarget()
	{
		ImageTarget.sprite = deselectSprite;
		textTarget.color = deselectTextCol;
	}

    public void OnSelect(BaseEventData eventData)
    {
        dataTweak.ChangeMagicTarget(magicTarget);
        dataTweak.UpdateMagicTweaker();
        ChangeInteractableObject.EnableAllButtonInParent(gameObject.transform.parent.gameObject, false);
    }

    /// <summary>
    /// Focus goes back to the target selection only while the pause UI is still in the MagicTweaker
    /// state; in any other state, losing selection does nothing.
    /// </summary>
    public void OnDeselect(BaseEventData eventData)
    {
        if (PauseUIController.Instance.PauseUIState == PauseUIController.PauseUIControllerState.MagicTweaker)
        {
            dataTweak.SetFocusMagicTarget();
        }
    }
}
