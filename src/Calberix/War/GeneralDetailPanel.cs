/*
 * Fills and slides a side panel showing one WarCharacter's stats, arcana, passives, class
 * strengths and weaknesses, and active buff icons. SetPanel must run before Show, because Show
 * reads the buff sprite list that SetPanel builds. Show and Hide each stop the running slide
 * coroutine and start a new one that eases the anchored x position toward ShowXPosition or
 * HideXPosition. They also start or stop a coroutine that fades through the buff icons in turn.
 * The arcana and passive buttons share one info box: button 0 is the arcana and button i+1 is
 * passive i.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;
using Calberix.core;

namespace Calberix.War
{
    public class GeneralDetailPanel : MonoBehaviour
    {
        /// <summary>
        /// The character last passed to SetPanel. Show and Hide touch the buff icon only while this
        /// is set.
        /// </summary>
        public WarCharacter _thisPanelCharacter;

        public Image portrait;
        public Image classIcon;
        public Text charName;
        public Text HP, SP, STR, DEF, AGI, Troops;
        public Text ArcanaName;
        /// <summary>
        /// PassiveType[i] pairs with ArcanaAndPassiveButtons[i + 1], so the buttons array needs one
        /// more entry than this one.
        /// </summary>
        public Text[] PassiveType;


        public Button[] ArcanaAndPassiveButtons;

        public Image[] Strengths;
        public Image[] Weaknesses;

        public GameObject ArcanaPassiveInfo;

        public Image ShownBuffIcon;
        /// <summary>
        /// Icons of the character's active buffs, rebuilt by every SetPanel call and still null
        /// before the first one.
        /// </summary>
        List<Sprite> AllActiveBuffs;

        /// <summary>
        /// Handle to the running BuffBlink coroutine, kept so HideBuff and Hide can stop it.
        /// </summary>
        IEnumerator _CurrentBuffBlinkEnumerator;
        Tween buffTween;
        /// <summary>
        /// Loop condition for BuffBlink; clearing it ends the cycle at the next check.
        /// </summary>
        bool buffBlinking;

        /// <summary>
        /// Handle to whichever slide coroutine, show or hide, is running. A new request stops it,
        /// so two slides never pull the panel at once.
        /// </summary>
        IEnumerator _CurrentEnumerator;

        public bool IsShown;
        /// <summary>
        /// Fraction of the remaining gap covered per second of frame time. At 5 and 60 fps, each
        /// frame moves the panel about 8% of the way.
        /// </summary>
        public float PanelMoveSpeed = 5.0f;
        public float ShowXPosition;
        public float HideXPosition;

        /// <summary>
        /// Fonts are swapped through FindFont only while this flag is false.
        /// </summary>
        bool fontSet = false;

        // Use this for initialization
        void Start()
        {
            useGUILayout = false;
        }

        /// <summary>
        /// Writes all of the character's data into the panel and rebuilds the buff list. Call it
        /// before Show.
        /// </summary>
        public void SetPanel(WarCharacter _character)
        {
            if (!fontSet)
            {
                charName.font = CalberixBackend.Instance.FindFont(charName.font, true);
                ArcanaName.font = CalberixBackend.Instance.FindFont(ArcanaName.font, true);
                
            }
            _thisPanelCharacter = _character;

            charName.text = _thisPanelCharacter.GetName().ToLower();

            HP.text = _thisPanelCharacter.Health.Value + "/" + _thisPanelCharacter.Health.MaxValue.ToString();
            // Reads as current(+regen)/max, for example 3(+1)/10.
            SP.text = _thisPanelCharacter.AC + "(+" + _thisPanelCharacter.Attributes[WarAttribute.ACRegen] + ")/" + _thisPanelCharacter.MaxAC;

            // Shows each stat with any nonzero change appended, for example 12 (+2); a zero change
            // adds nothing.
            STR.text = _thisPanelCharacter.GetSTR().ToString() + AttributeChangesToString(_thisPanelCharacter.GetAttributeChange(WarAttribute.STR));
            DEF.text = _thisPanelCharacter.GetDEF().ToString() + AttributeChangesToString(_thisPanelCharacter.GetAttributeChange(WarAttribute.DEF));
            AGI.text = _thisPanelCharacter.GetAGI().ToString() + AttributeChangesToString(_thisPanelCharacter.GetAttributeChange(WarAttribute.AGI));

            ArcanaName.text = _thisPanelCharacter.Arcana.GetArcanaName();
            for (int i = 0; i < PassiveType.Length; i++)
            {
                if (!fontSet)
                    PassiveType[i].font = CalberixBackend.Instance.FindFont(PassiveType[i].font, true);

                // Passive slots beyond the character's passive count are blanked and their buttons
                // hidden. Button 0, the arcana, is never hidden here.
                if (i < _thisPanelCharacter.Passive.Count)
                {
                    PassiveType[i].text = _thisPanelCharacter.Passive[i].GetSkillName();

                    ArcanaAndPassiveButtons[i + 1].gameObject.SetActive(true);
                }
                else
                {
                    PassiveType[i].text = string.Empty;

                    ArcanaAndPassiveButtons[i + 1].gameObject.SetActive(false);
                }
            }
            Troops.text = _thisPanelCharacter.Troops.ToString();

            //sprites
            if (_thisPanelCharacter.Avatar == null)
            {
                // With no avatar, the class icon fills the portrait and is tinted black.
                portrait.sprite = _thisPanelCharacter.ClassIcon;
                portrait.color = Color.black;
            }
            else
            {
                portrait.sprite = _thisPanelCharacter.Avatar;
                portrait.color = Color.white;
            }
            classIcon.sprite = _thisPanelCharacter.ClassIcon;


            // A fresh list each call, so icons from a previous character never carry over.
            AllActiveBuffs = new List<Sprite>();
            var handler = _thisPanelCharacter.BuffHandler;
            for (int i = 0; i < handler.ActiveBuffs.Count; i++)
            {
                AllActiveBuffs.Add(handler.ActiveBuffs[i].Icon);
            }

            List<Sprite> strengths = WarInfo.WarStrengthWeakness.GetClassStrengthIcon(_thisPanelCharacter.WarClass);
            List<Sprite> weaknesses = WarInfo.WarStrengthWeakness.GetClassWeaknessIcon(_thisPanelCharacter.WarClass);
            // Strengths and Weaknesses share this index, so Weaknesses must be at least as long as
            // Strengths. Visibility is switched on each icon's parent but checked on the icon
            // through activeInHierarchy, which also reads false while the parent is off.
            for (int i = 0; i < Strengths.Length; i++)
            {
                if (i >= strengths.Count)
                {
                    if (Strengths[i].gameObject.activeInHierarchy)
                        Strengths[i].transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    if (!Strengths[i].gameObject.activeInHierarchy)
                        Strengths[i].transform.parent.gameObject.SetActive(true);

                    Strengths[i].sprite = strengths.ToArray()[i];
                }

                if (i >= weaknesses.Count)
                {
                    if (Weaknesses[i].gameObject.activeInHierarchy)
                        Weaknesses[i].transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    if (!Weaknesses[i].gameObject.activeInHierarchy)
                        Weaknesses[i].transform.parent.gameObject.SetActive(true);

                    Weaknesses[i].sprite = weaknesses.ToArray()[i];
                }
            }
        }

        /// <summary>
        /// Negative numbers already carry a minus sign, so only positive ones get a plus: -2 gives
        /// " (-2)", 3 gives " (+3)" and 0 gives an empty string.
        /// </summary>
        string AttributeChangesToString(int newNumber)
        {
            if (newNumber < 0)
                return " (" + newNumber.ToString() + ")";
            else if (newNumber > 0)
                return " (+" + newNumber.ToString() + ")";
            else
                return string.Empty;
        }

        /// <summary>
        /// Fades each icon in over 0.3 s and holds it until 0.8 s. It then fades the icon out and
        /// waits another 0.8 s before wrapping to the next one, so each icon takes 1.6 s.
        /// </summary>
        IEnumerator BuffBlink()
        {
            int currBuffIdx = 0;
            while (buffBlinking)
            {
                ShownBuffIcon.sprite = AllActiveBuffs[currBuffIdx];
                // Killing the previous tween first keeps two fades from driving the alpha at the
                // same time.
                KillBuffTween();
                buffTween = ShownBuffIcon.DOFade(1.0f, 0.3f);

                yield return new WaitForSeconds(0.8f);

                KillBuffTween();
                buffTween = ShownBuffIcon.DOFade(0.0f, 0.3f);

                yield return new WaitForSeconds(0.8f);

                currBuffIdx++;
                if (currBuffIdx >= AllActiveBuffs.Count)
                    currBuffIdx = 0;
            }
        }

        void KillBuffTween()
        {
            if (buffTween != null)
                buffTween.Kill();
        }

        /// <summary>
        /// Stops the blink cycle and leaves the icon fully transparent. It also works when nothing
        /// is blinking, because the coroutine handle is null-checked.
        /// </summary>
        void HideBuff()
        {
            buffBlinking = false;
            if (_CurrentBuffBlinkEnumerator != null)
                StopCoroutine(_CurrentBuffBlinkEnumerator);

            KillBuffTween();
            ShownBuffIcon.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }

        /// <summary>
        /// Resets the buff icon, then shows a single buff steadily or starts the blink cycle for
        /// two or more. The slide-in runs whether or not a character has been set.
        /// </summary>
        public void Show()
        {
            if (_thisPanelCharacter != null)
            {
                IsShown = true;
                
                KillBuffTween();

                HideBuff();
                if (AllActiveBuffs.Count > 0)
                {
                    if (AllActiveBuffs.Count == 1)
                    {
                        ShownBuffIcon.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        ShownBuffIcon.sprite = AllActiveBuffs[0];
                    }
                    else
                    {
                        _CurrentBuffBlinkEnumerator = BuffBlink();
                        buffBlinking = true;

                        StartCoroutine(_CurrentBuffBlinkEnumerator);
                    }
                }

            }

            // The old slide is stopped first so that a pending hide cannot pull against this show.
            if (_CurrentEnumerator != null)
                StopCoroutine(_CurrentEnumerator);

            _CurrentEnumerator = ShowEnumerator();
            StartCoroutine(_CurrentEnumerator);
        }

        IEnumerator ShowEnumerator()
        {
            // Eases toward ShowXPosition by lerping a fraction of the remaining gap each frame and
            // stops within 1 unit of it. The y position is kept as it was when the coroutine
            // began.
            RectTransform thisRect = (RectTransform)(transform);
            Vector3 target = new Vector3(ShowXPosition,thisRect.anchoredPosition.y);


            while (Mathf.Abs(thisRect.anchoredPosition.x - ShowXPosition) > 1.0f)
            {
                thisRect.anchoredPosition = Vector3.Lerp(new Vector3(thisRect.anchoredPosition.x, thisRect.anchoredPosition.y), target,
                    Time.deltaTime * PanelMoveSpeed);

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Jumps straight to the hidden x position and stops the current slide so it cannot carry
        /// the panel back.
        /// </summary>
        public void InstantHide()
        {
            RectTransform thisRect = (RectTransform)(transform);
            thisRect.anchoredPosition = new Vector3(HideXPosition, thisRect.anchoredPosition.y);
            StopCoroutine(_CurrentEnumerator);
        }

        /// <summary>
        /// Makes the buff icon transparent. The blink coroutine is stopped only when buffBlinking
        /// is set; otherwise only the alpha is zeroed. The slide-out then runs regardless.
        /// </summary>
        public void Hide()
        {
            if (_thisPanelCharacter != null)
            {
                IsShown = false;
                if (buffBlinking)
                {
                    buffBlinking = false;
                    StopCoroutine(_CurrentBuffBlinkEnumerator);

                    KillBuffTween();

                    ShownBuffIcon.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                }
                else
                    ShownBuffIcon.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

            }

            if (_CurrentEnumerator != null)
                StopCoroutine(_CurrentEnumerator);

            _CurrentEnumerator = HideEnumerator();

            StartCoroutine(_CurrentEnumerator);
        }

        /// <summary>
        /// Uses the same easing as ShowEnumerator, with HideXPosition as the target and the same
        /// 1-unit stop margin.
        /// </summary>
        IEnumerator HideEnumerator()
        {
            RectTransform thisRect = (RectTransform)(transform);

            Vector3 target = new Vector3(HideXPosition, thisRect.anchoredPosition.y);

            while (Mathf.Abs(thisRect.anchoredPosition.x - HideXPosition) > 1.0f)
            {
                thisRect.anchoredPosition = Vector3.Lerp(new Vector3(thisRect.anchoredPosition.x, thisRect.anchoredPosition.y), target,
                    Time.deltaTime * PanelMoveSpeed);
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Turns every button label white and hides the info box, undoing InitAndActivateButtons.
        /// </summary>
        public void DeactivateButtons()
        {
            for (int i = 0; i < ArcanaAndPassiveButtons.Length; i++)
            {
                ArcanaAndPassiveButtons[i].GetComponentInChildren<Text>().color = Color.white;
            }

            ArcanaPassiveInfo.SetActive(false);
        }

        public void InitAndActivateButtons()
        {
            ArcanaPassiveInfo.SetActive(true);
            // Focus starts on button 0, the arcana entry.
            EventSystem.current.SetSelectedGameObject(ArcanaAndPassiveButtons[0].gameObject);
        }

        /// <summary>
        /// Index 0 shows the arcana description, and any other index i shows passive i-1, matching
        /// the button layout from SetPanel. The info box moves to the selected button's position,
        /// and the button's label turns black as its highlight.
        /// </summary>
        public void OnSelect(int selectedIdx)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);

            ArcanaAndPassiveButtons[selectedIdx].GetComponentInChildren<Text>().color = Color.black;
            ArcanaPassiveInfo.transform.position = ArcanaAndPassiveButtons[selectedIdx].transform.position;

            if (selectedIdx == 0)
            {
                ArcanaPassiveInfo.GetComponentInChildren<Text>().text = _thisPanelCharacter.Arcana.GetArcanaDescription();
            }
            else
            {
                ArcanaPassiveInfo.GetComponentInChildren<Text>().text = _thisPanelCharacter.Passive[selectedIdx - 1].GetDescription();
            }
        }

        public void OnDeselect(int selectedIdx)
        {
            ArcanaAndPassiveButtons[selectedIdx].GetComponentInChildren<Text>().color = Color.white;
        }

    }
}
