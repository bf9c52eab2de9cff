/*
 * Displays one war character's stats in a UI panel and animates its battle feedback. Set fills the
 * texts, bars and icons from a WarCharacter, and Clear blanks them and fades the CanvasGroup out.
 * Show and Hide slide the panel along x with coroutines kept in _CurrentEnumerator, so only one
 * move runs at a time, and Hide ends by calling Clear. Active buffs appear as one static icon or
 * are cycled by the BuffBlink coroutine, while hit and attack methods run DOTween punches, shakes
 * and fill tweens whose OnUpdate callbacks rewrite the HP, AP and troop text as the bars move.
 * ShowDefenderPreview stores the pre-battle data that GlowResistance reads later, and Set resets
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Calberix.core;

namespace Calberix.War
{

    /// <summary>
    /// Needs a CanvasGroup on the same GameObject and a RectTransform as its transform, because
    /// Set, Clear and the movement coroutines use both.
    /// </summary>
    public class CharacterPanel : MonoBehaviour
    {
        //***********PANEL DISPLAY DATA************
        public Text Name;
        public Image Avatar;
        public Image Class;
        public Text Troops;
        public Text HP;
        public Image HPBar;
        public Text AP;
        public Image APBar;
        public Text STR;
        public Text STRBuff;
        public Text DEF;
        public Text DEFBuff;
        public Text AGI;
        public Text AGIBuff;

        public Image EnemyClassIcon;
        public Image ResistanceIcon;
        public Image WeaknessIcon;
        public Text ResistanceInfo;
        public Text PassiveSkill;

        public Image ShownBuffIcon;

        public Text DamageText;
        public Text TroopDamageText;
        public Text TriggerInfoText;

        public Transform BuffPopupPosition;

        private float BuffTextYMovement = 10f;

        /// <summary>
        /// Queue of trigger texts that ShowTriggeredEffects takes from the front; Set replaces it
        /// with a new empty list and TriggerTextDisable empties it.
        /// </summary>
        public List<string> BattleEffectTriggered;
        /// <summary>
        /// Holds the BuffHandler's ActiveBuffs list itself, since assignment copies only the
        /// reference, so BuffBlink sees buffs added to or removed from that list while it cycles.
        /// </summary>
        private List<WarBuff> AllActiveBuffs;
        public CanvasGroup AttackerPreviewPanel;
        public List<Text> AttackerPreviewTexts;
        public CanvasGroup DefenderPreviewPanel;
        public Text Hitrate;
        public Text GenDamage;
        public Text TrpDamage;

        public GameObject BanditStampResist;
        public GameObject BanditStampPassive;
        /// <summary>
        /// Show sets this true; Hide and Clear set it false.
        /// </summary>
        public bool IsShown;

        /// <summary>
        /// Target anchoredPosition.x for the shown state; HideXPosition is the off-screen x that
        /// Show starts from and Hide ends at.
        /// </summary>
        public float ShowXPosition;
        public float HideXPosition;
        /// <summary>
        /// Lerp rate for the slide coroutines; Show and Hide overwrite it with 8 when isFasten is
        /// on and 5 otherwise.
        /// </summary>
        public float PanelMoveSpeed = 5f;

        //***********PANEL DISPLAY DATA 끝************

        public WarCharacter _ThisPanelCharacter;
        private CanvasGroup _CanvasGroup;
        /// <summary>
        /// The slide coroutine now running, kept so Show and Hide can stop the other's movement
        /// before starting their own.
        /// </summary>
        private IEnumerator _CurrentEnumerator;
        private IEnumerator _CurrentBuffBlinkEnumerator;
        private Tween buffTween;
        /// <summary>
        /// True while a BuffBlink coroutine should keep looping; its while condition reads this
        /// flag, so clearing it also ends a coroutine that was not stopped directly.
        /// </summary>
        private bool buffBlinking;
        private Tween BattleTriggerTween;
        /// <summary>
        /// Set by ShowDefenderPreview and read by GlowResistance for its FlankCondition; Set resets
        /// it to default so a previous target's flank state does not carry over.
        /// </summary>
        private WarPreBattleData incomingAttackData;

        /// <summary>
        /// Cached in Start; Show and PutParticleAndPlay read it, so they depend on Start having
        /// run.
        /// </summary>
        private RectTransform thisRect;
        public void Awake()
        {
            // Set and Clear fetch the CanvasGroup again if it is still null, which covers calls
            // made before Awake has run.
            _CanvasGroup = GetComponent<CanvasGroup>();
        }
        void Start()
        {
            // This behaviour has no OnGUI, so the IMGUI layout pass is turned off.
            useGUILayout = false;
            thisRect = transform as RectTransform;
        }
        /// <summary>
        /// Fonts are swapped through FindFont only once per panel, on the first Set with a non-null
        /// character.
        /// </summary>
        private bool fontSet = false;

        public void Set(WarCharacter newCharacter)
        {
            // Buff icon state is kept only when the same character (matched by HashUniqueID) is
            // set again; any other character stops the blink coroutine and hides the icon first.
            // A null argument counts as a different character.
            if (_ThisPanelCharacter != null && newCharacter != null && _ThisPanelCharacter.HashUniqueID == newCharacter.HashUniqueID)
            {
            }
            else
            {
                HideBuff();
            }
            _ThisPanelCharacter = newCharacter;
            // A null character clears the panel and nothing further is set.
            if (_ThisPanelCharacter == null)
            {
                Clear();
                return;
            }

            if (!this.fontSet)
            {
                this.Name.font = CalberixBackend.Instance.FindFont(this.Name.font,true);
                this.PassiveSkill.font = CalberixBackend.Instance.FindFont(this.PassiveSkill.font, true);
                this.ResistanceInfo.font = CalberixBackend.Instance.FindFont(this.ResistanceInfo.font, true);
                this.TriggerInfoText.font = CalberixBackend.Instance.FindFont(this.TriggerInfoText.font, true);
                for (var i = 0; i < this.AttackerPreviewTexts.Count; i++)
                    this.AttackerPreviewTexts[i].font = CalberixBackend.Instance.FindFont(this.AttackerPreviewTexts[i].font, true);
                this.fontSet = true;
            }

            // Names are shown in lower case, as is the passive skill name below.
            Name.text = _ThisPanelCharacter.GetName().ToLower();
            // Without an avatar the class icon fills the avatar slot. Only the avatar branch
            // resets the colour to white, so the other branch keeps whatever colour the Image
            // already had.
            if (newCharacter.Avatar == null)
            {
                Avatar.sprite = newCharacter.ClassIcon;
            }
            else
            {
                Avatar.sprite = newCharacter.Avatar;
                Avatar.color = Color.white;
            }
            Class.sprite = newCharacter.ClassIcon;
            Troops.text = _ThisPanelCharacter.Troops.ToString();
            
            HP.text = _ThisPanelCharacter.Health.Value + "/" + _ThisPanelCharacter.Health.MaxValue;
            // Fill is current over max, so Value 30 with MaxValue 120 gives 0.25. The AP bar below
            // follows the same rule.
            HPBar.fillAmount = (float)(_ThisPanelCharacter.Health.Value) / (float)(_ThisPanelCharacter.Health.MaxValue);
            
            AP.text = _ThisPanelCharacter.AP + "/" + _ThisPanelCharacter.MaxAP;
            APBar.fillAmount = (float)(_ThisPanelCharacter.AP) / (float)(_ThisPanelCharacter.MaxAP);
            
            STR.text = _ThisPanelCharacter.GetSTR().ToString();
            DEF.text = _ThisPanelCharacter.GetDEF().ToString();
            AGI.text = _ThisPanelCharacter.GetAGI().ToString();

            STRBuff.text = AttributeChangesToString(_ThisPanelCharacter.GetAttributeChange(WarAttribute.STR));
            DEFBuff.text = AttributeChangesToString(_ThisPanelCharacter.GetAttributeChange(WarAttribute.DEF));
            AGIBuff.text = AttributeChangesToString(_ThisPanelCharacter.GetAttributeChange(WarAttribute.AGI));

            STRBuff.color = Color.white;
            DEFBuff.color = Color.white;
            AGIBuff.color = Color.white;

            AllActiveBuffs = new List<WarBuff>();
            var BC = _ThisPanelCharacter.BuffHandler;
            // The panel now points at the handler's own list, which Show and BuffBlink read.
            AllActiveBuffs = BC.ActiveBuffs;

            BattleEffectTriggered = new List<string>();
            
            // Only the first passive is shown, so Passive must hold at least one entry.
            PassiveSkill.text = _ThisPanelCharacter.Passive[0].GetSkillName().ToLower();
            // Any weakness or resistance glow from an earlier target is removed until GlowWeakness
            // or GlowResistance runs again.
            EnemyClassIcon.transform.parent.gameObject.SetActive(false);
            ResistanceInfo.text = string.Empty;
            ResistanceIcon.gameObject.SetActive(false);
            WeaknessIcon.gameObject.SetActive(false);

            BanditStampResist.SetActive(false);
            BanditStampPassive.SetActive(false);

            incomingAttackData = default(WarPreBattleData);

            if (_CanvasGroup == null)
            {
                _CanvasGroup = GetComponent<CanvasGroup>();
            }
            // Makes the panel visible where it stands; moving it on screen is left to Show.
            _CanvasGroup.alpha = 1f;
        }
        public void Clear()
        {
            // Clearing the character makes Show skip its buff-icon setup and makes Hide skip its
            // icon and damage-text cleanup on this panel.
            _ThisPanelCharacter = null;

            Name.text = string.Empty;
            Troops.text = string.Empty;
            HP.text = string.Empty;
            HPBar.fillAmount = 0f;
            AP.text = string.Empty;
            APBar.fillAmount = 0f;
            STR.text = string.Empty;
            DEF.text = string.Empty;
            AGI.text = string.Empty;
            IsShown = false;

            PassiveSkill.text = string.Empty;
            EnemyClassIcon.transform.parent.gameObject.SetActive(false);
            ResistanceInfo.text = string.Empty;
            ResistanceIcon.gameObject.SetActive(false);
            WeaknessIcon.gameObject.SetActive(false);
            BanditStampResist.SetActive(false);
            BanditStampPassive.SetActive(false);

            if (_CanvasGroup == null)
            {
                _CanvasGroup = GetComponent<CanvasGroup>();
            }
            // Alpha 0 hides the panel. Avatar, class icon, buff texts and trigger text are not
            // reset here.
            _CanvasGroup.alpha = 0f;
            // Both preview panels are turned off at once, without the 0.4 second fade that
            // HideAttackerPreview and HideDefenderPreview use.
            DisableAttackerPreviewPanel();
            DisableDefenderPreviewPanel();
        }
        public void Show()
        {
            if (_ThisPanelCharacter != null)
            {
                // The panel snaps to the hidden x first, so every Show slides in from the hidden
                // side, even if the panel was already partly visible.
                thisRect.anchoredPosition = new Vector3(HideXPosition, thisRect.anchoredPosition.y);
                IsShown = true;
                KillBuffTween();
                // With one active buff the icon is shown at full alpha. With two or more,
                // BuffBlink cycles them. With none, the icon keeps its current state.
                if (AllActiveBuffs.Count > 0)
                {
                    if (AllActiveBuffs.Count == 1)
                    {
                        ShownBuffIcon.color = new Color(1f, 1f, 1f, 1f);
                        ShownBuffIcon.sprite = AllActiveBuffs[0].Icon;
                    }
                    else
                    {
                        _CurrentBuffBlinkEnumerator = BuffBlink();
                        buffBlinking = true;
                        StartCoroutine(_CurrentBuffBlinkEnumerator);
                    }
                }
            }
            // Stopping the running slide keeps a pending Hide from fighting this Show over the
            // position.
            if (_CurrentEnumerator != null)
            {
                StopCoroutine(_CurrentEnumerator);
            }
            PanelMoveSpeed = WarInfo.StateController.isFasten ? 8 : 5;
            _CurrentEnumerator = ShowEnumerator();
            StartCoroutine(_CurrentEnumerator);
        }
        private IEnumerator ShowEnumerator()
        {
            RectTransform thisRect = (RectTransform)transform;
            Vector3 target = new Vector3(ShowXPosition, thisRect.anchoredPosition.y);
            // Each frame Lerp moves the fraction deltaTime*PanelMoveSpeed of the remaining
            // distance, so the slide slows as it nears the target. At 60 fps and speed 5 that is
            // about 0.083, so a gap of 500 closes by about 42 on the first frame. The loop stops
            // within 1 unit of ShowXPosition without snapping onto it, and y is kept from when the
            // coroutine started.
            while (Mathf.Abs(thisRect.anchoredPosition.x - ShowXPosition) > 1)
            {
                thisRect.anchoredPosition = Vector3.Lerp(new Vector3(thisRect.anchoredPosition.x, thisRect.anchoredPosition.y), target, Time.deltaTime * PanelMoveSpeed);
                yield return new WaitForEndOfFrame();
            }
        }
        public void Hide()
        {
            if (_ThisPanelCharacter != null)
            {
                IsShown = false;
                // A running blink is stopped and its fade killed before the icon is made
                // transparent, so the blink cannot fade it back in.
                if (buffBlinking)
                {
                    buffBlinking = false;
                    StopCoroutine(_CurrentBuffBlinkEnumerator);
                    KillBuffTween();
                    ShownBuffIcon.color = new Color(1f, 1f, 1f, 0f);
                }
                else
                {
                    ShownBuffIcon.color = new Color(1f, 1f, 1f, 0f);
                }
                // Only the damage texts are hidden here; the trigger text is left to ClearDamages.
                DamageTextDisable();
                TroopDamageTextDisable();
            }
            if (_CurrentEnumerator != null)
            {
                StopCoroutine(_CurrentEnumerator);
            }
            PanelMoveSpeed = WarInfo.StateController.isFasten ? 8 : 5;
            _CurrentEnumerator = HideEnumerator();
            StartCoroutine(_CurrentEnumerator);
        }
        private IEnumerator HideEnumerator()
        {
            RectTransform thisRect = (RectTransform)transform;
            Vector3 target = new Vector3(HideXPosition, thisRect.anchoredPosition.y);
            // Once within 150 units of HideXPosition the loop ends. The panel then snaps to the
            // hidden x and Clear wipes it, so the last stretch is not animated.
            while (Mathf.Abs(thisRect.anchoredPosition.x - HideXPosition) > 150)
            {
                thisRect.anchoredPosition = Vector3.Lerp(new Vector3(thisRect.anchoredPosition.x, thisRect.anchoredPosition.y), target, Time.deltaTime * PanelMoveSpeed);
                yield return new WaitForEndOfFrame();
            }
            thisRect.anchoredPosition = new Vector3(HideXPosition, thisRect.anchoredPosition.y);
            Clear();
        }
        /// <summary>
        /// Each buff is shown for 1.3 seconds of scaled time: 0.2 s fade in inside a 1 s hold, then
        /// 0.2 s fade out inside a 0.3 s wait.
        /// </summary>
        private IEnumerator BuffBlink()
        {
            var currBuffIdx = 0;
            while (buffBlinking)
            {
                // When the list is empty the loop waits a frame and restarts from the first buff.
                if (AllActiveBuffs.Count > 0)
                {
                    ShownBuffIcon.sprite = AllActiveBuffs[currBuffIdx].Icon;
                    KillBuffTween();
                    buffTween = ShownBuffIcon.DOFade(1f, 0.2f);
                    yield return new WaitForSeconds(1f);
                    KillBuffTween();
                    buffTween = ShownBuffIcon.DOFade(0f, 0.2f);
                    yield return new WaitForSeconds(0.3f);
                    currBuffIdx++;
                    // The wrap check runs after both waits, so if the list shrank meanwhile the
                    // index is reset before the next read.
                    if (currBuffIdx >= AllActiveBuffs.Count)
                    {
                        currBuffIdx = 0;
                    }
                }
                else
                {
                    currBuffIdx = 0;
                    yield return null;
                }
            }
        }
        private void KillBuffTween()
        {
            // Kill stops the fade where it is, so the icon keeps its current alpha until a new
            // colour or tween is set.
            if (buffTween != null) buffTween.Kill();
        }
        /// <summary>
        /// Leaves the icon transparent and the blink stopped; Set uses this when the character
        /// changes and UpdateStatChanges uses it when the last buff is gone.
        /// </summary>
        private void HideBuff()
        {
            buffBlinking = false;
            if (_CurrentBuffBlinkEnumerator != null)
            {
                StopCoroutine(_CurrentBuffBlinkEnumerator);
            }
            KillBuffTween();
            ShownBuffIcon.color = new Color(1f, 1f, 1f, 0f);
        }

        /// <summary>
        /// Previews the buff texts under another field modifier. Each adder is the current change
        /// minus the part the current FieldStatModifier adds, and the new modifier's share is then
        /// added back. Example: STR 100, FieldStatModifier 0.1 and change 15 give an adder of 15 -
        /// 10 = 5, and statchange 0.3 shows 30 + 5 = "+35".
        /// </summary>
        public void ShowPreStatChanges(float statchange)
        {
            int tAdder = _ThisPanelCharacter.GetAttributeChange(WarAttribute.STR) - Mathf.RoundToInt(_ThisPanelCharacter.FieldStatModifier * _ThisPanelCharacter.GetSTR());
            int dAdder = _ThisPanelCharacter.GetAttributeChange(WarAttribute.DEF) - Mathf.RoundToInt(_ThisPanelCharacter.FieldStatModifier * _ThisPanelCharacter.GetDEF());
            int aAdder = _ThisPanelCharacter.GetAttributeChange(WarAttribute.AGI) - Mathf.RoundToInt(_ThisPanelCharacter.FieldStatModifier * _ThisPanelCharacter.GetAGI());
            STRBuff.text = AttributeChangesToString(Mathf.RoundToInt(statchange * _ThisPanelCharacter.GetSTR()) + tAdder, true);
            DEFBuff.text = AttributeChangesToString(Mathf.RoundToInt(statchange * _ThisPanelCharacter.GetDEF()) + dAdder, true);
            AGIBuff.text = AttributeChangesToString(Mathf.RoundToInt(statchange * _ThisPanelCharacter.GetAGI()) + aAdder, true);

            Color attrStatColor = Color.white;
            // Blue marks a higher modifier than the current one, red a lower one, and white an
            // equal one.
            if (statchange > _ThisPanelCharacter.FieldStatModifier)
            {
                attrStatColor = WarColorReference.Instance.Blue;
            }
            else if (statchange < _ThisPanelCharacter.FieldStatModifier)
            {
                attrStatColor = WarColorReference.Instance.Red;
            }
            else
            {
                attrStatColor = Color.white;
            }
            STRBuff.color = attrStatColor;
            DEFBuff.color = attrStatColor;
            AGIBuff.color = attrStatColor;
        }
        public void ClearStatChanges()
        {
            Color STRBuffColor = Color.white;
            Color DEFBuffColor = Color.white;
            Color AGIBuffColor = Color.white;
            STRBuffColor = Color.white;
            DEFBuffColor = Color.white;
            AGIBuffColor = Color.white;
        }
        /// <summary>
        /// Reloads buff texts, troops and the buff list from the character. The icon branches run
        /// in order: one buff shows it statically; an already running blink keeps going unless the
        /// list is empty, which calls HideBuff; two or more buffs start a blink; no buffs makes the
        /// icon transparent.
        /// </summary>
        public void UpdateStatChanges()
        {
            STRBuff.text = AttributeChangesToString(_ThisPanelCharacter.GetAttributeChange(WarAttribute.STR));
            DEFBuff.text = AttributeChangesToString(_ThisPanelCharacter.GetAttributeChange(WarAttribute.DEF));
            AGIBuff.text = AttributeChangesToString(_ThisPanelCharacter.GetAttributeChange(WarAttribute.AGI));

            STRBuff.color = Color.white;
            DEFBuff.color = Color.white;
            AGIBuff.color = Color.white;

            Troops.text = _ThisPanelCharacter.Troops.ToString();

            var BC = _ThisPanelCharacter.BuffHandler;
            AllActiveBuffs = BC.ActiveBuffs;

            if (AllActiveBuffs.Count == 1)
            {
                ShownBuffIcon.color = new Color(1f, 1f, 1f, 1f);
                ShownBuffIcon.sprite = AllActiveBuffs[0].Icon;
            }
            else if (buffBlinking)
            {
                if (AllActiveBuffs.Count == 0)
                {
                    HideBuff();
                }
            }
            else if (AllActiveBuffs.Count > 1)
            {
                buffBlinking = true;
                _CurrentBuffBlinkEnumerator = BuffBlink();
                StartCoroutine(_CurrentBuffBlinkEnumerator);
            }
            else
            {
                ShownBuffIcon.color = new Color(1f, 1f, 1f, 0f);
            }
        }

        /// <summary>
        /// Negatives print as they are ("-3") and positives get a plus sign ("+3"). Zero prints
        /// "+0" only when isChanges is true and is empty otherwise, so a preview always shows a
        /// value while the normal view hides a zero change.
        /// </summary>
        private string AttributeChangesToString(int newNumber, bool isChanges = false)
        {
            string resultText;
            if (newNumber < 0)
            {
                resultText = newNumber.ToString();
            }
            else if (newNumber > 0)
            {
                resultText = "+" + newNumber.ToString();
            }
            else if(isChanges)
            {
                resultText = "+" + newNumber.ToString();
            }
            else
            {
                resultText = string.Empty;
            }
            return resultText;
        }
        /// <summary>
        /// Shows the enemy class icon and the localised weak label in red and turns on the weakness
        /// icon; GlowResistance does the same in blue.
        /// </summary>
        public void GlowWeakness(Sprite icon)
        {
            EnemyClassIcon.transform.parent.gameObject.SetActive(true);
            EnemyClassIcon.sprite = icon;
            EnemyClassIcon.color = new Color(.8f, 0f, 0f);
            ResistanceInfo.text = CalberixBackend.Instance.GetLanguageData("L_Weak",true) + " !";
            ResistanceInfo.color = new Color(.8f, 0f, 0f);
            WeaknessIcon.gameObject.SetActive(true);
        }
        public void GlowResistance(Sprite icon)
        {
            EnemyClassIcon.transform.parent.gameObject.SetActive(true);
            EnemyClassIcon.sprite = icon;
            EnemyClassIcon.color = new Color(0f, .5f, 1f);
            ResistanceInfo.text = CalberixBackend.Instance.GetLanguageData("L_Resist", true) + " !";
            ResistanceInfo.color = new Color(0f, .5f, 1f);
            ResistanceIcon.gameObject.SetActive(true);

            // Relies on incomingAttackData from ShowDefenderPreview, so calling GlowResistance
            // after Set but before a preview never shows the stamp.
            if (incomingAttackData.FlankCondition == 2)
			{
				BanditStampResist.SetActive(true);
			}
        }
        /// <summary>
        /// Punches the panel 1000 units sideways, rightward for allies and leftward otherwise, and
        /// offsets y by 275 * panelidx - 150 * (enemyCount - 1). Example: panelidx 1 and enemyCount
        /// 3 give 275 - 300 = -25. SetRelative makes the offset relative to the current position,
        /// and the punch returns there over 0.6 s.
        /// </summary>
        public void PanelAttack(int panelidx, int enemyCount, bool isAlly)
        {
            if (isAlly)
            {
                transform.DOPunchPosition(new Vector3(1000f, 275 * panelidx - 150 * (enemyCount - 1)), 0.6f, 3, .7f).SetRelative();
            }
            else
            {
                transform.DOPunchPosition(new Vector3(-1000f, 275 * panelidx - 150 * (enemyCount - 1)), 0.6f, 3, .7f).SetRelative();
            }

            UpdateHPAP(false);
        }
        public void PanelHit()
        {
            // The shake's OnUpdate refreshes the troop text every tween frame, so the count
            // follows the character while the panel shakes.
            transform.DOShakePosition(0.35f, 35f, 10, 30f, false, true).OnUpdate(UpdateTroopsText);
            UpdateHPAP(false);
        }
        /// <summary>
        /// withShake false skips the shake and its troop-text updates but still plays the hit
        /// particle and damage popups.
        /// </summary>
        public void PanelHit(WarAttackData attackData, bool isAllyPanel, bool withShake = true)
        {
            TroopDamageText.transform.parent.gameObject.SetActive(true);
            if(withShake)
            	transform.DOShakePosition(0.35f, 35f, 10, 30f, false, true).OnUpdate(UpdateTroopsText);

            PutParticleAndPlay(attackData.HitParticle, transform, isAllyPanel);

            // General damage pops up only when above zero, while troop damage is always shown,
            // even "-0".
            if (attackData.GeneralDamage > 0)
            {
                DamageText.transform.parent.gameObject.SetActive(true);
                DamageText.text = "-" + attackData.GeneralDamage;

                DamageText.transform.parent.DOPunchScale(new Vector3(2f, 2f, 2f), 0.5f, 1, 0f);
            }

            TroopDamageText.text = "-" + attackData.TroopDamage;

            TroopDamageText.transform.parent.DOPunchScale(new Vector3(2f, 2f, 2f), 0.5f, 1, 0f);
            UpdateHPAP(false);
        }
        
        private void DamageTextDisable()
        {
            DamageText.transform.parent.gameObject.SetActive(false);
        }
        private void TroopDamageTextDisable()
        {
            TroopDamageText.transform.parent.gameObject.SetActive(false);
        }
        private void TriggerTextDisable()
        {
            // Clears the delay that ShowTriggeredEffects may have set before killing the tween;
            // the pending texts are dropped as well.
            BattleTriggerTween.SetDelay(0f);
            BattleTriggerTween.Kill();
            BattleEffectTriggered.Clear();
            TriggerInfoText.transform.parent.gameObject.SetActive(false);
        }
        /// <summary>
        /// HP and AP are clamped to their maxima before the bar fill is worked out. The fill tween
        /// takes 0.6 s on a non-ally turn in the Defend state or in fast mode, and 1.1 s otherwise.
        /// SetUpdate(true) makes the tweens ignore Time.timeScale.
        /// </summary>
        public void UpdateHPAP(bool statChanged = false)
        {
            float resultHP = _ThisPanelCharacter.Health.Value;
            float resultAP = _ThisPanelCharacter.AP;
            float resultMaxHP = _ThisPanelCharacter.Health.MaxValue;
            float resultMaxAP = _ThisPanelCharacter.MaxAP;
            if (resultHP > resultMaxHP) resultHP = resultMaxHP;
            if (resultAP > resultMaxAP) resultAP = resultMaxAP;
            var HPAmount = resultHP / resultMaxHP;
            var APAmount = resultAP / resultMaxAP;
            if ((WarInfo.TurnController.PlayedCharacter.FactionType != WarFaction.Ally && WarInfo.StateController.CurrentState.StateEnum == WarStateEnum.Defend) || WarInfo.StateController.isFasten)
            {
                HPBar.DOFillAmount(HPAmount, 0.6f).SetUpdate(true).OnUpdate(UpdateHPText);
                APBar.DOFillAmount(APAmount, 0.6f).SetUpdate(true).OnUpdate(UpdateAPText);
            }
            else
            {
                HPBar.DOFillAmount(HPAmount, 1.1f).SetUpdate(true).OnUpdate(UpdateHPText);
                APBar.DOFillAmount(APAmount, 1.1f).SetUpdate(true).OnUpdate(UpdateAPText);
            }
            
            // statChanged also reloads buff texts, troops and buff icons via UpdateStatChanges.
            if (statChanged)
            {
                UpdateStatChanges();
            }
        }
        public void UpdateTroopsText()
        {
            Troops.text = _ThisPanelCharacter.Troops.ToString();
        }
        public void UpdateHPText()
        {
            // Reads the bar rather than the character, so the text counts along with the fill.
            // Example: fill 0.5 with MaxValue 120 gives "60/120". UpdateAPText works the same way
            // with MaxAP.
            HP.text = Mathf.Round(HPBar.fillAmount * _ThisPanelCharacter.Health.MaxValue) + "/" + _ThisPanelCharacter.Health.MaxValue;
        }
        public void UpdateAPText()
        {
            AP.text = Mathf.Round(APBar.fillAmount * _ThisPanelCharacter.MaxAP) + "/" + _ThisPanelCharacter.MaxAP;
        }       
                 
        /// <summary>
        /// Hides every popup: general damage, troop damage and the trigger text, together with its
        /// pending queue.
        /// </summary>
        public void ClearDamages()
        {
            DamageTextDisable();
            TroopDamageTextDisable();
            TriggerTextDisable();
        }
        public void AddTriggeredEffect(string battleTriggerText)
        {
            BattleEffectTriggered.Add(battleTriggerText);
        }
        /// <summary>
        /// Each call takes one text from the front of the queue. When the trigger text is inactive
        /// it is turned on and punched, and OnComplete calls this method again, so each finished
        /// punch shows the next text until the queue is empty. While it is still active, the same
        /// tween is restarted with a 0.8 s delay instead of a new one being made.
        /// </summary>
        public void ShowTriggeredEffects()
        {
            if (BattleEffectTriggered.Count > 0)
            {
                if (!TriggerInfoText.gameObject.activeInHierarchy)
                {
                    TriggerInfoText.transform.parent.gameObject.SetActive(true);
                    TriggerInfoText.text = BattleEffectTriggered[0];
                    BattleEffectTriggered.RemoveAt(0);
                    BattleTriggerTween = TriggerInfoText.transform.parent.DOPunchScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f, 1, 0f).OnComplete(ShowTriggeredEffects);
                }
                else
                {
                    BattleTriggerTween.SetDelay(0.8f);
                    TriggerInfoText.text = BattleEffectTriggered[0];
                    BattleEffectTriggered.RemoveAt(0);
                    BattleTriggerTween.Restart();
                }
            }
        }
        
        /// <summary>
        /// An empty string means no character is set.
        /// </summary>
        public string GetCharacterID()
        {
            if (_ThisPanelCharacter == null)
            {
                return string.Empty;
            }
            return _ThisPanelCharacter.UniqueID;
        }

        /// <summary>
        /// Texts fill the slots in order, and slots past the list are blanked. Entries beyond the
        /// slot count are not shown. An empty list puts "-" in the first slot.
        /// </summary>
        public void ShowAttackerPreview(List<string> attackerInfo)
        {
            AttackerPreviewPanel.gameObject.SetActive(true);
            AttackerPreviewPanel.alpha = 1f;
            if (attackerInfo.Count == 0)
            {
                for (var i = 0; i < AttackerPreviewTexts.Count; i++)
                {
                    if (i == 0)
                    {
                        AttackerPreviewTexts[i].text = "-";
                    }
                    else
                    {
                        AttackerPreviewTexts[i].text = string.Empty;
                    }
                }
            }
            else
            {
                for (var i = 0; i < AttackerPreviewTexts.Count; i++)
                {
                    if (i < attackerInfo.Count)
                    {
                        AttackerPreviewTexts[i].text = attackerInfo[i];
                    }
                    else
                    {
                        AttackerPreviewTexts[i].text = string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// Fades out over 0.4 s, then turns the panel off through the OnComplete callback.
        /// </summary>
        public void HideAttackerPreview()
        {
            AttackerPreviewPanel.DOFade(0f, 0.4f).OnComplete(DisableAttackerPreviewPanel);
        }
        public void DisableAttackerPreviewPanel()
        {
            AttackerPreviewPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stores the data for GlowResistance, then writes rounded hit rate, general damage and
        /// troop damage. The passive text shows the trigger chance after the flank check:
        /// FlankCondition 2 shows 0% and the bandit stamp, 1 shows half the Chance (30 becomes 15),
        /// and any other value shows it in full.
        /// </summary>
        public void ShowDefenderPreview(WarPreBattleData wpbd)
        {
            DefenderPreviewPanel.gameObject.SetActive(true);
            DefenderPreviewPanel.alpha = 1f;
            incomingAttackData = wpbd;
            Hitrate.text = Mathf.RoundToInt(incomingAttackData.HitRate) + "%";
            GenDamage.text = "-" + incomingAttackData.GeneralDamage + "hp";
            TrpDamage.text = "-" + incomingAttackData.TroopDamage;
            if (incomingAttackData.FlankCondition == 2)
            {
                PassiveSkill.text = _ThisPanelCharacter.Passive[0].GetSkillName().ToLower() + " " + 0 + "%";
                BanditStampPassive.SetActive(true);
            }
            else if (wpbd.FlankCondition == 1)
            {
                PassiveSkill.text = _ThisPanelCharacter.Passive[0].GetSkillName().ToLower() + " " + _ThisPanelCharacter.Passive[0].Chance / 2 + "%";
            }
            else
            {
                PassiveSkill.text = _ThisPanelCharacter.Passive[0].GetSkillName().ToLower() + " " + _ThisPanelCharacter.Passive[0].Chance + "%";
            }
        }
        public void HideDefenderPreview()
        {
            DefenderPreviewPanel.DOFade(0f, 0.4f).OnComplete(DisableDefenderPreviewPanel);
        }
        private void DisableDefenderPreviewPanel()
        {
            DefenderPreviewPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Takes an instance from BattlePoolingSystem by prefab name and returns quietly if none
        /// comes back. The instance is parented to the panel and reset to unit scale. It is then
        /// offset by half of thisRect's GetWidth to the right for ally panels or to the left
        /// otherwise, and by half its GetHeight downward.
        /// </summary>
        private void PutParticleAndPlay(string prefabName, Transform parent, bool isAllyPanel)
        {
            GameObject go = BattlePoolingSystem.Instance.InstantiateAPS(prefabName);
            if (go == null)
            {
                return;
            }
            go.transform.SetParent(parent);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            if (isAllyPanel)
            {
                go.transform.localPosition = new Vector3(0.5f * thisRect.GetWidth(), -0.5f * thisRect.GetHeight());
            }
            else
            {
                go.transform.localPosition = new Vector3(-0.5f * thisRect.GetWidth(), -0.5f * thisRect.GetHeight());
            }

            // Every ParticleSystem under the instance is played, including nested ones, so a
            // prefab built from several systems starts as one.
            ParticleSystem[] theParticles = go.GetComponentsInChildren<ParticleSystem>();
            for (var i = 0; i < theParticles.Length; i++)
            {
                theParticles[i].Play();
            }
        }

    }
}
