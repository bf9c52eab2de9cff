/*
 * Applies, ticks and removes battle buffs and debuffs on Battler objects, and builds the random
 * attack used by confused battlers. Item magic enters through InitItem, and skills enter through
 * SetMagicSkillDebuff or SetGuardBuff. Each path passes a Buff.Copy result on to
 * SendTargetBuffDebuff, which replaces any stored buff with the same meta id and calls
 * SearchBuffAction to write the effect onto the battler. CheckBuffCondition counts turns down and
 * calls RemoveBuffAction to undo expired effects. Shared state is the static instance set in
 * Awake, the attacker id queue that DEATH buffs consume, and two skill flags that change how HEAL
 * treats guarding targets.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Calberix.core;

namespace Calberix.battle
{
    public class ItemController : MonoBehaviour
    {
        /// <summary>
        /// Holds the ItemController whose Awake ran most recently, so it is null until one has
        /// woken.
        /// </summary>
        public static ItemController _Instance;
        private AIBehaviour _AIBehaviour = new AIBehaviour();
        /// <summary>
        /// Queue of attacker ids. Each DEATH buff applied removes the first entry and fires a
        /// DeathEvent with it. When the list is empty, no event is raised.
        /// </summary>
        public List<int> DeathAttackerId = new List<int>();
        /// <summary>
        /// Set through IsOnSkill and IsNormalSkill. If either flag is true, HEAL heals a guarding
        /// target directly instead of rolling against its guard skill.
        /// </summary>
        private bool _IsDefensiveSkill;
        private bool _IsNormalSkill;


        private void Awake()
        {
            _Instance = this;
        }

        /// <summary>
        /// Ally and Self both go through SendAllyBuff with no hit roll, and Enemy goes through the
        /// resistance-based roll. Any other formation applies nothing.
        /// </summary>
        public void InitItem(ConsumableMagic magicItem, Battler target, Battler source)
        {
            switch (magicItem.TargetFormation)
            {
                case TargetFormation.Ally:
                    SendAllyBuff(target, magicItem);
                    break;
                case TargetFormation.Self:
                    SendAllyBuff(target, magicItem);
                    break;
                case TargetFormation.Enemy:
                    SendTargetDebuff(target, magicItem);
                    break;
            }
        }

        /// <summary>
        /// Expiry works as a countdown. For example, Turns 1 becomes 0 and the buff is removed in
        /// the same call. With ReduceTurn false, only buffs already at 0 or below are removed. Stat
        /// recalculation and the blink refresh each happen at most once per call.
        /// </summary>
        public void CheckBuffCondition(Battler battler, bool execBlink, bool ReduceTurn = true)
        {
            // Expired buffs are collected first and removed after the loop, because removing
            // inside an index loop would skip the element after each removal.
            List<Buff> _rmBuffList = new List<Buff>();
            if (execBlink && (battler.BuffBar != null))
                battler.BuffBar.DisableBuffBlink(false);

          
            bool isStatChanged = false;
            for (int x = 0; x < battler.BuffDebuffStat.Count; x++)
            {
                var item = battler.BuffDebuffStat[x];
                if(ReduceTurn)
                    item.Turns--;
                if (item.Turns <= 0)
                {
                    _rmBuffList.Add(item);
                    bool statChanged;
                    // Each expired effect is undone before its entry leaves the list, so fields
                    // such as ReflectPercentage or PrimaryBuff totals stop applying.
                    RemoveBuffAction(battler, item, out statChanged);
                    if (statChanged)
                        isStatChanged = true;
                }
            }

         
            for (int i = 0; i < _rmBuffList.Count; i++)
                battler.BuffDebuffStat.Remove(_rmBuffList[i]);

            // When the buff list is empty but sprites are still shown, RemoveAllBuff resets every
            // effect field. isStatChanged is forced so that attributes are rebuilt from the
            // cleared dictionaries.
            if (battler.BuffDebuffStat != null && battler.BuffDebuffSprite != null && battler.BuffDebuffStat.Count == 0 && battler.BuffDebuffSprite.Count != 0)
            {
                RemoveAllBuff(battler);
                isStatChanged = true;
            }

            // Recalculation runs only when a BASIC_PRIMARY entry was undone or everything was
            // reset, since only those paths set the flag.
            if (isStatChanged)
                battler.RecalculateAttribute();

            if (execBlink && (battler.BuffBar != null))
            {
                // After expiry, blinking is switched off if nothing remains, otherwise it is
                // re-evaluated for the buffs that are left.
                if (battler.BuffDebuffStat.Count == 0)
                    battler.BuffBar.DisableBuffBlink(false);
                else
                    battler.BuffBar.CheckBuffBlink();
            }
        }
        
        //Ally or Self
        private void SendAllyBuff(Battler target, ConsumableMagic magicItem )
        {
            // The buff that gets stored is the Buff.Copy result, not the item's own Buff. Stored
            // buffs later have their Turns decremented by CheckBuffCondition.
            var buff = Buff.Copy(magicItem.Buff);
        
            // Ally and self item buffs skip the hit roll. Only the debuff resistance check inside
            // SendTargetBuffDebuff can stop them.
            SendTargetBuffDebuff(target, buff, true);
        }

        private void SendTargetDebuff(Battler target, ConsumableMagic magicItem)
        {
            var buff = Buff.Copy(magicItem.Buff);

            // Hit chance is 100 minus the target's status resistance, clamped to 0..100. For
            // example, resistance 30 gives a 70% chance, and resistance 120 clamps to 0, which
            // always misses.
            SendTargetDebuff(target, buff,Mathf.Clamp(100 - Formula.GetStatusResistance(target.Character,target.PrimaryBuff,target.SecondaryBuff),0f,100f), true);
        }

        //skill
        public void SetMagicSkillDebuff(Battler target, Buff buff, float chance)
        {
            var buffCopyFromMetaData = Buff.Copy(buff);

            // Skill debuffs use the caller's chance and pass isPopUp false, so resist and miss are
            // silent. Effect popups from SearchBuffAction still show.
            SendTargetDebuff(target, buffCopyFromMetaData, chance, false);
        }

        public void SetGuardBuff(Battler target, Buff buff)
        {
            var buffCopyFromMetaData = Buff.Copy(buff);
            // Guard buffs are applied without a hit roll.
            SendTargetBuffDebuff(target, buffCopyFromMetaData, true);
        }
        // General Function 

        public void SendTargetDebuff(Battler target, Buff buff, float chance ,bool isPopUp = true)
        {
            // Dead targets get nothing, not even a miss popup.
            if (target.BattlerState != BattlerState.Dead)
            {
                if (target.BattlerType == BattlerType.Enemy)
                {
                    // Relies on every enemy Character being an Encounter, so that ResistDebuff and
                    // ResistException can be read.
                    Encounter monster = target.Character as Encounter;
                    if (buff.StatusType == StatusType.Debuff && monster.ResistDebuff)
                    {
                        // ResistException lists meta ids that get past a debuff-resistant monster.
                        // Any other debuff stops here with a resist popup.
                        if (!monster.ResistException.Exists(x => x == buff._MetaId))
                        {
                            if (isPopUp)
                                target.PopUp(CalberixBackend.Instance.GetLanguageData("L_Resist", true),(int) BattleTextPopUp.BattleTextType.Miss);
                            return;
                        }
                    }
                }

                // The roll must not exceed the chance. For example, with chance 70, a roll of 85
                // misses and a roll of 40 applies. A chance of 0 or less misses without rolling.
                if (chance <= 0 || CalberixUtility.Random(0f, 100f) > chance)
                {
                    if (isPopUp)
                        target.PopUp(CalberixBackend.Instance.GetLanguageData("L_Miss", true), (int) BattleTextPopUp.BattleTextType.Miss);
                    return;
                }

                
                SendTargetBuffDebuff(target,buff);
            }
        }

        /// <summary>
        /// Adds a single buff. The enemy debuff resistance check runs here as well, so buffs routed
        /// straight here are also stopped. The resist popup shows whatever sendPopUp is.
        /// </summary>
        public void SendTargetBuffDebuff(Battler target, Buff buff, bool sendPopUp = true)
        {
            bool statChange = false;
            bool statChange2 = false;
            if (buff.StatusType == StatusType.Debuff && target.BattlerType == BattlerType.Enemy)
            {
                Encounter monster = target.Character as Encounter;
                if (monster.ResistDebuff)
                {
                    if (!monster.ResistException.Exists(x => x == buff._MetaId))
                    {
                            target.PopUp(CalberixBackend.Instance.GetLanguageData("L_Resist", true), (int)BattleTextPopUp.BattleTextType.Miss);
                        return;
                    }
                }

             
            }
             // Buffs with the same meta id do not stack. The stored one is undone and removed
             // before the new one is added. RemoveBuffAction is given the incoming buff, so the
             // values subtracted are the incoming buff's.
             Buff existedBuff = target.BuffDebuffStat.Find(x => x._MetaId == buff._MetaId);

            if (existedBuff != null)
            {
                RemoveBuffAction(target, buff, out statChange2);
                target.BuffDebuffStat.Remove(existedBuff);
            }

            // A buff is stored only if it has turns left or is an instant type. Instant types are
            // stored even with Turns 0, so the next CheckBuffCondition removes them.
            if (buff.Turns > 0 || buff.Type == BuffType.DEATH || buff.Type == BuffType.HEAL || 
                buff.Type == BuffType.DAMAGE_TARGET_MAXHP_PRECENTAGE || buff.Type == BuffType.INSTANT_DAMAGE)
            {
                        target.BuffDebuffStat.Add(buff);                       
                        SearchBuffAction(target, buff, out statChange, sendPopUp);
            }
            // RecalculateAttribute runs once, after both the removal and the apply.
            if (statChange || statChange2)
            {
                target.RecalculateAttribute();
            }
        }

        /// <summary>
        /// Applies a list of copies with no dead-state check, no resistance check and no hit roll.
        /// Any buff with Turns below 1 is given 2. For example, a Turns 0 buff becomes 2, goes to 1
        /// at the first CheckBuffCondition and expires at the second.
        /// </summary>
        public void SendTargetBuffDebuff(Battler target, List<Buff> listBuff)
        {
            List<Buff> newlistBuff = new List<Buff>();
            for (int i = 0; i < listBuff.Count; i++)
            {
                Buff newBuff = Buff.Copy(listBuff[i]);
                newlistBuff.Add(newBuff);
            }

            bool statChange = false;
            bool statChange2 = false;
            for (int i = 0; i < newlistBuff.Count; i++)
            {
                var buff = newlistBuff[i];

                Buff existedBuff = target.BuffDebuffStat.Find(x => x._MetaId == buff._MetaId);

                if (existedBuff != null)
                {
                    // The statChange flags are accumulated across every buff in the list.
                    bool removedChange;
                    RemoveBuffAction(target, buff, out removedChange);
                    statChange2 |= removedChange;
                    target.BuffDebuffStat.Remove(existedBuff);
                }

                if (buff.Turns < 1)
                    buff.Turns = 2;
                target.BuffDebuffStat.Add(buff);
                // Same as above: statChange accumulates the result of every buff in the list.
                bool appliedChange;
                SearchBuffAction(target, buff,out appliedChange);
                statChange |= appliedChange;
            }
            if (statChange || statChange2)
            {
                target.RecalculateAttribute();
            }
        }

        /// <summary>
        /// Writes one buff's effect onto the target, chosen by buff.Type. The popup label is
        /// buff.Name unless LanguageId is set, in which case the localized text is used. statChange
        /// is raised only by BASIC_PRIMARY entries with a nonzero value. Types with no case store
        /// nothing on the battler.
        /// </summary>
        public void SearchBuffAction(Battler target, Buff buff, out bool statChange,  bool setPopUp = true)
        {
            statChange = false;
            // Blinking is switched off before the change. For allies it is re-evaluated at the
            // end.
            if ((target.BuffBar != null))
                target.BuffBar.DisableBuffBlink(false);
            
            string language = buff.Name;
            if(!string.IsNullOrEmpty(buff.LanguageId))
                language =   CalberixBackend.Instance.GetLanguageData(buff.LanguageId, false);


 
            switch (buff.Type)
            {
                case BuffType.ACTION:

                    if(setPopUp)
                        target.PopUp(language, (int)BattleTextPopUp.BattleTextType.Debuff);       
                    // ACTION negates each listed command type for as long as the buff lasts.
                    // ExecItemOnTurnStart ignores types that are already negated.
                    for (int i = 0; i < buff.ActionsBuffEnum.Count; i++)
                    {
                        CommandTypes commands = buff.ActionsBuffEnum[i];
                        ExecItemOnTurnStart(target, commands);
                    }
                    break;
                // OVER_TIME only marks the battler here. The per-turn health change happens in
                // ExecBuff. Regen gets a buff popup, and every other status gets a debuff popup.
                case BuffType.OVER_TIME:
                    
                    if(buff.StatusBuff == Status.Regen)
                    {
                        if (setPopUp)
                            target.PopUp(language, (int)BattleTextPopUp.BattleTextType.Buff);
                        
                        target.AddBuffSprite(buff.StatusBuff.ToString(), "");
                    }
                    else
                    {
                        if (setPopUp)
                            target.PopUp(language, (int)BattleTextPopUp.BattleTextType.Debuff, true);
                        
                        target.AddBuffSprite(buff.StatusBuff.ToString(), "");
                    }
    

                    break;
                case BuffType.ACTION_SKIP:
                    // buff.value is the skip chance in percent, and it is rolled immediately by
                    // ItemActionSkip.
                    ItemActionSkip(target,buff.value,language);
                    target.AddBuffSprite(buff.Type.ToString(), "");
                    break;
                case BuffType.REFLECT:
                    // The percentage is overwritten rather than added, so the latest REFLECT buff
                    // sets the value that ExecBuffOnHittedAndAttack uses.
                    target.ReflectPercentage = buff.value;
                    if (setPopUp)
                        target.PopUp(language, (int)BattleTextPopUp.BattleTextType.Buff);
                    target.AddBuffSprite("REFLECT", "");
                    break;
                case BuffType.VAMPIRE:
                    // VAMPIRE and REFLECT_HEAL both write DrainPercentage, so whichever is applied
                    // last decides the value.
                    target.DrainPercentage = buff.value;
                    if (setPopUp)
                        target.PopUp(language, (int)BattleTextPopUp.BattleTextType.Buff);
                    target.AddBuffSprite(buff.Type.ToString(), "");
                    break;
                case BuffType.INVINCIBLE:
                    target.NoMagicCost = true;
                    target.AddBuffSprite(buff.Type.ToString(), "");
                    break;
                case BuffType.RANDOM_TARGET:
                    // ConfuseChance is the percent that CheckConfuseEffect rolls against.
                    target.ConfuseChance = buff.value;
                    if (setPopUp)
                        target.PopUp(language, (int)BattleTextPopUp.BattleTextType.Debuff);
                    target.AddBuffSprite(buff.Type.ToString(), "");
                    break;
                // Each entry's value is added to the PrimaryBuff total for its attribute, and the
                // sprite follows the sign of the total. For example, an existing +10 plus a new
                // -10 gives 0, which removes the sprite but keeps a 0 entry in the dictionary.
                case BuffType.BASIC_PRIMARY:
                    if (!string.IsNullOrEmpty(buff.LanguageId))
                    {
                        if (setPopUp)
                            target.PopUp(language, (int)BattleTextPopUp.BattleTextType.Buff);
                    }
                    for (int i = 0; i < buff.BuffPrimary.Count; i++)
                    {
                        AttributeValue _AttriBuff = buff.BuffPrimary[i];
                        var set = BattleTextPopUp.BattleTextType.Buff;
                        if (_AttriBuff.value > 0)
                        {
                            statChange = true;
                            set = BattleTextPopUp.BattleTextType.Buff;
                        }
                        else if (_AttriBuff.value < 0)
                        {
                            statChange = true;
                            set = BattleTextPopUp.BattleTextType.Debuff;
                        }

                        // Per-attribute popups appear only when the buff has no LanguageId. For
                        // example, value -15 shows the attribute label, then "-", then "15%",
                        // because the magnitude goes through Mathf.Abs.
                        if (string.IsNullOrEmpty(buff.LanguageId) && CalberixBackend.Instance)
                        {
                                 if (setPopUp)
                                 {
                                     language = CalberixBackend.Instance.GetAttributeLanguage(_AttriBuff.AttributeType);
                                     target.PopUp( language + (_AttriBuff.value > 0 ? "+" : "-") +
                                         Mathf.Abs(_AttriBuff.value) + "%",(int)set);
                                 }
                        }

                        if (!target.PrimaryBuff.ContainsKey(_AttriBuff.AttributeType))
                            target.PrimaryBuff.Add(_AttriBuff.AttributeType, _AttriBuff.value);
                        
                        else
                            target.PrimaryBuff[_AttriBuff.AttributeType] += _AttriBuff.value;

                        if(target.PrimaryBuff[_AttriBuff.AttributeType] == 0)
                            target.RemoveBuffSprite(_AttriBuff.AttributeType.ToString());
                        else if (target.PrimaryBuff[_AttriBuff.AttributeType] > 0)
                            target.AddBuffSprite(_AttriBuff.AttributeType.ToString() + "+", "UP");
                        else
                            target.AddBuffSprite(_AttriBuff.AttributeType.ToString() + "-", "DOWN");
                    }


                    break;
                // Works like BASIC_PRIMARY on SecondaryBuff, with two differences. Entries never
                // set statChange, and StatusResistance entries are not applied. Instead they show
                // the L_MissCleanse popup whatever setPopUp is.
                case BuffType.BASIC_SECONDARY:
                    if (!string.IsNullOrEmpty(buff.LanguageId))
                    {
                        if (setPopUp)
                            target.PopUp(language, (int)BattleTextPopUp.BattleTextType.Debuff);
                    }
                    for (int i = 0; i < buff.BuffSecondary.Count; i++)
                    {
                        AttributeValue _AttriBuff = buff.BuffSecondary[i];
                        var set = BattleTextPopUp.BattleTextType.Buff;
                        if (_AttriBuff.value > 0)
                            set = BattleTextPopUp.BattleTextType.Buff;
                       
                        else if (_AttriBuff.value < 0)
                            set = BattleTextPopUp.BattleTextType.Debuff;
                      if(_AttriBuff.AttributeType != core.Attribute.StatusResistance)
                      {
                        if (string.IsNullOrEmpty(buff.LanguageId) && CalberixBackend.Instance)
                            {
                                if (setPopUp)
                                {
                                    language = CalberixBackend.Instance.GetAttributeLanguage(_AttriBuff.AttributeType);
                                    target.PopUp( language + (_AttriBuff.value > 0 ? "+" : "-") +
                                    Mathf.Abs(_AttriBuff.value) + "%", (int)set);
                                }
                            }

                             if (!target.SecondaryBuff.ContainsKey(_AttriBuff.AttributeType))
                                 target.SecondaryBuff.Add(_AttriBuff.AttributeType, _AttriBuff.value);

                             else
                                 target.SecondaryBuff[_AttriBuff.AttributeType] += _AttriBuff.value;

                             if (target.SecondaryBuff[_AttriBuff.AttributeType] == 0)
                                target.RemoveBuffSprite(_AttriBuff.AttributeType.ToString());
                             else if (target.SecondaryBuff[_AttriBuff.AttributeType] > 0)
                                target.AddBuffSprite(_AttriBuff.AttributeType.ToString() + "+", "UP");
                             else
                                target.AddBuffSprite(_AttriBuff.AttributeType.ToString() + "-", "DOWN");
                        }
                        else
                        {
                            target.PopUp(CalberixBackend.Instance.GetLanguageData("L_MissCleanse", true) , (int)set);
                        }
                    }

                    break;
                    case BuffType.HEAL:
                    // HEAL adds a percentage of health through IncreaseByPercentage, and the popup
                    // shows the value it returns. A guarding ally with both skill flags off must
                    // roll under GuardSkill.BuffPercentage, or nothing is healed. A guarding enemy
                    // in that case is not healed at all.
                    if (target.BattlerState == BattlerState.Guard && !_IsDefensiveSkill && !_IsNormalSkill)
                    {
                        if (target.BattlerType == BattlerType.Ally)
                        {
                            GuardBuff _GuardBuff = (target.Character as MainCharacter).GuardSkill;
                            int _RandGuardChance = CalberixUtility.Random(0, 100);
                            if (_RandGuardChance < _GuardBuff.BuffPercentage)
                            {
                                switch (_GuardBuff.Target)
                                {
                                    case TargetType.Single:
                                        target.PopUp(target.Health.IncreaseByPercentage(buff.value).ToString(), (int)BattleTextPopUp.BattleTextType.Rest);
                                        break;
                                    case TargetType.All:
                                        // With an All guard skill, every living battler in
                                        // charList is healed, not the target alone.
                                        for (int i = 0; i < Battle.Instance.charList.Count; i++)
                                        {
                                            var bat = Battle.Instance.charList[i];
                                            if (bat.BattlerState != BattlerState.Dead)                                      
                                                bat.PopUp(bat.Health.IncreaseByPercentage(buff.value).ToString(), (int)BattleTextPopUp.BattleTextType.Rest);                                            
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    else
                        target.PopUp(target.Health.IncreaseByPercentage(buff.value).ToString(), (int)BattleTextPopUp.BattleTextType.Rest);                                            
                 
                    break;
                case BuffType.DEATH:
                    
                    Health health =target.Character.GetHealth();
                    // Decreasing by MaxValue empties health from any current value.
                    health.Decrease(health.MaxValue);
               
                    if (setPopUp)
                        target.PopUp(language, (int)BattleTextPopUp.BattleTextType.Debuff);
                
                    // Each DEATH application consumes one queued attacker id.
                    if (DeathAttackerId.Count > 0)
                    {
                        EventManager.Instance.TriggerEvent(new DeathEvent(DeathAttackerId[0]));
                        DeathAttackerId.RemoveAt(0);
                    }

                    break;
                case BuffType.ACTION_POINT:
                    // Adds the value, truncated to int, to GaugeCharge. For a guarding ally with
                    // an All guard skill, every living battler in charList gains it. Unlike HEAL,
                    // there is no chance roll here.
                    if (target.BattlerType == BattlerType.Ally && target.BattlerState == BattlerState.Guard)
                    {
                        GuardBuff _GuardBuff = (target.Character as MainCharacter).GuardSkill;
                        switch (_GuardBuff.Target)
                        {
                            case TargetType.Single:
                                target.GaugeCharge += (int)buff.value;
                                break;
                            case TargetType.All:
                                for (int i = 0; i < Battle.Instance.charList.Count; i++)
                                {
                                    var bat = Battle.Instance.charList[i];
                                    if (bat.BattlerState != BattlerState.Dead)
                                    {
                                        bat.GaugeCharge += (int)buff.value;
                                    }
                                }


                                break;
                        }
                    }
                    else
                        target.GaugeCharge += (int)buff.value;

                    break;
                case BuffType.REFLECT_HEAL:
                    // REFLECT_HEAL sets the drain percentage without adding a sprite.
                    target.DrainPercentage = buff.value;
                    if (setPopUp)
                        target.PopUp(language, (int)BattleTextPopUp.BattleTextType.Buff);
                    break;
                case BuffType.DAMAGE_TARGET_MAXHP_PRECENTAGE:
                    // Damage is a percentage of max health. For example, MaxValue 800 and value -5
                    // give -40, which Abs and rounding turn into 40.
                    float damage = (target.Health.MaxValue *buff.value ) / 100;
                    damage = Mathf.RoundToInt(Mathf.Abs(damage));
                    target.Health.Decrease(damage);
                    target.PopUp(damage.ToString(), (int)BattleTextPopUp.BattleTextType.Debuff);
                    break;
                case BuffType.INSTANT_DAMAGE:
                    // Flat damage equal to the magnitude of buff.value, so the sign of value does
                    // not matter.
                    target.Health.Decrease(Mathf.Abs(buff.value));
                    target.PopUp(Mathf.Abs(buff.value).ToString(), (int)BattleTextPopUp.BattleTextType.Debuff);
                    break;
                case BuffType.GUARD_PROVOKE:
                    // Added here and subtracted by the same amount in RemoveBuffAction when the
                    // buff ends.
                    target.BaseAgro += buff.value;
                    break;
                case BuffType.GUARD_STEAL:
                    target.GuardSteal = true;
                    break;
                case BuffType.CHANGE_AP:
                    // The value is rounded to an int before ChangeGauge is called.
                    target.ChangeGauge(Mathf.RoundToInt(buff.value));
                    target.PopUp("AP " + buff.value.ToString(), 5);
                    break;
            }

            if (target.BattlerType == BattlerType.Ally && target.BuffBar != null)
                target.BuffBar.CheckBuffBlink();
            
        }



        /// <summary>
        /// Undoes what SearchBuffAction wrote, case by case. HEAL, DEATH, the damage types,
        /// ACTION_POINT and CHANGE_AP have no case here, so nothing is reverted for them.
        /// statChanged becomes true only for BASIC_PRIMARY entries with a nonzero value.
        /// </summary>
        private void RemoveBuffAction(Battler target, Buff buff, out bool statChanged)
        {
            statChanged = false;
            if (target.BuffBar != null)
                target.BuffBar.DisableBuffBlink(false);

            switch (buff.Type)
            {
                case BuffType.ACTION:
                    for (int i = 0; i < buff.ActionsBuffEnum.Count; i++)
                        RemoveItemOnTurnStart(target, buff.ActionsBuffEnum[i]);
                    break;
                case BuffType.OVER_TIME:
                    target.RemoveBuffSprite(buff.StatusBuff.ToString());
                    break;
                case BuffType.ACTION_SKIP:
                    // Calling with chance 0 sets SkipChance to 0 but skips the roll, so IsSkip
                    // keeps its current value.
                    ItemActionSkip(target, 0, buff.Name);
                    target.RemoveBuffSprite(buff.Type.ToString());
                    break;
                case BuffType.REFLECT:
                    target.ReflectPercentage = 0;
                    target.RemoveBuffSprite("REFLECT");
                    break;
                case BuffType.VAMPIRE:
                    target.DrainPercentage = 0;
                    target.RemoveBuffSprite(buff.Type.ToString());
                    break;
                case BuffType.INVINCIBLE:
                    target.NoMagicCost = false;
                    target.RemoveBuffSprite(buff.Type.ToString());
                    break;
                case BuffType.RANDOM_TARGET:
                    target.ConfuseChance = 0;
                    target.RemoveBuffSprite(buff.Type.ToString());
                    // Clearing ConfuseChance alone would leave a confusion already rolled for this
                    // turn, so isConfuse is reset as well.
                    target.isConfuse = false;
                    break;
                case BuffType.BASIC_PRIMARY:
                    for (int i = 0; i < buff.BuffPrimary.Count; i++)
                    {
                        AttributeValue _AttriBuff = buff.BuffPrimary[i];
                        if (_AttriBuff.value != 0)
                            statChanged = true;

                        // A missing key is added first with the buff's value, so the subtraction
                        // below gives 0 and the entry is removed. For example, absent plus value
                        // 10 becomes 10, then 0, then removed.
                        if (!target.PrimaryBuff.ContainsKey(_AttriBuff.AttributeType))
                            target.PrimaryBuff.Add(_AttriBuff.AttributeType, _AttriBuff.value);

                        target.PrimaryBuff[_AttriBuff.AttributeType] -= _AttriBuff.value;

                        if(target.PrimaryBuff[_AttriBuff.AttributeType] == 0)
                        {
                            target.PrimaryBuff.Remove(_AttriBuff.AttributeType);
                            target.RemoveBuffSprite(_AttriBuff.AttributeType.ToString());
                        }
                        else if (target.PrimaryBuff[_AttriBuff.AttributeType] > 0)
                            target.AddBuffSprite(_AttriBuff.AttributeType.ToString() +"+", "UP");
                        else
                            target.AddBuffSprite(_AttriBuff.AttributeType.ToString() + "-", "DOWN");
                    }
                    break;
                case BuffType.BASIC_SECONDARY:
                    for (int i = 0; i < buff.BuffSecondary.Count; i++)
                    {
                        AttributeValue _AttriBuff = buff.BuffSecondary[i];
                        // Entries never added on apply, such as status resistance, are skipped.
                        if (!target.SecondaryBuff.ContainsKey(_AttriBuff.AttributeType))
                            continue;
                        // For example, a total of 25 minus this buff's 15 leaves 10, so the "+"
                        // sprite stays. Exactly 0 removes both the entry and its sprite.
                        target.SecondaryBuff[_AttriBuff.AttributeType] -= _AttriBuff.value;

                        if(target.SecondaryBuff[_AttriBuff.AttributeType] == 0)
                        {
                            target.SecondaryBuff.Remove(_AttriBuff.AttributeType);
                            target.RemoveBuffSprite(_AttriBuff.AttributeType.ToString());
                        }
                        else if (target.SecondaryBuff[_AttriBuff.AttributeType] > 0)
                            target.AddBuffSprite(_AttriBuff.AttributeType.ToString() + "+", "UP");
                        else
                            target.AddBuffSprite(_AttriBuff.AttributeType.ToString() + "-", "DOWN");
                    }
                    break;
                case BuffType.REFLECT_HEAL:
                    // DrainPercentage is shared with VAMPIRE, so this also ends a VAMPIRE drain
                    // that is still listed.
                    target.DrainPercentage = 0;
                    break;
                case BuffType.GUARD_PROVOKE:
                    target.BaseAgro -= buff.value;
                    break;
                case BuffType.GUARD_STEAL:
                    target.GuardSteal = false;
                    break;
            }
            if (target.BattlerType == BattlerType.Ally && target.BuffBar != null)
                target.BuffBar.CheckBuffBlink();
        }

        /// <summary>
        /// Resets every effect field that SearchBuffAction writes except BaseAgro, GuardSteal and
        /// SkipChance, which are left as they are. It then drops all sprites.
        /// </summary>
        private void RemoveAllBuff(Battler target)
        {
            if (target.BuffBar != null)
                target.BuffBar.DisableBuffBlink(false);

            target.NegatedAction.Clear();
            target.IsSkip = false;
            target.ReflectPercentage = 0;
            target.DrainPercentage = 0;
            target.NoMagicCost = false;
            target.ConfuseChance = 0;
            target.isConfuse = false;
            target.PrimaryBuff.Clear();
            target.SecondaryBuff.Clear();
            target.RemoveAllBuffSprite();
        }

        /// <summary>
        /// Runs the stored buffs whose EventType matches the event. Only OVER_TIME does anything,
        /// and dead battlers are skipped.
        /// </summary>
        public void ExecBuff(Battler battler, BuffEvent buffEvent)
        {
            for (int i = 0; i < battler.BuffDebuffStat.Count; i++)
            {
                Buff buff = battler.BuffDebuffStat[i];
                if (buffEvent == buff.EventType)
                {
                    if (battler.BattlerState != BattlerState.Dead)
                    {
                        switch (buff.Type)
                        {
                            case BuffType.OVER_TIME:
                                // A positive amount heals through Health.Increase. Zero or a
                                // negative amount goes to ReceiveDamage. For example, MaxValue 500
                                // and value -4 give -20, so 20 damage is dealt and the popup
                                // floors it.
                                float overDamage = OverTimeCalc(battler, battler.Health.MaxValue, buff);

                                if (overDamage > 0)
                                {
                                    battler.Health.Increase(overDamage);
                                    battler.PopUp(Mathf.FloorToInt(overDamage).ToString(), (int)BattleTextPopUp.BattleTextType.Rest);
                                }
                                else
                                {
                                    overDamage = Mathf.Abs(overDamage);
                                    battler.Character.ReceiveDamage(overDamage);
                                    battler.PopUp(Mathf.FloorToInt(overDamage).ToString(), (int)BattleTextPopUp.BattleTextType.Damage);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after a hit. Reflection is based on trueDamage, and the attacker's drain is based
        /// on damage. For example, trueDamage 200 with reflect 25 sends 50 back to the attacker.
        /// The two branches below let a non-guarding target or a guarding ally reflect, and a
        /// guarding enemy reflects nothing.
        /// </summary>
        public void ExecBuffOnHittedAndAttack(Battler battlerHitted, Battler battlerAttacker, float damage, float trueDamage, AttackType attackType = AttackType.Range)
        {
            if (battlerHitted.ReflectPercentage > 0)
            {
                float reflectDamage = ((trueDamage * battlerHitted.ReflectPercentage) / 100);

                if (battlerHitted.BattlerType == BattlerType.Ally && battlerHitted.BattlerState == BattlerState.Guard)
                {
                    battlerAttacker.Health.Decrease(Mathf.Abs(reflectDamage));
                    battlerAttacker.PopUp(Mathf.FloorToInt(reflectDamage).ToString(), (int)BattleTextPopUp.BattleTextType.Buff);
                    battlerAttacker.OnHitShader();
                }
                else if (battlerHitted.BattlerState != BattlerState.Guard)
                {
                    battlerAttacker.Health.Decrease(Mathf.Abs(reflectDamage));
                    battlerAttacker.PopUp(Mathf.FloorToInt(reflectDamage).ToString(), (int)BattleTextPopUp.BattleTextType.Buff);
                    battlerAttacker.OnHitShader();
                }
            }
            // A guarding attacker does not drain. For example, damage 120 with drain 10 heals the
            // attacker by 12.
            if (battlerAttacker.DrainPercentage > 0 && battlerAttacker.BattlerState != BattlerState.Guard)
            {
                float drainHealth = ((damage * battlerAttacker.DrainPercentage) / 100);
                battlerAttacker.Health.Increase(drainHealth);
                battlerAttacker.PopUp(Mathf.FloorToInt(drainHealth).ToString(), (int)BattleTextPopUp.BattleTextType.Rest);

            }
            // Steal triggers only for an enemy attacker with a Range attack. Without a TimedHit
            // component, the defence counts as Good.
            if (battlerHitted.GuardSteal && battlerAttacker.BattlerType == BattlerType.Enemy && attackType == AttackType.Range)
            {
                TimedHitState timedHitstate = TimedHitState.Good;
                if (battlerHitted.TimedHit != null)
                    timedHitstate = battlerHitted.TimedHit.DefendHitState;

                var loot = (battlerAttacker.Character as Encounter).StealLoot(timedHitstate);

                if (loot != null)
                {
                    battlerHitted.ActionBar.ShowActionBar(battlerHitted.Character.name + " stole " + loot.GetName(), 2f);
                }
            }
            // A guarding ally's own drain depends on the same guard roll as HEAL. With an All
            // guard skill, every living battler in charList gains the amount computed from the hit
            // battler's percentage.
            if (battlerHitted.DrainPercentage > 0 && battlerHitted.BattlerState == BattlerState.Guard)
            {
                float drainSkillHealth = 0;
                if (battlerHitted.BattlerType == BattlerType.Ally)
                {
                    GuardBuff _GuardBuff = (battlerHitted.Character as MainCharacter).GuardSkill;
                    int _RandGuardChance = CalberixUtility.Random(0, 100);
                    if (_RandGuardChance < _GuardBuff.BuffPercentage)
                    {
                        switch (_GuardBuff.Target)
                        {
                            case TargetType.Single:
                                drainSkillHealth = ((damage * battlerHitted.DrainPercentage) / 100);
                                battlerHitted.Health.Increase(drainSkillHealth);
                                battlerHitted.PopUp(Mathf.FloorToInt(drainSkillHealth).ToString(), (int)BattleTextPopUp.BattleTextType.Rest);
                                break;
                            case TargetType.All:
                                for (int i = 0; i < Battle.Instance.charList.Count; i++)
                                {
                                    var bat = Battle.Instance.charList[i];
                                    if (bat.BattlerState != BattlerState.Dead)
                                    {
                                        drainSkillHealth = ((damage * battlerHitted.DrainPercentage) / 100);
                                        bat.Health.Increase(drainSkillHealth);
                                        bat.PopUp(Mathf.FloorToInt(drainSkillHealth).ToString(), (int)BattleTextPopUp.BattleTextType.Rest);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Nam is used as a language key for the popup. For example, with chance 30, a roll under
        /// 30 sets IsSkip and a higher roll clears it.
        /// </summary>
        public void ItemActionSkip(Battler battler, float chance, string Nam)
        {
            battler.SkipChance = chance;
            if (battler.SkipChance > 0)
            {
                if ((CalberixUtility.Random(0f, 100f)) < battler.SkipChance)
                {
                    battler.IsSkip = true;
                    if (battler.BattlerState != BattlerState.Dead)
                        battler.PopUp(CalberixBackend.Instance.GetLanguageData(Nam, true)
                              , (int)BattleTextPopUp.BattleTextType.Debuff);
                }
                else
                {
                    battler.IsSkip = false;
                }
            }
        }

        public void ExecItemOnTurnStart(Battler battler, CommandTypes comTypes)
        {

            // The negation list never holds duplicates. The sprite key is the command name
            // prefixed with NEGATED.
            if (!battler.NegatedAction.Exists(x=> x == comTypes))
            {
                battler.NegatedAction.Add(comTypes);
                battler.AddBuffSprite("NEGATED" + comTypes.ToString(), ""); // ex NEGATEDMAGIC
            }

        }

        public void RemoveItemOnTurnStart(Battler battler, CommandTypes comTypes)
        {
            // List.Remove drops one occurrence, and the add side never duplicates, so the command
            // is fully un-negated.
            battler.NegatedAction.Remove(comTypes);
            battler.RemoveBuffSprite("NEGATED" + comTypes.ToString());
        }

        /// <summary>
        /// Drops every Debuff entry along with sprites whose SourceKey equals that buff's Name.
        /// Only these lists change here. Fields set by SearchBuffAction keep their values, and no
        /// recalculation runs.
        /// </summary>
        public void ItemCleanseEffect(Battler target)
        {
            List<Buff> listDel = new List<Buff>();
            List<BuffImage> listBufImgDel = new List<BuffImage>();
            for (int i=0; i < target.BuffDebuffStat.Count; i++)
            {
                var item = target.BuffDebuffStat[i];
                if (item.StatusType == StatusType.Debuff)
                {
                    listDel.Add(item);
                    // Sprites are matched by name, so every sprite sharing that name is collected.
                    for(int j=0; j < target.BuffSprite.Count; j++)
                    {
                        var sprt = target.BuffSprite[j];
                        if (item.Name == sprt.SourceKey)
                        {
                            listBufImgDel.Add(sprt);
                        }
                    }
                }
              
            }

            // Deletions happen after the scan, so the index loops above see the full lists.
            for (int i = 0; i < listDel.Count; i++)
                target.BuffDebuffStat.Remove(listDel[i]);

            for (int i = 0; i < listBufImgDel.Count; i++)
            {
                target.BuffSprite.Remove(listBufImgDel[i]);
                if ((target.BuffBar != null))
                {
                    target.BuffBar.BuffImageList.Remove(listBufImgDel[i]);
                }
            }
            if ((target.BuffBar != null))
                target.BuffBar.CheckBuffBlink();
        }

        /// <summary>
        /// Percentage of maxHealth. For example, 500 and value 6 give 30, and a negative value
        /// gives a negative result, which ExecBuff treats as damage.
        /// </summary>
        public float OverTimeCalc(Battler battler, float maxHealth, Buff buff)
        {
            float Result = ((maxHealth * buff.value) / 100);
            return Result;
        }

        public void CheckConfuseEffect(Battler battler)
        {
            // Confusion is rerolled on each call. A ConfuseChance of 0 or less always clears
            // isConfuse.
            int chance = CalberixUtility.Random(1, 100);
            if(battler.ConfuseChance > 0 && chance <= battler.ConfuseChance )
                battler.isConfuse = true;
            else
                battler.isConfuse = false;
        }

        /// <summary>
        /// Candidates are every living battler other than the confused one. Same-side battlers
        /// always qualify, and the other side qualifies only when canAttack allows it. One
        /// candidate is picked at random and returned as a one-element list.
        /// </summary>
        private List<Battler> PossibleTarget(Battler battler)
        {
            List<Battler> result = new List<Battler>();
            List<Battler> data = new List<Battler>();
            for (int i = 0; i < Battle.Instance.battlerList.Count; i++)
            {
                var bat = Battle.Instance.battlerList[i];
                if (bat != battler && bat.BattlerState != BattlerState.Dead)
                {
                    if (bat.BattlerType == battler.BattlerType || 
                        (bat.BattlerType != battler.BattlerType && Battle.Instance.battleAICommand.TController.canAttack(battler,bat)))
                        result.Add(bat);
                }
            }

            int rand = CalberixUtility.Random(0,result.Count);
            data.Add(result[rand]);

            return data;
        }

        /// <summary>
        /// Builds a basic attack from the confused battler against the single random target, with
        /// GridTarget holding that target's position.
        /// </summary>
        public BattleCommand ConfuseCommand(Battler bat)
        {
            BattleCommand battleCommand = new BattleCommand();
            battleCommand.attacker = bat;
            battleCommand.commandTurn = 3;
            battleCommand.target = new List<Battler>(PossibleTarget(bat));
            battleCommand.targetPos = null;
            battleCommand.isCasting = false;
            battleCommand.batPartner = null;
            battleCommand.commandData = newCommandData(bat);
            for (int i = 0; i < battleCommand.target.Count; i++)
            {
                battleCommand.GridTarget.Add(battleCommand.target[i].BattlePosition);
            }
            return battleCommand;
        }

        /// <summary>
        /// Fixed attack command data. CommandType is Attack and CommandValue is 1.
        /// </summary>
        private CommandData newCommandData(Battler bat)
        {
            CommandData com = new CommandData();
            com.CharacterID = bat.Character._ID;
            com.CommandName = "Attack Confuse"; 
            com.PanelPos = 1;
            com.SlotPos = 1;
            com.CommandType = (int)CommandTypes.Attack;
            com.CommandValue = 1;
            
            return com;
        }

        public bool CheckExistedBuff(Battler target, Buff buff)
        {
            // Matches by _ID, whereas SendTargetBuffDebuff replaces buffs by _MetaId.
            Buff existedBuff = target.BuffDebuffStat.Find(x => x._ID == buff._ID);
            if (existedBuff != null)
                return true;

            return false;
        }
        public  void IsOnSkill( bool isSkill)
        {
            _IsDefensiveSkill = isSkill;
        }

        public void IsNormalSkill(bool isNormalSkill)
        {
            _IsNormalSkill = isNormalSkill;
        }

        /// <summary>
        /// Only the first BuffsChance entry is checked. HEAL counts, and so does OVER_TIME with a
        /// positive value. An empty list returns false.
        /// </summary>
        public static bool IsHealSkill(NormalSkill skill)
        {
            if(skill.BuffsChance.Count > 0 )
            {
                if (skill.BuffsChance[0].BuffEffect.Type == BuffType.HEAL ||
                   (skill.BuffsChance[0].BuffEffect.Type == BuffType.OVER_TIME &&
                    skill.BuffsChance[0].BuffEffect.value > 0))
                    return true;
            }
         

            return false;
        }

    }
}
