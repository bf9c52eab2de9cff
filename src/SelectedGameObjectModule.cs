/*
 * Follows the EventSystem's selection every frame, keeping the current and the previously selected
 * object. It also lays a marker RectTransform over the selection. The static current is set in
 * Awake, so the last instance to wake is the one others read. Update records a change of selection
 * and repositions the marker. It also repositions the marker when the selected object itself has
 * moved since the last placement. The marker shows only while visible is set and the selection has
 * both a RectTransform and a Button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(EventSystem))]
public class SelectedGameObjectModule : MonoBehaviour
{
  // Global module reference, this will make it easier to get the module as its referenced from all over.
  public static SelectedGameObjectModule current;

  public GameObject LastSelectedGameObject
  {
    get { return _LastSelectedGameObject; }
  }

  /// <summary>
  /// Kept out of serialization, so it starts null at runtime.
  /// </summary>
  [System.NonSerialized]
  public GameObject currentSelectedGameObject;

  private GameObject _LastSelectedGameObject;

  public RectTransform MarkSelectedObject;

  private Vector3 _VerifiedObjectPos;


  private void Awake()
  {
    current = this;
  }

  private void Update()
  {
    if (EventSystem.current == null)
    {
      return;
    }

    if (EventSystem.current.currentSelectedGameObject != currentSelectedGameObject)
    {
      // The old value is copied before being overwritten, so that it becomes the previous
      // selection.
      _LastSelectedGameObject = currentSelectedGameObject;
      currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
      MarkCurrentObject();
    }

    if (MarkSelectedObject && currentSelectedGameObject != null)
    {
      // VerifyMarkPosition reports non-button selections as verified, so they never trigger a
      // reposition.
      if (!VerifyMarkPosition())
      {
        CalculatePosition();
      }
    }
  }

  /// <summary>
  /// Mark visibility form external
  /// </summary>
  private bool isMarkVisible = false;
  public bool IsMarkVisible { get { return isMarkVisible; } }

  public void HideMarkObject()
  {
    isMarkVisible = false;
    if (MarkSelectedObject)
      MarkSelectedObject.gameObject.SetActive(false);
  }

  public void ShowMarkObject()
  {
    isMarkVisible = true;
    if (MarkSelectedObject)
    {
      MarkSelectedObject.gameObject.SetActive(true);
      CalculatePosition();
    }
  }

  private void MarkCurrentObject()
  {
    if (MarkSelectedObject)
    {
      CalculatePosition();
    }
  }

  private void CalculatePosition()
  {
    if (!isMarkVisible || currentSelectedGameObject == null)
    {
      MarkSelectedObject.gameObject.SetActive(false);
      return;
    }

    if (currentSelectedGameObject.GetComponent<RectTransform>() == null)
    {
      MarkSelectedObject.gameObject.SetActive(false);
      return;
    }

    if (currentSelectedGameObject.GetComponent<Button>() == null)
    {
      MarkSelectedObject.gameObject.SetActive(false);
      return;
    }

    MarkSelectedObject.gameObject.SetActive(true);

    var trans = (RectTransform)currentSelectedGameObject.transform;

    // The selected object's position is cached so VerifyMarkPosition can detect later movement.
    MarkSelectedObject.position = trans.position;
    _VerifiedObjectPos = trans.position;

    // With point anchors, shifts the marker by (anchor - pivot) times the target's size; for
    // example anchor x 1, pivot x 0.5 and width 200 move it 100 right, to the target's right edge.
    if (MarkSelectedObject.anchorMax == MarkSelectedObject.anchorMin)
    {

      Vector2 a = MarkSelectedObject.anchoredPosition;
      a.x += (MarkSelectedObject.anchorMax.x - trans.pivot.x) * (trans.rect.width);
      a.y += (MarkSelectedObject.anchorMax.y - trans.pivot.y) * (trans.rect.height);

      MarkSelectedObject.anchoredPosition = a;

    }

  }

  private IEnumerator WaitForPlacingCursor(Vector2 desiredPosition)
  {
    yield return null;

    MarkSelectedObject.anchoredPosition = desiredPosition;
  }

  private bool VerifyMarkPosition()
  {
    if (currentSelectedGameObject.GetComponent<RectTransform>() == null ||
      currentSelectedGameObject.GetComponent<Button>() == null)
    {
      return true;
    }


    // Unity's Vector3 == compares within a small tolerance, not exactly.
    if (_VerifiedObjectPos == currentSelectedGameObject.GetComponent<RectTransform>().position)
    {
      return true;
    }
    else
    {
      return false;
    }
  }

}
