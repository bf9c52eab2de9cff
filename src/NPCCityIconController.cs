/*
 * Shows pooled screen-space icons over NPCs in response to events. Each show event picks a sprite
 * by the NPC's service name, reuses an inactive pooled icon or instantiates the template, and
 * gives the icon a UIFollowingObject that tracks the target. A pooled icon can be reused once it
 * is inactive, which UIFollowingObject causes when its target disappears. A hide event disables
 * the Image components of active children and records them, so the matching unhide re-enables
 * exactly those.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NPCCityIconController : MonoBehaviour
{
    private List<GameObject> _PooledObject = new List<GameObject>();
    public Transform Root;
    public GameObject Template;
    private Sprite _LastSprite;
    /// <summary>
    /// Images disabled by the latest hide, kept so that unhiding touches only these.
    /// </summary>
    private List<Image> lastDisableIcons = new List<Image>();

	void Awake() {
		EventManager.Instance.AddListener<ShowNPCIconEvent>(ShowNPCIconEventHandler);
        EventManager.Instance.AddListener<HideNPCIconEvent>(HideIcon);    
    }

	private void OnDestroy()
	{
        // The event manager may already be destroyed during teardown, in which case removal is
        // skipped.
        if(EventManager.Instance)
        {
		    EventManager.Instance.RemoveListener<ShowNPCIconEvent>(ShowNPCIconEventHandler);
            EventManager.Instance.RemoveListener<HideNPCIconEvent>(HideIcon);
        }
	}
    

    private void HideIcon(HideNPCIconEvent e)
    {
        if(e.Hide)
        {
            lastDisableIcons.Clear();

            // Passing false skips images on inactive objects, so pooled icons waiting for reuse
            // are not recorded. Disabled components on active objects are still returned.
            var imgComp = GetComponentsInChildren<Image>(false);
            
            foreach (var item in imgComp)
            {
                item.enabled = false;
                lastDisableIcons.Add(item);
            }
        }
        else
        {
            // Icons shown after the hide are not in the list and keep their current state.
            foreach (var item in lastDisableIcons)
            {
                item.enabled = true;
            }
        }
    }

    void ShowNPCIconEventHandler(ShowNPCIconEvent e)
    {
        _LastSprite = null;
        // Matching ignores case. An unrecognized name leaves the sprite null, and the icon is
        // still shown without a sprite.
        switch (e.NameIcon.ToLower())
        {
            case "blacksmith":
                _LastSprite = CalberixBackend.Instance.GetSpriteData("IconBlackSmith");
                break;
            case "alchemist":
                _LastSprite = CalberixBackend.Instance.GetSpriteData("IconAlchemist");
                break;
            case "itemshop":
                _LastSprite = CalberixBackend.Instance.GetSpriteData("IconVendor");
                break;
            case "inn":
                _LastSprite = CalberixBackend.Instance.GetSpriteData("IconInn");
                break;
            case "fasttravel":
                _LastSprite = CalberixBackend.Instance.GetSpriteData("IconFastTravel");
                break;
            case "quest":
                _LastSprite = CalberixBackend.Instance.GetSpriteData("IconSideQuest");
                break;
            case "skirmish":
				_LastSprite = CalberixBackend.Instance.GetSpriteData("IconSkirmish");
				break;
			case "storage":
				_LastSprite = CalberixBackend.Instance.GetSpriteData("IconStorage");
				break;
            case "fishing":
				_LastSprite = CalberixBackend.Instance.GetSpriteData("IconFishing");
				break;
            case "fencing":
				_LastSprite = CalberixBackend.Instance.GetSpriteData("IconFencing");
				break;
            case "targetpractice":
				_LastSprite = CalberixBackend.Instance.GetSpriteData("IconTargetPractice");
				break;
            case "shopping":
				_LastSprite = CalberixBackend.Instance.GetSpriteData("IconShopping");
				break;
            case "monsterbuster":
				_LastSprite = CalberixBackend.Instance.GetSpriteData("IconMonsterBuster");
				break;
            default:
                break;
        }
        // A new object is created only when every pooled one is active.
        GameObject iconObject = GetUnusedObject();
        if (iconObject == null)
        {
            iconObject = CreateNewObject();
        }

        // Uses the event name's original casing, not the lowercased key.
        iconObject.name = e.NameIcon;
        iconObject.SetActive(true);

        // An ImageTargetData chooses which Image to update; otherwise the first Image found in the
        // icon's hierarchy gets the sprite.
        if(iconObject.GetComponentInChildren<ImageTargetData>() != null)
        {
            iconObject.GetComponentInChildren<ImageTargetData>().ChangeSprite(_LastSprite);
        } 
        else
        {
            iconObject.GetComponentInChildren<Image>().sprite = _LastSprite;
        }

        // Added on the icon's root when the template has none anywhere in its hierarchy. SetTarget
        // then activates the object that holds it.
        if (iconObject.GetComponentInChildren<UIFollowingObject>() == null)
        {
            iconObject.AddComponent<UIFollowingObject>();
        }

        iconObject.GetComponentInChildren<UIFollowingObject>().SetTarget(e.Target);
    }

    GameObject GetUnusedObject()
    {
        for (int i = 0; i < _PooledObject.Count; i++)
        {
            if (!_PooledObject[i].activeInHierarchy)
                return _PooledObject[i];
        }
        return null;
    }

    GameObject CreateNewObject()
    {
        GameObject go = Instantiate(Template);
        // Parents under Root when it is assigned, else under this object; false keeps the
        // template's local layout values.
        go.transform.SetParent(Root? Root:transform, false);
        _PooledObject.Add(go);
        return go;
    }
}
