/*
 * Runs the post-battle level-up screen, stepping through a list of leveled-up battlers one at a
 * time, with index 0 of LeveledUpBattlers always the current one. OpenLevelUpScreen slides the
 * panel in, takes the camera holder away from its Animator and records its pose, then starts
 * DistributeExpToBattler. For each battler, that coroutine picks a camera spot near the character,
 * moves or orbits the camera there (or returns it to the recorded pose for reserve or dead
 * battlers), and waits on _Continue. ConfirmedNextBattler sets _Continue, either from the pop-up
 * opened by NextBattler or automatically once the battler has no attribute points left and the
 * simulator is confirmed. SetLeveledUpBattlers must be called first, with a non-empty list.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelUpInResultController : MonoBehaviour {

    [SerializeField]
    CanvasGroup GroupCanvas;
    [SerializeField]
    GameObject LevelUpPanel;
    [SerializeField]
    ResultBattlerExp TargetBattler;

    [SerializeField]
    SimulateAttribUpController AttributeSimulator;

    [SerializeField]
    CharacterPreview CharPreviewer;

    /// <summary>
    /// Created once and fired again each time ConfirmedNextBattler runs.
    /// </summary>
    private RequestObjectPopUp RequestChoicePopUp = new RequestObjectPopUp("Choice");

    /// <summary>
    /// Cleared by OnEnable and SetLeveledUpBattlers, and set true only after the last battler has
    /// been removed, so callers can poll IsFinishLevelUp to know the screen is done.
    /// </summary>
    private bool _IsFinishLevelUp = false;

    /// <summary>
    /// Offset added to the battler's PointerFocus when aiming the camera. Its z is overwritten for
    /// every battler in StartMoveCamera and SpecialMoveCamera, while x and y keep their serialized
    /// values.
    /// </summary>
    [SerializeField]
    private Vector3 _AdjustFocusPosition = new Vector3(0f, 0, 0);

    /// <summary>
    /// Held by reference and emptied with RemoveAt(0) as battlers are confirmed, so the list the
    /// caller passed in ends up empty.
    /// </summary>
    private List<ResultBattlerExp> LeveledUpBattlers;

    /// <summary>
    /// Cleared at the start of each battler's turn; ConfirmedNextBattler sets it to release the
    /// coroutine's wait loop.
    /// </summary>
    private bool _Continue = false;
    /// <summary>
    /// True when the current battler is in the battle's reserve list or dead. It chooses between
    /// the camera reset and the normal camera move, and whether the portrait is shown.
    /// </summary>
    private bool _IsReserveParty = false;

    private Transform _CameraHolder;

    /// <summary>
    /// CheckLookAtTarget keeps re-aiming the camera until the holder reaches exactly this point.
    /// </summary>
    private Vector3 _TargetCamPosition;

    [SerializeField, Header ("X = add right position, Y = add up position, Z = add forward position")]
    private Vector3 _RadCamPosition = new Vector3(0f, 1f, 1.5f);
    /// <summary>
    /// Used in place of _RadCamPosition when the character's _ID is "5".
    /// </summary>
    [SerializeField]
    private Vector3 _AzzamRadCamPosition = new Vector3(2f, 1f, 4f);
    [SerializeField]
    private float TimeCameraMove = 2f;

    /// <summary>
    /// Latest DOLookAt tween; it is killed before a new aim is set so that two rotations never run
    /// at once.
    /// </summary>
    private Tween _CamLookTween;
    private Transform _PointerFocus;

    /// <summary>
    /// Captured in OpenLevelUpScreen; reserve battlers tween the camera back to this pose.
    /// </summary>
    private Vector3 _CamOriPosition;
    private Quaternion _CamOriRotation;

    public bool IsFinishLevelUp
    {
        get
        {
            return _IsFinishLevelUp;
        }
    }

    private void OnEnable()
    {
        _IsFinishLevelUp = false;
    }

    private void OnDisable()
    {
        // Gives the camera back to its Animator, which OpenLevelUpScreen disabled. The null check
        // covers being disabled before the screen was ever opened.
        if (_CameraHolder != null)
        {
            _CameraHolder.GetComponent<Animator>().enabled = true;
        }
    }

    /// <summary>
    /// Element 0 is read without a count check in OpenLevelUpScreen, so the list must hold at least
    /// one battler.
    /// </summary>
    public void SetLeveledUpBattlers(List<ResultBattlerExp> battlers)
    {
        _IsFinishLevelUp = false;
        LeveledUpBattlers = battlers;
    }

    public void OpenLevelUpScreen()
    {
        // Shifted 100 units left so that the +100 DOMoveX in TransLvlUpBattler slides it back to
        // its original spot.
        LevelUpPanel.transform.position -= new Vector3(100f, 0f, 0f);
        LevelUpPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(this.gameObject);

        // Must run before TransLvlUpBattler, because ShowCharPortrait reads _IsReserveParty.
        DetermineBattlerIsReserve();
        TransLvlUpBattler();

        _CameraHolder = Calberix.battle.Battle.Instance.BattleCameraController.MainCamera.transform.parent;
        // Disabled so the Animator does not overwrite the tweens and direct position writes done
        // on the holder each frame.
        _CameraHolder.GetComponent<Animator>().enabled = false;

        _CamOriPosition = _CameraHolder.transform.position;
        _CamOriRotation = _CameraHolder.transform.rotation;

        StartCoroutine(DistributeExpToBattler());
    }

    /// <summary>
    /// Fades the group in over one second, then selects the first Button under the panel. It also
    /// starts the exp display for battler 0 and broadcasts that battler's ID. When
    /// ConfirmedNextBattler calls it after its one-second fade-out, the coroutine has already
    /// removed the confirmed battler, so index 0 is by then the next battler.
    /// </summary>
    private void TransLvlUpBattler()
    {
        DOTween.To(() => GroupCanvas.alpha, x => GroupCanvas.alpha = x, 1f, 1f).OnComplete(() =>
        {
            LevelUpPanel.GetComponentInChildren<Button>().Select();
        });

        LevelUpPanel.transform.DOMoveX(LevelUpPanel.transform.position.x + 100f, 1f, false);

        CharPreviewer.enabled = false;
        ShowCharPortrait();

        TargetBattler.StartCalculate(LeveledUpBattlers[0].Char, 0, 0);
        EventManager.Instance.TriggerEvent(new ChangeUICharSelectedID(LeveledUpBattlers[0].Char._ID));
        return;
    }

    private void DetermineBattlerIsReserve()
    {
        // A battler counts as reserve if its ID matches a character in the battle's reserve list,
        // or if its Battler state is Dead.
        if (Calberix.battle.Battle.Instance.reserveList.Find(x => x.Character._ID.Equals(LeveledUpBattlers[0].Char._ID)) != null || LeveledUpBattlers[0].Char.GetComponent<Calberix.battle.Battler>().BattlerState == Calberix.battle.BattlerState.Dead)
        {
            _IsReserveParty = true;
        }
        else
        {
            _IsReserveParty = false;
        }
    } 

    private IEnumerator DistributeExpToBattler()
    {
        EventManager.Instance.TriggerEvent(new SoundUIEvent(true));

        while (LeveledUpBattlers.Count > 0)
        {
            // Subtracting the battler's position turns the forward point into an offset.
            // ConfirmPositionCamera keeps that offset's height and horizontal length but swings it
            // round the battler.
            _TargetCamPosition = CameraCharForwardPos();

            _TargetCamPosition = ConfirmPositionCamera(_TargetCamPosition - LeveledUpBattlers[0].Char.transform.position);

            // Checked again because the head of the list changes after each RemoveAt.
            DetermineBattlerIsReserve();

            StartMoveCamera();

            _Continue = false;

            while (!_Continue)
            {
                yield return null;

                // Auto-advance: when no attribute points remain and the simulator is confirmed,
                // the loop waits one more frame and then confirms by itself, without the pop-up.
                if (LeveledUpBattlers[0].Char.AttributePoint == 0 && AttributeSimulator.ConfirmedSimulationCompleted)
                {
                    yield return null;
                    ConfirmedNextBattler();
                }
            }

            LeveledUpBattlers.RemoveAt(0);
        }

        // Reached once the list is empty: the panel is hidden, the UI sound event is switched off
        // and the finish flag is raised.
        LevelUpPanel.SetActive(false);
        EventManager.Instance.TriggerEvent(new SoundUIEvent(false));
        EventSystem.current.SetSelectedGameObject(this.gameObject);
        _IsFinishLevelUp = true;
    }

    // Mengatur posisi awal kamera
    private Vector3 CameraCharForwardPos()
    {
        Vector3 CamPos = _RadCamPosition;

        if (LeveledUpBattlers[0].Char._ID == "5")
        {
            CamPos = _AzzamRadCamPosition;
        }

        // Offsets are applied along the battler's own axes. For example, with the default (0, 1,
        // 1.5) and a battler at the origin facing +Z, the point is (0, 1, 1.5).
        return LeveledUpBattlers[0].Char.transform.position + LeveledUpBattlers[0].Char.transform.forward * CamPos.z +
            LeveledUpBattlers[0].Char.transform.up * CamPos.y +
            LeveledUpBattlers[0].Char.transform.right * CamPos.x;
    }

    // Menentukan posisi berdasarkan besar sudut acak
    private Vector3 ConfirmPositionCamera(Vector3 range)
    {
        float posX, posZ, posY = range.y;
        // The int overload is used, so the angle is a whole number from 30 to 59 degrees.
        float someAngle = Random.Range(30, 60);

        float someLength = Mathf.Sqrt(Mathf.Pow(range.z, 2) + Mathf.Pow(range.x, 2));

        // The angle is measured from world +Z toward +X. It is mirrored when the holder is at a
        // smaller x than the forward point, so the camera swings toward the side it is already on.
        if (_CameraHolder.transform.position.x < range.x + LeveledUpBattlers[0].Char.transform.position.x)
        {
            someAngle = -someAngle;
        }

        // Worked example: offset (0, 1, 1.5) gives a length of 1.5; at 45 degrees, x and z each
        // land about 1.06 from the battler. The result's y is the offset's y as is.
        posX = LeveledUpBattlers[0].Char.transform.position.x + Mathf.Sin(someAngle * Mathf.PI / 180f) * someLength;
        posZ = LeveledUpBattlers[0].Char.transform.position.z + Mathf.Cos(someAngle * Mathf.PI / 180f) * someLength;

        range = new Vector3(posX, posY, posZ);

        return range;
    }

    // Menentukan posisi lingkaran dengan titik pusat dan radius diketahui pada sumbu XY
    private Vector3 ArcXYPosition(Vector3 point, float range, float degree)
    {
        Vector3 position = point;

        position.x = point.x + Mathf.Sin(degree * Mathf.PI / 180f) * range;
        position.y = point.z + Mathf.Cos(degree * Mathf.PI / 180f) * range;

        return position;
    }

    // Menentukan posisi lingkaran dengan titik pusat dan radius diketahui pada sumbu XZ
    private Vector3 ArcXZPosition(Vector3 point, float range, float degree)
    {
        Vector3 position = point;

        position.x = point.x + Mathf.Sin(degree * Mathf.PI / 180f) * range;
        position.z = point.z + Mathf.Cos(degree * Mathf.PI / 180f) * range;

        return position;
    }
    // Menentukan besar derajat lingkaran
    private float DegreeOfArcXZPosition(Vector3 point, Vector3 center)
    {
        // Atan2 measures from +X toward +Z. The angle is wrapped into 0 to 360 and subtracted from
        // 90 to match ArcXZPosition, giving values in (-270, 90]. For example, a point straight
        // along +X gives 0, then 90.
        float degree = 90f - (((Mathf.Atan2(point.z - center.z, point.x - center.x) * 180f / Mathf.PI) + 360f) % 360f);
        return degree;
    }

    private void StartMoveCamera()
    {
        if (_IsReserveParty)
        {
            CameraMoveOfReserveParty();
        }
        else
        {
            float cameraDistance = Vector3.Distance(_TargetCamPosition, _CameraHolder.position); // Tentukan jarak antara kamera sekarang dengan target kamera
            Vector3 rayDirection = (_TargetCamPosition - _CameraHolder.position).normalized; // Tentukan arah kamera ke target kamera
            Ray camRay = new Ray(_CameraHolder.position, rayDirection); // Tentukan jalur ray

            RaycastHit hit; // Menentukan hasil raycast
            // Anything other than the battler hit on the straight path makes the camera orbit instead
            // of moving straight through it; a clear hit still orbits 20% of the time for variety.
            if (Physics.Raycast(camRay, out hit, cameraDistance))
            {
                // Compares Battler components, so a hit on any child collider of the current
                // battler counts as the battler itself.
                if (hit.transform.gameObject.GetComponentInParent<Calberix.battle.Battler>() != LeveledUpBattlers[0].Char.GetComponent<Calberix.battle.Battler>())
                {
                    StartCoroutine(SpecialMoveCamera());
                }
                else if (Random.Range(0, 100) >= 80)
                {
                    StartCoroutine(SpecialMoveCamera());
                }
                else
                {
                    _CameraHolder.transform.DOMove(_TargetCamPosition, TimeCameraMove, false);
                }
            }
            else
            {
                _CameraHolder.transform.DOMove(_TargetCamPosition, TimeCameraMove, false);
            }

            // Assigned after SpecialMoveCamera has started. That coroutine reads _PointerFocus
            // only after its first yield, so it sees this battler's value.
            _PointerFocus = LeveledUpBattlers[0].Char.GetComponent<BattleHelper>().PointerFocus;
            // Cancels the focus point's local z offset, and pulls back 0.1 more when the camera is
            // on the +X side of the battler.
            _AdjustFocusPosition.z = -_PointerFocus.localPosition.z;
            if (_CameraHolder.transform.position.x > LeveledUpBattlers[0].Char.transform.position.x)
            {
                _AdjustFocusPosition.z -= .1f;
            }

            SetDoF();

            CheckLookAtTarget();
        }
    }

    private IEnumerator SpecialMoveCamera()
    {
        // Snaps the holder to the chosen spot, then orbits a quarter turn round the battler. A
        // positive start angle runs down by 90 degrees; otherwise it runs up by 90.
        _CameraHolder.position = _TargetCamPosition;

        yield return null;

        if (_CamLookTween != null)
        {
            _CamLookTween.Kill();
        }
        _CameraHolder.transform.LookAt(_PointerFocus.position + _AdjustFocusPosition);

        float degree = DegreeOfArcXZPosition(_CameraHolder.position, LeveledUpBattlers[0].Char.transform.position);
        float destDegree = degree - 90f;
        // The radius is the full 3D distance to the forward point, for example about 1.80 for (0,
        // 1, 1.5). The orbit height is set to that point's y.
        float range = Vector3.Distance(CameraCharForwardPos(), LeveledUpBattlers[0].Char.transform.position);
        Vector3 center = LeveledUpBattlers[0].Char.transform.position;
        float rotateSign = Mathf.Sign(degree);

        if (rotateSign > 0)
        {
            destDegree = degree - 90f;
        }
        else
        {
            destDegree = degree + 90f;
        }
        
        center.y = CameraCharForwardPos().y;
        // Becomes the new target, so CheckLookAtTarget keeps re-aiming until the orbit ends on
        // this point.
        _TargetCamPosition = ArcXZPosition(center, range, destDegree);
                
        _AdjustFocusPosition.z = -_PointerFocus.localPosition.z;
        if (_TargetCamPosition.x > LeveledUpBattlers[0].Char.transform.position.x)
        {
            _AdjustFocusPosition.z -= .1f;
        }
        else
        {
            _AdjustFocusPosition.z += .1f;
        }
        CheckLookAtTarget();
        if (rotateSign > 0)
        {
            while (degree > destDegree)
            {
                // Each frame adds deltaTime / TimeCameraMove of a quarter turn, so the orbit takes
                // TimeCameraMove seconds, or 2 by default. The final assignment below snaps to the
                // exact end angle.
                degree -= Time.deltaTime / TimeCameraMove * 90f;
                _CameraHolder.position = ArcXZPosition(center, range, degree);
                yield return null;
            }
        }
        else
        {
            while (degree < destDegree)
            {
                degree += Time.deltaTime / TimeCameraMove * 90f;
                _CameraHolder.position = ArcXZPosition(center, range, degree);
                yield return null;
            }
        }
        
        degree = destDegree;
        _CameraHolder.position = ArcXZPosition(center, range, degree);
    }

    private IEnumerator ArcMoveCamera(Vector3 centerPoint, float range)
    {
        float degree = 0f;
        float distanceZ = _TargetCamPosition.z - _CameraHolder.position.z;
        float posZ = _CameraHolder.position.z;
        bool isFromPositif;

        if (_CameraHolder.position.x < _TargetCamPosition.x)
        {
            isFromPositif = false;
        }
        else
        {
            isFromPositif = true;
        }

        Vector3 arcPosition;
        if (isFromPositif)
        {
            while (degree < 180)
            {
                arcPosition = ArcXYPosition(centerPoint, range, degree);
                posZ += Mathf.Sign(distanceZ) * ((Time.deltaTime / TimeCameraMove) * (Mathf.Abs(distanceZ)));
                arcPosition.z = posZ;
                _CameraHolder.position = arcPosition;
                degree += Time.deltaTime / TimeCameraMove * 180f;
                yield return null;
            }
            degree = 180f;
            arcPosition = ArcXYPosition(centerPoint, range, degree);
            posZ = _TargetCamPosition.z;
            arcPosition.z = posZ;
            _CameraHolder.position = arcPosition;
        }
        else
        {
            degree = 180f;
            while (degree > 0f)
            {   
                arcPosition = ArcXYPosition(centerPoint, range, degree);
                posZ += Mathf.Sign(distanceZ) * ((Time.deltaTime / TimeCameraMove) * (Mathf.Abs(distanceZ)));
                arcPosition.z = posZ;
                _CameraHolder.position = arcPosition;
                degree -= Time.deltaTime / TimeCameraMove * 180f;
                yield return null;
            }
            degree = 0f;
            arcPosition = ArcXYPosition(centerPoint, range, degree);
            posZ = _TargetCamPosition.z;
            arcPosition.z = posZ;
            _CameraHolder.position = arcPosition;
        }
    }

    private IEnumerator TestArcMove(Vector3 centerPoint, float range)
    {
        float time = 0f;

        while (time < 10f)
        {
            int degree = 0;
            while(degree < 180)
            {
                Debug.DrawLine(ArcXYPosition(centerPoint, range, degree), ArcXYPosition(centerPoint, range, degree + 1));
                degree += 1;
            }
            time += Time.deltaTime;
            yield return null;
        }
        _CameraHolder.position = _TargetCamPosition;
    }

    private void CameraMoveOfReserveParty()
    {
        // Uses a fixed 2 seconds instead of TimeCameraMove, and restores the rotation directly
        // because no look-at runs on this path.
        _CameraHolder.transform.DOMove(_CamOriPosition, 2f, false);
        _CameraHolder.transform.DORotate(_CamOriRotation.eulerAngles, 2f);
    }

    private void ShowCharPortrait()
    {
        if (CharPreviewer)
        {
            // The portrait appears only for reserve or dead battlers, whose camera goes back to
            // the original pose rather than to the character.
            if (_IsReserveParty)
            {
                CharPreviewer.ShowCharacterPortrait(LeveledUpBattlers[0].Char);
            }
            else
            {
                CharPreviewer.HideCharacterPortrait();
            }
        }       
    }

    private void SetDoF()
    {
        Transform dofCenter = Calberix.battle.Battle.Instance.BattleCameraController.DOFCenter;
        if (dofCenter != null)
        {
            // Skipped when the camera controller has no DOFCenter.
            dofCenter.DOMove(_PointerFocus.position, 1f);
        }
    }

    private IEnumerator LookAtTarget()
    {
        if(_CamLookTween != null)
        {
            _CamLookTween.Kill();
        }
        // LookAtTarget and CheckLookAtTarget call each other once per frame, restarting a 0.5
        // second aim at the moving holder until its position equals _TargetCamPosition.
        _CamLookTween = _CameraHolder.transform.DOLookAt(_PointerFocus.position + _AdjustFocusPosition, .5f);
        yield return null;
        CheckLookAtTarget();
    }

    private void CheckLookAtTarget()
    {
        if (_CameraHolder.transform.position != _TargetCamPosition)
        {
            StartCoroutine(LookAtTarget());
        }
    }

    public void NextBattler()
    {
        // The HasListener check keeps the handler from being added twice if NextBattler is called
        // again before the pop-up responds.
        if (!EventManager.Instance.HasListener<RespondObjectPopUp>(SetCancelPopUp))
        {
            EventManager.Instance.AddListener<RespondObjectPopUp>(SetCancelPopUp);
        }

        // The prompt text depends on whether the simulation was confirmed; either way, Yes leads
        // to ConfirmedNextBattler.
        if (AttributeSimulator.ConfirmedSimulationCompleted)
        {
            PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_FinishATPPrompt", true), new PopUpUI.YesChoicePopUp(ConfirmedNextBattler));
        }
        else
        {
            PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_CancelFinishATPPrompt", true), new PopUpUI.YesChoicePopUp(ConfirmedNextBattler));
        }
    }

    private void SetCancelPopUp(RespondObjectPopUp e)
    {
        // Removes itself so it handles only the next pop-up response, making this object that
        // pop-up's cancel target.
        EventManager.Instance.RemoveListener<RespondObjectPopUp>(SetCancelPopUp);
        if (this.gameObject != null)
        {
            e.PopUp.GetComponent<PopUpObject>().SetCancelObject(this.gameObject);
        }
    }

    private void ConfirmedNextBattler()
    {
        EventSystem.current.SetSelectedGameObject(this.gameObject);
        EventManager.Instance.TriggerEvent(RequestChoicePopUp);

        // The transition runs only when another battler follows. With one battler left, the
        // coroutine ends and hides the panel instead.
        if (LeveledUpBattlers.Count > 1)
        {
            DOTween.To(() => GroupCanvas.alpha, x => GroupCanvas.alpha = x, 0f, 1f).OnComplete(() => 
                TransLvlUpBattler());

            LevelUpPanel.transform.DOMoveX(LevelUpPanel.transform.position.x - 100f, 1f, false);
            AttributeSimulator.Refresh();
        }

        _Continue = true;
    }

    private void CloseLevelUpPanel()
    {
        LevelUpPanel.SetActive(false);
    }

}
