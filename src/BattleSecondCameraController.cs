/*
 * Controls a secondary battle camera. It can be made the main camera, render into a screen-sized
 * texture, drift on a looping tween, or keep looking at a fixed view. Awake records every child's
 * active state, and OnDisable restores those states after killing tweens and clearing the focus
 * flags. Each enable reallocates the render texture at the current screen size, releasing the
 * previous one first. LoadTargetTexture and UnloadTargetTexture switch the camera between that
 * texture and the screen, turning AntiAliasing off while it renders to the texture.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Calberix.battle;
using UnityStandardAssets.CinematicEffects;

public class BattleSecondCameraController : MonoBehaviour {

    public bool FocusTarget;
    public bool IsMassive;
    public Transform NormalView;
    public Camera UICamera;

    private Tween _SelectTweenMove;
    private Tween _SelectTweenRot;

    /// <summary>
    /// Each child paired with its activeInHierarchy value from Awake; x is used as the child
    /// transform and y as the state restored on disable.
    /// </summary>
    private List<VectorTransformBool> _ListObject;

    private Camera _ThisCamera;
    private RenderTexture _CameraRenderTexture;

    AntiAliasing _AA;

    void Awake()
    {
        RetrieveCamrea();
        _ListObject = new List<VectorTransformBool>();
        foreach (Transform obj in transform)
        {
            _ListObject.Add(new VectorTransformBool(obj, obj.gameObject.activeInHierarchy));
        }
    }

    void OnEnable()
    {
        // Detaching first means the camera is no longer pointed at the texture released just
        // below, and AntiAliasing is switched back on.
        UnloadTargetTexture();
        if (_CameraRenderTexture != null)
        {
            _CameraRenderTexture.Release();
            Destroy(_CameraRenderTexture);
        }
        _CameraRenderTexture = new RenderTexture( Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32 );
        _CameraRenderTexture.Create();
    }

    void OnDisable()
    {
        FocusTarget = false;
        IsMassive = false;
        if (_SelectTweenMove != null)
        {
            _SelectTweenMove.Kill();
            _SelectTweenMove = null;
        }
        if (_SelectTweenRot != null)
        {
            _SelectTweenRot.Kill();
            _SelectTweenRot = null;
        }
        foreach (var item in _ListObject)
        {
            item.x.gameObject.SetActive(item.y);
        }
    }
    public void StartTweenView()
    {
        FocusTarget = false;
        UICamera.gameObject.SetActive(true);
        // Moves 0.4 down and 0.1 back from the current position over 9 seconds, then back again,
        // in an endless yoyo loop.
        _SelectTweenMove = transform.DOMove(new Vector3(transform.position.x, transform.position.y - 0.4f, transform.position.z - 0.1f), 9).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
    }

    /// <summary>
    /// Only the move tween is killed here, and the field keeps its reference until OnDisable.
    /// </summary>
    public void KillTween()
    {
        UICamera.gameObject.SetActive(false);
        FocusTarget = false;
        if (_SelectTweenMove != null)
        {
            _SelectTweenMove.Kill();
        }
    }

    public void FadeSecondCamera()
    {
        FocusTarget = false;
    }

    private void Update()
    {
        if (FocusTarget)
        {
            transform.LookAt(NormalView);
        }
    }

    public void Activate(bool active)
    {
        // Fetches the camera if it is not yet cached, so Activate works even when called before
        // Awake.
        RetrieveCamrea();

        if (active)
        {
            // Only activation announces the camera and makes it GlobalGameStatus's main camera;
            // deactivation just disables both cameras.
            EventManager.Instance.TriggerEvent(new ChangeBattleCameraEvent(_ThisCamera));
            GlobalGameStatus.Instance.MainCamera = _ThisCamera;
        }
        _ThisCamera.enabled = active;
        UICamera.enabled = active;
    }

    public void LoadTargetTexture()
    {
        if (_AA == null)
        {
            _AA = GetComponent<AntiAliasing>();
        }
        if (_AA != null)
        {
            _AA.enabled = false;
        }
        
        _ThisCamera.targetTexture = _CameraRenderTexture;
    }

    public void UnloadTargetTexture()
    {
        if (_AA == null)
        {
            _AA = GetComponent<AntiAliasing>();
        }
        if (_AA != null)
        {
            _AA.enabled = true;
        }
        _ThisCamera.targetTexture = null;
    }

    private void RetrieveCamrea()
    {
        if ( _ThisCamera == null )
        {
            _ThisCamera = GetComponent<Camera>();
        }
    }
}
