/*
 * Plays a burn-style screen transition. StartTransition prepares a screen-sized render texture for
 * BurnFaderCamera and FaderImage, then requests a screenshot. When Screenshot raises
 * OnScreenShotDone, FinishSnapShot puts the captured image on the Target material, shows the
 * camera, hides the listed objects and clears processing. StartDepop picks a burn ramp by
 * encounter type, waits half a second, then tweens _SliceAmount from 0 to 1 over TimeTransition
 * seconds. StopTransition then resets everything and raises BattleTransitionDone.
 */
using DG.Tweening;
using Calberix.battle;
using UnityEngine;
using UnityEngine.UI;

public class Depop : MonoBehaviour
{
    public Texture[] FireTexture;

    public float                    TimeTransition = 1.0f;
    /// <summary>
    /// Objects hidden once the snapshot is ready; both StartTransition overloads set this.
    /// </summary>
    private GameObject[]            DiactivatedGameObjectAfterSC;

    /// <summary>
    /// True from StartTransition until FinishSnapShot runs.
    /// </summary>
    public bool                     processing;
    public GameObject               Target;
    public Camera                   BurnFaderCamera;

    private Material                mat;
    private RenderTexture           currentRender;
    public Screenshot               SC;
    /// <summary>
    /// Driven from 0 to 1 by the tween and copied into _SliceAmount on each tween update.
    /// </summary>
    private float                   _SliceValue = 0.0f;
    public RawImage                 FaderImage;

    void Start()
    {
        mat             = Target.GetComponent<Renderer>().material;
        SC.OnScreenShotDone += FinishSnapShot;
    }

    /// <summary>
    /// Detaches the camera before releasing and destroying the previous texture, then creates a new
    /// ARGB32 texture at the current screen size, so a resolution change between transitions is
    /// picked up.
    /// </summary>
    void InitializeRender()
    {
        RenderTexture   tempRender;

        if (currentRender != null)
        {
            BurnFaderCamera.targetTexture = null;
            currentRender.Release();
            Destroy(currentRender);
        }

        tempRender = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
        tempRender.Create();
        BurnFaderCamera.targetTexture = tempRender;
        FaderImage.texture = tempRender;
        currentRender = tempRender;
    }

    void     OnDestroy()
    {
        // Unsubscribes so that a destroyed Depop is no longer called by the Screenshot event.
        SC.OnScreenShotDone -= FinishSnapShot;
    }

    void     FinishSnapShot()
    {
        mat.mainTexture         = SC.snapshot;
        BurnFaderCamera.gameObject.SetActive(true);
        foreach (GameObject go in DiactivatedGameObjectAfterSC)
        {
            go.SetActive(false);
        }
        processing = false;
    }

    private System.Collections.IEnumerator  DelayProcessing()
    {
        yield return new WaitForSeconds(0.5f);
        // Resets the slice to 0 before the tween begins.
        mat.SetFloat("_SliceAmount", 0.0f);
        DOTween.To(delegate (float x) {
            _SliceValue = x;
        }
        , 0.0f, 1.0f, TimeTransition).OnUpdate(UpdateMaterial).OnComplete(StopTransition);
    }

    public void     StartDepop(int EncounterType = 0)
    {
        // EncounterType indexes FireTexture, so it must be less than the array's length.
        mat.SetTexture("_BurnRamp", FireTexture[EncounterType]);
        _SliceValue = 0f;
        StartCoroutine(DelayProcessing());
    }


    public void     UpdateMaterial()
    {
        mat.SetFloat("_SliceAmount", _SliceValue);
    }

    /// <summary>
    /// Runs when the tween completes: clears the snapshot texture, hides the camera and resets the
    /// slice.
    /// </summary>
    public void     StopTransition()
    {
        mat.mainTexture = null;
        BurnFaderCamera.gameObject.SetActive(false);
        mat.SetFloat("_SliceAmount", 0.0F);
        EventManager.Instance.TriggerEvent(new BattleTransitionDone());
    }

    public void     StartTransition(GameObject[] diactivatedObjects)
    {
        InitializeRender();
        DiactivatedGameObjectAfterSC    = diactivatedObjects;
        processing                      = true;
        SC.TakeSnapShot();
    }

    /// <summary>
    /// Wraps the single object in a one-element array and otherwise matches the array overload.
    /// </summary>
    public void     StartTransition(GameObject diactivatedObject)
    {
        InitializeRender();
        this.DiactivatedGameObjectAfterSC = new GameObject[1];
        this.DiactivatedGameObjectAfterSC[0] = diactivatedObject;
        processing = true;
        SC.TakeSnapShot();
    }
}
