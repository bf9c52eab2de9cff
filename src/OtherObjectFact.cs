/*
 * Mirrors whether Reference is active in the hierarchy onto each listed monster. Its GameObject,
 * renderer, collider, gravity and MovingEncounterBehavior are all switched on or off together. The
 * update runs on enable and on each RefreshRoomEvent while this object is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OtherObjectFact : MonoBehaviour
{
    [SerializeField]
    GameObject Reference;

    [System.Serializable]
    public class Monster
    {
        public GameObject Gameobject;

        public MeshRenderer Renderer;
        public CapsuleCollider Collider;
        public Rigidbody Rigidbody;
        public MovingEncounterBehavior Moving;
    }

    public Monster[] Monsters;
    void Awake()
    {
        EventManager.Instance.AddListener<RefreshRoomEvent>(Check);
    }

    void OnDestroy()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<RefreshRoomEvent>(Check);
        }
    }

    void OnEnable()
    {
        // The state is read and applied one frame later, after this frame's activation
        // changes.
        StartCoroutine(Enable(Reference.activeInHierarchy));
    }

    public void Check(RefreshRoomEvent e)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        StartCoroutine(Enable(Reference.activeInHierarchy));
    }

    IEnumerator Enable(bool enable)
    {
        yield return null;
        // The state is read again after the wait, so changes made during the skipped frame count.
        enable = Reference.activeInHierarchy;
        foreach (Monster m in Monsters)
        {
            // All five switches follow the same value; a null field in any Monster throws and
            // stops the loop there.
            m.Collider.enabled = enable;
            m.Gameobject.SetActive(enable);
            m.Renderer.enabled = enable;
            m.Rigidbody.useGravity = enable;
            m.Moving.enabled = enable;
        }
    }
}
