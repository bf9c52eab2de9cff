/*
 * Each LateUpdate, after targets have moved, keeps a UI element over a world object's screen
 * position. The element deactivates itself once the target is gone or inactive, and SetTarget
 * assigns a new target and reactivates it.
 */
using UnityEngine;

public class UIFollowingObject : MonoBehaviour
{
    public RectTransform RootObj;

    Transform Target;
    private Camera currCamera;


	private void OnEnable()
	{
        if(RootObj == null)
        {
            RootObj = GetComponent<RectTransform>();
        }
        currCamera = GlobalGameStatus.Instance.MainCamera;
    }

	private void OnDisable()
	{
        // Cleared so that a reused element follows nothing until SetTarget is called again.
        Target = null;
    }

	void LateUpdate()
    {
        if (Target != null && Target.gameObject.activeInHierarchy)
            SetPositionToObject();
        else
        {
            gameObject.SetActive(false);
        }
    }

    void SetPositionToObject()
    {
        Vector3 posTarget = currCamera.WorldToScreenPoint(Target.position);

        Vector3 pos = posTarget;
        // Drops the camera depth, so only the screen x and y place the element.
        pos.z = 0;

        RootObj.position = pos;
    }

    public void SetTarget(Transform target)
    {
        Target = target;
        gameObject.SetActive(true);
    }
}
