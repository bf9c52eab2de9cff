/*
 * Drives a battler's buff indicator. Buffs are kept as key, sprite and point entries. If there is
 * one, it is shown alone; if there are several, a coroutine cycles through them one second at a
 * time. A CanvasGroup alpha shows or hides the bar. SetOwner must be called before CheckBuffBlink.
 * For enemies and reserve players, CheckBuffBlink points the list at the battler's own BuffSprite
 * list, so Add, Remove and Clear then change that shared list. _StopBlink and BlinkCoroutine
 * together decide whether a new blink loop may start.
 */
using DG.Tweening;
using Calberix.battle;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BuffImage
{
    public string SourceKey;
    public Sprite Sprite;
    public string Point;

    public BuffImage(string sourceKey,Sprite sprite,string point)
    {
        this.SourceKey = sourceKey;
        this.Sprite = sprite;
        this.Point = point;
    }
}

public class BuffBar : MonoBehaviour
{
    public GameObject BuffImagePrefab;

    [SerializeField]
    public List<BuffImage> BuffImageList;

    public Image BuffImage;
    public Image TextImage;
    public Text NameBuff;


    private IEnumerator BlinkCoroutine;
    private Tween _buffTween;
    private bool _StopBlink;

    private Battler _Battler;

    private void Start()
    {
    }

    /// <summary>
    /// Appends without checking for an existing key, so duplicates are kept and each one is shown
    /// in the blink cycle.
    /// </summary>
    public void AddBuff(string searchingKey, Sprite sprite, string point, Battler battler)
    {
        BuffImage newBuff = new BuffImage(searchingKey, sprite, point);
        BuffImageList.Add(newBuff);
    }

    /// <summary>
    /// Only the first entry whose key matches is changed.
    /// </summary>
    public void ReplaceBuffSprite(string searchingKey, Sprite sprite)
    {
        for (int i = 0; i < BuffImageList.Count; i++)
        {
            if (CalberixUtility.CompareString(BuffImageList[i].SourceKey, searchingKey))
            {
                BuffImageList[i].Sprite = sprite;
                break;
            }
        }
    }

    public void RemoveBuff(string Key)
    {
        // Plus and minus signs are stripped from both ends before matching, so "-x" and "+x" both
        // remove the entry keyed "x". Only the first match is removed.
        var sign = Key.Trim('-', '+');
        for (int i = 0; i < BuffImageList.Count; i++)
        {
            if (CalberixUtility.CompareString(BuffImageList[i].SourceKey, sign))
            {
                BuffImage _currentBuff = BuffImageList[i];
                BuffImageList.Remove(_currentBuff);
                break;
            }
        }
    }

    public void RemoveAllBuff()
    {
        BuffImageList.Clear();
    }


    void OnDisable()
    {
        // A new list is assigned instead of calling Clear, so a BuffSprite list shared with the
        // battler is left intact.
        BuffImageList = new List<BuffImage>();

        DisableBuffBlink(true);
    }
    public void SetOwner(Battler owner)
    {
        _Battler = owner;
    }

    public void DisableBuffBlink(bool onDisable = false)
    {
        // When the object is inactive the call is skipped unless it comes from OnDisable, which
        // passes true so cleanup still happens while deactivating.
        if (!this.gameObject.activeInHierarchy && !onDisable)
            return;

        KillBuffTween();
        if (BlinkCoroutine != null)
        {
            StopCoroutine(BlinkCoroutine);
            BlinkCoroutine = null;
        }

        // Setting this flag is what lets the next CheckBuffBlink show the bar and start a new
        // blink loop.
        _StopBlink = true;

        OffBuffBar();
    }

    void OffBuffBar()
    {
        // A zero-length fade sets the alpha immediately; a CanvasGroup component is required on
        // this object.
        this.GetComponent<CanvasGroup>().DOFade(0, 0);
    }

    public void CheckBuffBlink()
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        if (_Battler.BattlerType == BattlerType.Enemy
            || (_Battler.BattlerType == BattlerType.Player && _Battler.inReserve))
        {
            this.BuffImageList = _Battler.BuffSprite;
        }

        // Visibility follows the displayed list. A non-empty list is shown only when no blink loop
        // is running, since a running loop sets the alpha itself.
        if (this.BuffImageList != null && this.BuffImageList.Count > 0)
        {
            if (_StopBlink)
            {
                KillBuffTween();

                _buffTween = this.GetComponent<CanvasGroup>().DOFade(1, 0);
            }
        }
        else
        {
            KillBuffTween();

            _buffTween = this.GetComponent<CanvasGroup>().DOFade(0, 0);
        }

        // The branch is chosen from the battler's BuffSprite count, not from BuffImageList. For a
        // player not in reserve the two lists can differ, and the single-buff branch checks
        // BuffImageList again before using entry 0.
        if (_Battler.BuffSprite != null && _Battler.BuffSprite.Count > 1 && _Battler.BattlerState != BattlerState.Dead)
        {
            if (_StopBlink)
            {
                if (BlinkCoroutine == null)
                {
                    // The enumerator is stored so DisableBuffBlink can stop this exact loop and a
                    // second loop is never started while one exists.
                    BlinkCoroutine = BlinkBuff();
                    StartCoroutine(BlinkCoroutine);
                }
            }
        }
        else if (_Battler.BuffSprite != null && _Battler.BuffSprite.Count == 1 && _Battler.BattlerState != BattlerState.Dead)
        {
            KillBuffTween();

            if (BuffImageList != null && BuffImageList.Count > 0)
            {
                this.BuffImage.sprite = BuffImageList[0].Sprite;

                if(_Battler.BattlerType == BattlerType.Enemy)
                {
                    // Enemies show the buff as text built from the source name and point. Players
                    // instead show a sprite looked up by the key plus "font".
                    NameBuff.text = Battler.SourceNameConverter(BuffImageList[0].SourceKey) + " " + Battler.SeachIconConverter(BuffImageList[0].Point);
                }
                else
                {
                    TextImage.sprite = CalberixBackend.Instance.GetSpriteData(BuffImageList[0].SourceKey + "font");
                }

                _buffTween = this.GetComponent<CanvasGroup>().DOFade(1, 0);
            }
        }
        else
        {
            KillBuffTween();
            DisableBuffBlink(false);
        }
    }

    public IEnumerator BlinkBuff()
    {
        // Cleared at start so CheckBuffBlink treats the loop as running.
        _StopBlink = false;
        while (BuffImageList != null && BuffImageList.Count > 1 && _Battler.BattlerState != BattlerState.Dead && !_StopBlink)
        {
            // Count is read on every pass, so removing entries mid-cycle shortens the pass instead
            // of indexing past the end.
            for (int i = 0; i < BuffImageList.Count; i++)
            {
                BuffImage buffObj = BuffImageList[i];
                this.BuffImage.sprite = buffObj.Sprite;

                if (_Battler.BattlerType == BattlerType.Enemy)
                {
                    NameBuff.text = Battler.SourceNameConverter(buffObj.SourceKey) + " " + Battler.SeachIconConverter(buffObj.Point);
                }
                else
                {
                    TextImage.sprite = CalberixBackend.Instance.GetSpriteData(buffObj.SourceKey + "font");
                }

                KillBuffTween();

                _buffTween = this.GetComponent<CanvasGroup>().DOFade(1, 0);
                yield return new WaitForSeconds(1);
            }
        }

        // On a natural exit (one buff left, death or stop) the flags are reset so a later
        // CheckBuffBlink can start a new loop.
        _StopBlink = true;
        BlinkCoroutine = null;
    }

    private void KillBuffTween()
    {
        if (_buffTween != null)
            _buffTween.Kill();
    }
}
