/*
 * Shows the icon for a battle input binding, chosen by InputId, on either a SpriteRenderer or a UI
 * Image depending on IsUsingImage. Each ChangeTo override looks up its target component among the
 * children on first use and keeps it in a field. It then asks CalberixBackend.GetKeyIcon for the
 * icon named by the string form of the key code that GameSettingHandler returns for InputId. The
 * PS4 variant passes true as an extra argument; the keyboard and generic controller variants make
 * the same call.
 */
using Calberix.GameSettings;
using UnityEngine;
using UnityEngine.UI;
public class KeycodeBattleSpriteRenderer : KeySpriteHandler
{


    [SerializeField]
    private int InputId;

    [SerializeField]
    private bool IsUsingImage;

    private SpriteRenderer _Sprite;

    public override void ChangeToKeyBoard()
    {
        if (!IsUsingImage) // Icon
        {
            if(!_Sprite)
            {
                if (!_Text)
                {
                    // Only the keyboard path also looks up and caches a child Text. The controller
                    // paths leave _Text as it is.
                    _Text = CalberixUtility.GetComponentInChildren<Text>(gameObject, -1, 0);
                }
                if (!_Sprite)
                {
                    // If no matching child is found, the field stays null, the sprite update is
                    // skipped, and the search is repeated on the next call.
                    _Sprite = CalberixUtility.GetComponentInChildren<SpriteRenderer>(gameObject, -1, 0);
                }
            }
            if(_Sprite)
            _Sprite.sprite = CalberixBackend.Instance.GetKeyIcon(GameSettingHandler.Instance.GetbattleKeyCode(InputId).ToString());

        }
        else // Image
        {
            if (!_Img)
            {
                if (!_Text)
                {
                    _Text = CalberixUtility.GetComponentInChildren<Text>(gameObject, -1, 0);
                }
                if (!_Img)
                {
                    _Img = CalberixUtility.GetComponentInChildren<Image>(gameObject, -1, 0);
                }
            }
            if(_Img)
            _Img.sprite = CalberixBackend.Instance.GetKeyIcon(GameSettingHandler.Instance.GetbattleKeyCode(InputId).ToString());

        }
    }

    private void StandardChange()
    {

    }

    public override void ChangeToController()
    {
        if (!IsUsingImage)
        {
            if (!_Sprite && !_Sprite)
            {
                _Sprite = CalberixUtility.GetComponentInChildren<SpriteRenderer>(gameObject, -1, 0);
            }
            if (_Sprite)
                _Sprite.sprite = CalberixBackend.Instance.GetKeyIcon(GameSettingHandler.Instance.GetbattleKeyCode(InputId).ToString());

        }
        else
        {
            if (!_Img && !_Img)
            {
                _Img = CalberixUtility.GetComponentInChildren<Image>(gameObject, -1, 0);
            }
            if (_Img)
                _Img.sprite = CalberixBackend.Instance.GetKeyIcon(GameSettingHandler.Instance.GetbattleKeyCode(InputId).ToString());

        }
    }
    public override void ChangeToPS4Controller() {
        if (!IsUsingImage)
        {
            if (!_Sprite && !_Sprite)
            {
                _Sprite = CalberixUtility.GetComponentInChildren<SpriteRenderer>(gameObject, -1, 0);
            }
            if (_Sprite)
                _Sprite.sprite = CalberixBackend.Instance.GetKeyIcon(GameSettingHandler.Instance.GetbattleKeyCode(InputId).ToString(), true);

        }
        else
        {
            if (!_Img && !_Img)
            {
                _Img = CalberixUtility.GetComponentInChildren<Image>(gameObject, -1, 0);
            }
            if (_Img)
                _Img.sprite = CalberixBackend.Instance.GetKeyIcon(GameSettingHandler.Instance.GetbattleKeyCode(InputId).ToString(), true);

        }
    }
}
