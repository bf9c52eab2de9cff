using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog for picking how many of an item to drop. The amount always stays in MinAmount..MaxAmount
/// and every change is broadcast as a SetAmountEvent.
/// </summary>
public class AmountSetData : MonoBehaviour, Calberix.UI.ICalberixUI{

  // Limit to prevent events from firing every frame:
  private float TimeUpdate = 0;

  //Set minimal drop amount to 1:
  public const int MinAmount = 1;

  // Max amount in inventory:
  private int _MaxAmount = 10;

  // Current amount:
  private int _Amount = 1;

  // Current amount getter setter:
  public int Amount{
    get{
      return this._Amount;
    }
  }
  public int MaxAmount{
    get
    {
      return this._MaxAmount;
    }
    set
    {
      // Values below 1 are raised to MinAmount, so the dialog always allows at least one item.
      this._MaxAmount = value < MinAmount ? MinAmount : value;
    }
  }

  // These are the values the confirmation dialog's transform had
  // when it was first activated. We use these to reset the transform
  // when it is deactivated.
  private Vector3 OriginalPosition;
  private Vector3 OriginalRotation;
  private Vector3 OriginalScale;
  private Vector2 OriginalAnchorPosition;

  // Root transform of the amount dialog:
  public RectTransform AmountSetRoot;

  // Text for the current amount:
  [SerializeField]
  private UnityEngine.UI.Text AmountSetText;

  //Left and Right arrow with sprite in cordinasiton:
  [SerializeField]
  private UnityEngine.UI.Image LeftArrow;
  [SerializeField]
  private UnityEngine.UI.Image RightArrow;
  [SerializeField]
  private Sprite ArrowNormal;
  [SerializeField]
  private Sprite ArrowHighlight;

  [SerializeField]
  private Color ColorNormal = new Color(1f, 1f, 1f, 1f);
  [SerializeField]
  private Color ColorHighlight = new Color(1f, 1f, 1f, 1f);
  [SerializeField]
  private int HighlightLiveTimeFrame = 1;

  //Sound for Shift:
  [SerializeField]
  private WwiseManager.UIFX ShiftSound;

  private void Awake(){
    this.Init();
  }

  private bool _Initiated = false;

  void OnEnable(){
    // Every opening starts again at one instead of keeping the last chosen amount.
    this._Amount = 1;
    this.UpdateAmount();
  }
  void OnDisable(){
    // Reset the confirmation dialog:
    this.AmountSetRoot.anchoredPosition = this.OriginalAnchorPosition;
    this.AmountSetRoot.localScale       = this.OriginalScale;
    this.AmountSetRoot.eulerAngles      = this.OriginalRotation;
    this.AmountSetRoot.position         = this.OriginalPosition;
  }

  void Update(){
    if(this.isActiveAndEnabled){
      // Check if time has passes:
      bool passes = this.TimeUpdate > 0.1f;
      this.TimeUpdate += Time.unscaledDeltaTime;

      // Get the left right & update:
      if (CalberixUtility.GetAxisRawHorizontal() > 0.5f && passes){
        // The timer resets even when the amount is already at a limit, so holding the stick at a
        // limit still waits for the full delay.
        this.TimeUpdate = 0;
        if(this._Amount == this.MaxAmount){
          // Returning here also skips the vertical check for this frame.
          return;
        }
        this._Amount += 1;
        this.HighLightArrow(true);
        this.UpdateAmount();
      }else if (CalberixUtility.GetAxisRawHorizontal() < -0.5f && passes){
        this.TimeUpdate = 0;
        if(this._Amount == 1){
          return;
        }
        this._Amount -= 1;
        this.HighLightArrow(false);
        this.UpdateAmount();
      }

      // Get the up down & update:
      if (CalberixUtility.GetAxisRawVertical() > 0.5f && passes){
        this.TimeUpdate = 0;
        if(this._Amount == this.MaxAmount){
          return;
        }
        // Vertical input steps by ten and may overshoot MaxAmount. UpdateAmount clamps it, so with
        // max 14 and amount 9, pressing up gives 14.
        this._Amount += 10;
        this.HighLightArrow(true);
        this.UpdateAmount();
      }else if (CalberixUtility.GetAxisRawVertical() < -0.5f && passes){
        this.TimeUpdate = 0;
        if(this._Amount == 1){
          return;
        }
        // With amount 4, pressing down gives -6, which UpdateAmount clamps to 1.
        this._Amount -= 10;
        this.HighLightArrow(false);
        this.UpdateAmount();
      }
    }
  }

  // Update Amount after do presses:
  public void UpdateAmount(){
    // Clamping must come before the text and arrows are updated, since the ten-step moves can
    // leave the range.
    this._Amount = Mathf.Clamp(this._Amount, MinAmount, this._MaxAmount);
    this.AmountSetText.text = this._Amount.ToString();

    // Hide arrow if condition = 1:
    if(this._Amount == 1){
      this.SetLeftArrow(false);
    }else{
      this.SetLeftArrow(true);
    }
    // Hide arrow if condition = max:
    if(this._Amount == this.MaxAmount){
      this.SetRightArrow(false);
    }else{
      this.SetRightArrow(true);
    }

    // The event fires on every update, including the reset in OnEnable.
    EventManager.Instance.TriggerEvent(new SetAmountEvent(this._Amount));
  }

  // Highlight Arrow
  private void HighLightArrow(bool IsRight){
    if(IsRight){
      if(this.RightArrow){
        // Each press starts its own coroutine, so quick presses can overlap. Whichever finishes
        // last leaves the normal sprite.
        this.StartCoroutine(this.HighLightLive(this.RightArrow));
      }
    }else{
      if(this.LeftArrow){
        this.StartCoroutine(this.HighLightLive(this.LeftArrow));
      }
    }
    WwiseManager.Instance.PlaySFX(this.ShiftSound);
  }

  // If right | Left arrow is avalible
  private void SetRightArrow(bool isActive) {
    if(this.RightArrow){
      this.RightArrow.gameObject.SetActive(isActive);
    }
  }
  private void SetLeftArrow(bool isActive) {
    if(this.LeftArrow){
      this.LeftArrow.gameObject.SetActive(isActive);
    }
  }

  // Highlihght sprite with wait frame:
  private IEnumerator HighLightLive(Image target){
    target.sprite = ArrowHighlight;
    target.color = this.ColorHighlight;

    // Holds the highlight for HighlightLiveTimeFrame frames before going back to the normal look.
    yield return WaitFor.Frames(this.HighlightLiveTimeFrame);

    target.sprite = ArrowNormal;
    target.color = this.ColorNormal;
  }

  // Init
  public void Init(){
    // Runs only once, so the reset values are always the ones from the first activation.
    if(this._Initiated){
      return;
    }
    this.OriginalAnchorPosition = this.AmountSetRoot.anchoredPosition;
    this.OriginalScale          = this.AmountSetRoot.localScale;
    this.OriginalRotation       = this.AmountSetRoot.eulerAngles;
    this.OriginalPosition       = this.AmountSetRoot.position;
    this._Initiated             = true;
  }
}
