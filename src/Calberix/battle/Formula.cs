/*
 * Computes the battle numbers: health, physical and magic attack and defense, crit, hit and
 * evasion rates, interrupt values, weapon and element matchups, experience, loot luck and aggro.
 * Most attack and defense pipelines run in the same order. A primary buff scales the raw attribute
 * by a percentage, a piecewise curve turns it into a base value, and the character's growth
 * multiplies it. Equipment then adds a flat amount, and a secondary buff scales the total by a
 * percentage or, for rates, adds to it. Short overloads fill in attributes from a Character, or
 * nulls for absent buffs, and funnel into one full overload. Tuning numbers are fetched by name
 * from CalberixBackend.Instance each time a constant property is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.battle
{
    public class Formula
    {
        /// <summary>
        /// Euler's number as a float. Mathf.Pow of it gives the exponential term in the logistic
        /// curves for health, physical damage and magic damage above stat 50.
        /// </summary>
        private const float _EulerNumber = 2.7182817f;

        static float ExecuteFormula(string formula)
        {
            return 1000f;
        }

        /// <summary>
        /// 式の先頭に引数宣言をします。変数名と変数の中身を宣言します。
        /// </summary>
        /// <param name="formula">計算などが入っている式。</param>
        /// <param name="name">変数名。</param>
        /// <param name="value">変数の中身。</param>
        /// <returns>変数が入っている式の本体。</returns>
        public static string AddDeclaration(string formula, List<string> name, List<string> value)
        {
            string body = string.Empty;
            // value is indexed with the same i as name, so it must hold at least name.Count
            // entries. Any extra values are ignored, and an empty name list yields just a newline
            // plus the formula.
            for (int i = 0; i < name.Count; i++)
            {
                string lookie = value[i];
                // Capitalised True and False are lowered here so that the check further down
                // treats them as booleans and writes them without quotes.
                if (lookie.Equals("False") || lookie.Equals("True"))
                {
                    lookie = lookie.ToLower();
                }
                float check = 0;
                // A numeric value with no decimal point gets ".0" appended, so 12 becomes 12.0
                // while 3.5 stays 3.5. The parsed float in check is not used afterwards.
                if (float.TryParse(lookie, out check))
                {
                    if (!lookie.Contains("."))
                    {
                        lookie = lookie + ".0";
                    }
                }
                else if (!lookie.Equals("true") && !lookie.Equals("false"))
                {
                    // Any value that is neither a number nor a lowercase boolean is wrapped in
                    // single quotes, so fire becomes 'fire'.
                    lookie = "'" + lookie + "'";
                }
                // Each declaration starts on a new line. With names atk and tag and values 12 and
                // fire, the body becomes newline, var atk = 12.0;, newline, var tag = 'fire';.
                body = body + "\nvar " + name[i] + " = " + lookie + ";";
            }
            // The declarations always precede the formula, separated by a final newline, so the
            // formula can refer to every declared name.
            return body + "\n" + formula;
        }

        static float FormulaControl(string formulaName, List<string> parameter, string CharName)
        {
            return 0;
        }

        /// <summary>
        /// Looks up a tuning value by name in the backend. Each property below performs the same
        /// lookup with a fixed name.
        /// </summary>
        public static float GetConstant(string constantName)
        {
            return CalberixBackend.Instance.GetConstantValueFormula(constantName);
        }

        /// <summary>
        /// This and every following constant property calls the backend on each access and keeps no
        /// cached copy, so a changed constant is picked up the next time it is read.
        /// </summary>
        public static float BadDamage
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("BadDamage");
            }
        }
        public static float GoodDamage
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("GoodDamage");
            }
        }
        public static float PerfectDamage
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("PerfectDamage");
            }
        }
        public static float DefReduceDamage
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("DefReduceDamage");
            }
        }

        public static float BadHitRate
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("BadHitRate");
            }
        }
        public static float GoodHitRate
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("GoodHitRate");
            }
        }

        /// <summary>
        /// Percentage of damage kept when the attacker's weapon beats the defender's.
        /// WeaponTriangle multiplies damage by it and divides by 100, so a value of 100 would leave
        /// damage unchanged.
        /// </summary>
        static float WeaponStrong
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("WeaponStrong");
            }
        }

        /// <summary>
        /// Tuning value read from the backend under the name LootTries.
        /// </summary>
        public static float LootTries
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("LootTries");
            }
        }

        /// <summary>
        /// Percentage of damage kept on a losing weapon matchup, and on every hit against an
        /// anti-physical defender.
        /// </summary>
        static float WeaponWeak
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("WeaponWeak");
            }
        }
        /// <summary>
        /// Percentage that Elements applies when the magic element matches the defender's weakness.
        /// </summary>
        static float ElementStrong
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("ElementStrong");
            }
        }
        /// <summary>
        /// Percentage that Elements applies when the defender resists the element or is anti-magic.
        /// </summary>
        static float ElementWeak
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("ElementWeak");
            }
        }
        static float GuardBonus
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("GuardBonus");
            }
        }

        /// <summary>
        /// Added to the hit rate by CalculateFlyingModifier when a Range attacker targets a flying
        /// encounter.
        /// </summary>
        static float FlyingAccBonus
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("FlyingAccBonus");
            }
        }

        /// <summary>
        /// Added, not subtracted, for a Caster attacker against a flying encounter, so the stored
        /// value has to be negative for it to lower the hit rate.
        /// </summary>
        static float FlyingAccPenalty
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("FlyingAccPenalty");
            }
        }

        /// <summary>
        /// Extra percentage of damage taken by an Armored target, applied in
        /// CalculateArmoredPenalty.
        /// </summary>
        static float AntiPhysicalPenalty
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AntiPhysicalPenalty");
            }
        }

        /// <summary>
        /// Extra percentage of damage taken by an anti-magic target, applied in
        /// CalculateAntiMagicPenalty.
        /// </summary>
        static float AntiMagicPenalty
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AntiMagicPenalty");
            }
        }

        /// <summary>
        /// Multiplied by the fraction of health a battler has lost in CalculateFinalAgro.
        /// </summary>
        public static float AgroHP
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroHP");
            }
        }
        public static float AgroAttack
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroAttack");
            }
        }
        public static float AgroMagic
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroMagic");
            }
        }
        public static float AgroKill
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroKill");
            }
        }
        public static float AgroGuard
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroGuard");
            }
        }
        public static float AgroArcana
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroArcana");
            }
        }
        public static float AgroBaseFront
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroBaseFront");
            }
        }
        public static float AgroBaseBack
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroBaseBack");
            }
        }
        public static float AgroBaseReserve
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroBaseReserve");
            }
        }
        public static float AgroReceivedMeleeAttack
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroReceivedMeleeAttack");
            }
        }
        public static float AgroReceivedMagicAttack
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("AgroReceivedMagicAttack");
            }
        }

        public static float MinimalAgro
        {
            get
            {
                return CalberixBackend.Instance.GetConstantValueFormula("MinimalAgro");
            }
        }

        #region Health
        /// <summary>
        /// Health from the character's VIT curve plus the flat Health bonus from equipment. Unlike
        /// damage and defense, no buffs take part.
        /// </summary>
        public static int CalculateHealth(Calberix.core.Character c)
        {
            int health = CalculateHealth(c, c.GetAttribute(Calberix.core.Attribute.VIT));

            // A character without equipment keeps the curve value alone. The equipment bonus is
            // rounded to an int before being added.
            if (c.Equipment() != null)
            {
                health += Mathf.RoundToInt(c.Equipment().GetEquipmentAttribute(Calberix.core.Attribute.Health));
            }

            return health;
        }

        /// <summary>
        /// Health for an explicit VIT value, which lets callers preview a stat change without
        /// modifying the character.
        /// </summary>
        public static int CalculateHealth(Calberix.core.Character c, float vit)
        {
            float HealthValue = 0;
            // Up to VIT 50, health grows linearly at 65 per point, so VIT 50 gives 3250 before
            // growth.
            if (vit <= 50)
            {
                HealthValue = vit * 65;
            }
            else
            {
                // Above 50 a logistic curve takes over. It is centred on VIT 99, where it gives
                // half of 19998, which is 9999, and it approaches 19998 from below. VIT 51 gives
                // about 3310, close to where the linear part ends.
                HealthValue = 19998f / (1f + Mathf.Pow(_EulerNumber, -0.0337f * (vit - 99)));
            }

            // Growth multiplies the curve value and the product is rounded, so 3250 with growth
            // 1.2 gives 3900.
            return Mathf.RoundToInt(HealthValue * c.GetGrowth(Calberix.core.GrowthAttribute.Health));
        }

        #endregion

        #region Damage

        /// <summary>
        /// Calculate physical damage
        /// Damage = (STR + AGI)( + Character's Equipment)
        /// </summary>
        /// 以下、物理ダメージの式。(1)かかる係数(いわゆるBuff/Debuff)、(2)キャラのステータス、(3)装備によるステータス増減、(4)かかる係数(Buff/Debuff)によって計算する。
        /// <returns></returns>
        public static float CalculateTotalDamage(Calberix.core.Character charBattler)
        {
            // Two nulls select the dictionary overload, so the character's own STR and AGI are
            // used with no buffs.
            return CalculateTotalDamage(charBattler, null, null);
        }

        public static float CalculateTotalDamage(Calberix.core.Character charBattler, float str, float agi)
        {
            return CalculateTotalDamage(charBattler, str, agi, null, null);
        }

        /// <summary>
        /// Reads STR and AGI from the character and applies the given buffs. Either dictionary may
        /// be null.
        /// </summary>
        public static float CalculateTotalDamage(Calberix.core.Character charBattler, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float str = charBattler.GetAttribute(Calberix.core.Attribute.STR);
            float agi = charBattler.GetAttribute(Calberix.core.Attribute.AGI);
            return CalculateTotalDamage(charBattler, str, agi, primaryBuff, secondaryBuff);
        }

        /// <summary>
        /// Full physical attack pipeline. With STR 40 and AGI 23, base and agility damage are 400
        /// and 39. Growth 1.0 keeps 439, equipment 50 gives 489, and a +10% secondary buff gives
        /// 537.9, which rounds to 538.
        /// </summary>
        public static float CalculateTotalDamage(Calberix.core.Character charBattler, float str, float agi, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            var baseDmg = CalculateBaseDamage(str, primaryBuff);
            var agiDmg = CalculateAgiDamage(agi, primaryBuff);
            var totalDamage = baseDmg + agiDmg;
            // Growth scales only the stat-derived part. Flat equipment attack is added after it
            // and is not multiplied.
            totalDamage *= charBattler.GetGrowth(Calberix.core.GrowthAttribute.PhysicalDamage);
            if (charBattler.Equipment() != null)
            {
                totalDamage += charBattler.Equipment().GetEquipmentAttribute(Calberix.core.Attribute.PhysicalAttack);
            }
            // The secondary PhysicalAttack buff is a percentage of the sum, including equipment.
            totalDamage = CalculateTotalDamage(totalDamage, secondaryBuff);
            return Mathf.Round(totalDamage);
        }

        /// <summary>
        /// Applies a secondary PhysicalAttack buff as a percentage: 300 with +20 becomes 360, and
        /// with -25 becomes 225. Without a buff the value is only rounded. OffenseSkillDamage also
        /// calls it on a battler's stored attack.
        /// </summary>
        public static float CalculateTotalDamage(float nonBuffedDamage, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float totalDamage = nonBuffedDamage;
            if (secondaryBuff != null && secondaryBuff.ContainsKey(Calberix.core.Attribute.PhysicalAttack))
            {
                totalDamage = Mathf.Round(totalDamage + totalDamage * (secondaryBuff[Calberix.core.Attribute.PhysicalAttack] / 100));
            }
            return Mathf.Round(totalDamage);
        }

        public static float CalculateBaseDamage(float str, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.STR))
            {
                // A primary STR buff is a percentage of the attribute itself, rounded before the
                // curve, so STR 40 with +25 becomes 50.
                str = Mathf.Round(str + str * (primaryBuff[Calberix.core.Attribute.STR] / 100));
            }
            float baseDmg = 0;

            // レベル１～５０
            if (str <= 50)
            {
                // Linear part: 10 damage per point, so STR 50 gives 500.
                baseDmg = str * 10;
            }
            // レベル５０～99
            else
            {
                // Logistic part with its midpoint at STR 99, giving 1500 there and approaching
                // 3000. STR 51 gives about 521, just above the linear value at 50.
                baseDmg = 3000f / (1f + Mathf.Pow(_EulerNumber, -0.0325f * (str - 99)));
            }

            return baseDmg;
        }

        /// <summary>
        /// STR、AGIの値をソースに、物理ダメージの値を算出する。階段状で、 存在していない数値はY=Xを用いて計算する。
        /// </summary>
        /// <param name="charBattler"></param>
        /// <returns></returns>
        public static float CalculateAgiDamage(Calberix.core.Character charBattler, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            return CalculateAgiDamage(charBattler.GetAttribute(Calberix.core.Attribute.AGI), primaryBuff);
        }

        /// <summary>
        /// Staircase curve of agility to damage. The int casts drop any fraction of AGI in the
        /// first two branches.
        /// </summary>
        public static float CalculateAgiDamage(float agi, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.AGI))
            {
                agi = Mathf.Round(agi + agi * (primaryBuff[Calberix.core.Attribute.AGI] / 100));
            }
            float agiDamage = 0;
            // In this branch each point in 1 to 9 adds 1, each point in 10 to 19 adds 2, and so on
            // up to 5 per point in 40 to 49. AGI 50 reaches 150.
            if (agi <= 50)
            {
                // overTen is the number of completed tens plus one, and ten is the
                // arithmetic-series sum 10 + 20 + ... over the completed tens. For AGI 23, overTen
                // is 3 and ten is 30.
                int overTen = ((int)agi + 10) / 10;
                float ten = (overTen / 2f) * (10 * (overTen - 1));
                // Leftover units are each worth one more than the tens digit. For AGI 23 this is 3
                // × 3 = 9, giving 39 in total.
                float temp1 = ((int)agi % 10) * ((int)agi / 10 + 1);
                agiDamage = ten + temp1;
            }
            else if (agi > 50 && agi <= 100)
            {
                // From 51 to 100 the step shrinks. Points 51 to 59 add 5 each, 61 to 69 add 4,
                // down to 1 per point in 91 to 99, so 60 gives 200 and 100 gives 300. overTen2
                // counts full tens above 50, and fifty sums the series 50 + 40 + ... over them.
                int overTen2 = ((int)agi - 50) / 10;
                float fifty = (overTen2 / 2f) * (100 + (overTen2 - 1) * (-10));
                // For AGI 58, overTen2 is 0 and temp2 is 8 × 5 = 40, so the total is 150 + 190 -
                // 150, which is 190.
                float temp2 = ((int)agi % 10) * (5 - ((int)agi - 50) / 10);
                agiDamage = 150 + fifty + temp2;
            }
            else
            {
                // Above 100 each point adds exactly 1. The fraction is kept here because this
                // branch has no int cast.
                agiDamage = 300 + (agi - 100);
            }
            return agiDamage;
        }

        /// <summary>
        /// 物理防御力は（VIT）+ （キャラの装備）で計算する。
        /// </summary>
        /// <returns></returns>
        public static float CalculatePhysicalDefense(Calberix.core.Character charBattler)
        {
            return CalculatePhysicalDefense(charBattler, null, null);
        }

        /// <summary>
        /// Physical defense for an explicit VIT value, with no buffs.
        /// </summary>
        public static float CalculatePhysicalDefense(Calberix.core.Character charBattler, float vit)
        {
            return CalculatePhysicalDefense(charBattler, vit, null, null);
        }

        public static float CalculatePhysicalDefense(Calberix.core.Character charBattler, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float vit = charBattler.GetAttribute(Calberix.core.Attribute.VIT);
            return CalculatePhysicalDefense(charBattler, vit, primaryBuff, secondaryBuff);
        }

        /// <summary>
        /// Defense pipeline. The VIT curve is multiplied by growth, flat equipment PhysicalDefense
        /// is added, then the secondary percentage buff is applied and the result is rounded.
        /// </summary>
        public static float CalculatePhysicalDefense(Calberix.core.Character charBattler, float vit, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float PhysicalDefense = CalculatePhysicalDefense(vit, primaryBuff) * charBattler.GetGrowth(Calberix.core.GrowthAttribute.PhysicalDefense);
            if (charBattler.Equipment() != null)
            {

                PhysicalDefense += charBattler.Equipment().GetEquipmentAttribute(Calberix.core.Attribute.PhysicalDefense);
            }

            PhysicalDefense = BuffPhysicalDefense(PhysicalDefense, secondaryBuff);
            return Mathf.Round(PhysicalDefense);
        }

        /// <summary>
        /// Applies a secondary PhysicalDefense buff as a percentage and always rounds.
        /// OffenseSkillDamage also calls it on a battler's stored defense.
        /// </summary>
        public static float BuffPhysicalDefense(float nonBuffedDefense, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float physicalDefense = nonBuffedDefense;
            if (secondaryBuff != null
                && secondaryBuff.ContainsKey(Calberix.core.Attribute.PhysicalDefense))
            {
                physicalDefense = Mathf.Round(physicalDefense + physicalDefense * (secondaryBuff[Calberix.core.Attribute.PhysicalDefense] / 100));
            }
            return Mathf.Round(physicalDefense);
        }

        public static float CalculatePhysicalDefense(float vit, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.VIT))
            {
                // A primary VIT buff is a percentage of VIT, rounded before the curve.
                vit = Mathf.Round(vit + vit * (primaryBuff[Calberix.core.Attribute.VIT] / 100));
            }
            // Quadratic in VIT. VIT 50 gives 115 + 50 = 165, and VIT 99 gives about 549.8, which
            // rounds to 550.
            float DefenseNumber = 0.046f * Mathf.Pow(vit, 2) + vit;

            return Mathf.Round(DefenseNumber);
        }

        /// <summary>
        /// 物理ダメージ。
        /// </summary>
        /// <param name="att"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static float GetPhyDmg(Calberix.core.Character att, Calberix.core.Character def, Dictionary<Calberix.core.Attribute, float> attPrimaryBuff, Dictionary<Calberix.core.Attribute, float> attSecondaryBuff, Dictionary<Calberix.core.Attribute, float> defPrimaryBuff, Dictionary<Calberix.core.Attribute, float> defSecondaryBuff)
        {
            // Both sides are fully resolved, each including its own secondary buff, before the
            // random roll in the two-float overload.
            var dmg = CalculateTotalDamage(att, attPrimaryBuff, attSecondaryBuff);
            var defense = CalculatePhysicalDefense(def, defPrimaryBuff, defSecondaryBuff);

            return GetPhyDmg(dmg, defense);
        }

        /// <summary>
        /// Takes precomputed attack and defense values and applies only the secondary percentage
        /// buffs to each, rounded, before the roll.
        /// </summary>
        public static float GetPhyDmg(float pDamage, Dictionary<Calberix.core.Attribute, float> attSecondaryBuff, float pDefense, Dictionary<Calberix.core.Attribute, float> defSecondaryBuff)
        {
            float dmg = pDamage;
            if (attSecondaryBuff != null
                && attSecondaryBuff.ContainsKey(Calberix.core.Attribute.PhysicalAttack))
            {
                dmg = Mathf.Round(dmg + dmg * (attSecondaryBuff[Calberix.core.Attribute.PhysicalAttack] / 100));
            }

            float defense = pDefense;
            if (defSecondaryBuff != null
                && defSecondaryBuff.ContainsKey(Calberix.core.Attribute.PhysicalDefense))
            {
                defense = Mathf.Round(defense + defense * (defSecondaryBuff[Calberix.core.Attribute.PhysicalDefense] / 100));
            }

            return GetPhyDmg(dmg, defense);
        }

        public static float GetPhyDmg(float damage, float defense)
        {
            // Damage is multiplied by a factor between 0.9125 and 1.125 from
            // CalberixUtility.Random before defense is subtracted.
            float randomModifier = damage * CalberixUtility.Random(0.9125f, 1.125f);
            float temp = -defense + randomModifier;
            // The result never falls below 10% of the unrolled damage. Damage 500 against defense
            // 480 with a factor of 1.0 leaves 20, which is raised to 50.
            temp = Mathf.Clamp(temp, damage * 0.1f, float.MaxValue);
            return Mathf.Round(temp);
        }

        /// <summary>
        /// Sets log to an empty string and returns the same damage as the overload without the out
        /// parameter.
        /// </summary>
        public static float GetPhyDmg(Calberix.core.Character att, Calberix.core.Character def, Dictionary<Calberix.core.Attribute, float> attPrimaryBuff, Dictionary<Calberix.core.Attribute, float> attSecondaryBuff, Dictionary<Calberix.core.Attribute, float> defPrimaryBuff, Dictionary<Calberix.core.Attribute, float> defSecondaryBuff, out string log)
        {
            log = string.Empty;
            return GetPhyDmg(att, def, attPrimaryBuff, attSecondaryBuff, defPrimaryBuff, defSecondaryBuff);
        }

        #endregion

        #region Magic Damage 

        /// <summary>
        /// Calculate magic attack damage based on player's INT value
        /// MAG Attack(M(int)) = Total Attack (TA)
        /// </summary>
        public static float CalculateINTMagicDamage(Calberix.core.Character charBattler)
        {
            return CalculateINTMagicDamage(charBattler, charBattler.GetAttribute(Calberix.core.Attribute.INT));
        }

        public static float CalculateINTMagicDamage(Calberix.core.Character charBattler, float intel)
        {
            return CalculateINTMagicDamage(charBattler, intel, null, null);
        }

        /// <summary>
        /// Reads INT from the character and applies the given buffs, either of which may be null.
        /// </summary>
        public static float CalculateINTMagicDamage(Calberix.core.Character charBattler, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            return CalculateINTMagicDamage(charBattler, charBattler.GetAttribute(Calberix.core.Attribute.INT), primaryBuff, secondaryBuff);
        }

        /// <summary>
        /// Magic attack pipeline. With INT 30, the curve gives 360. Growth 1.0 keeps it, equipment
        /// 40 gives 400, and a +10% MagicAttack buff gives 440.
        /// </summary>
        public static float CalculateINTMagicDamage(Calberix.core.Character charBattler, float intel, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float magDamage = INTMagicDamage(intel, primaryBuff) * charBattler.GetGrowth(Calberix.core.GrowthAttribute.MagicDamage);
            if (charBattler.Equipment() != null)
            {
                magDamage += charBattler.Equipment().GetEquipmentAttribute(Calberix.core.Attribute.MagicAttack);
            }
            if (secondaryBuff != null
                && secondaryBuff.ContainsKey(Calberix.core.Attribute.MagicAttack))
            {
                magDamage = Mathf.Round(magDamage + magDamage * (secondaryBuff[Calberix.core.Attribute.MagicAttack] / 100));
            }

            return Mathf.Round(magDamage);
        }

        /// <summary>
        /// Converts INT, after an optional primary percentage buff, into base magic damage. Growth
        /// is not applied here.
        /// </summary>
        public static float INTMagicDamage(float intel, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.INT))
            {
                intel = Mathf.Round(intel + intel * (primaryBuff[Calberix.core.Attribute.INT] / 100));
            }
            float magDamage = 0;

            // レベル１～５０
            if (intel <= 50)
            {
                // Linear part: 12 per point, so INT 50 gives 600.
                magDamage = intel * 12;
            }

            // レベル５１～９９
            else
            {
                // Logistic part with the same slope as the STR curve, midpoint 1800 at INT 99 and
                // limit 3600. INT 51 gives about 625.
                magDamage = 3600f / (1f + Mathf.Pow(_EulerNumber, -0.0325f * (intel - 99)));
            }

            return magDamage;
        }
        #endregion

        #region Magic Defense

        /// <summary>
        /// Calculate character's defense against magic based on their INT
        /// </summary>
        public static float CalculateMagicDefense(Calberix.core.Character charBattler)
        {
            return CalculateMagicDefense(charBattler, null, null);
        }

        public static float CalculateMagicDefense(Calberix.core.Character charBattler, float intel)
        {
            return CalculateMagicDefense(charBattler, intel, null, null);
        }

        public static float CalculateMagicDefense(Calberix.core.Character charBattler, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float intel = charBattler.GetAttribute(Calberix.core.Attribute.INT);
            return CalculateMagicDefense(charBattler, intel, primaryBuff, secondaryBuff);
        }

        /// <summary>
        /// Same order as physical defense: curve, then growth, then flat equipment MagicDefense,
        /// then the secondary percentage through BuffMagicDefense.
        /// </summary>
        public static float CalculateMagicDefense(Calberix.core.Character charBattler, float intel, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float magDef = CalculateMagicDefense(intel, primaryBuff) * charBattler.GetGrowth(Calberix.core.GrowthAttribute.MagicDefense);
            if (charBattler.Equipment() != null)
            {
                magDef += charBattler.Equipment().GetEquipmentAttribute(Calberix.core.Attribute.MagicDefense);
            }
            magDef = BuffMagicDefense(magDef, secondaryBuff);
            return Mathf.Round(magDef);
        }

        /// <summary>
        /// Staircase curve of INT to magic defense, with an optional primary INT percentage buff
        /// applied first.
        /// </summary>
        public static float CalculateMagicDefense(float intel, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.INT))
            {
                intel = Mathf.Round(intel + intel * (primaryBuff[Calberix.core.Attribute.INT] / 100));
            }
            float magDef = 0;
            // In this branch points 1 to 9 add 2 each, 10 to 19 add 3 each, and so on up to 10 per
            // point in 80 to 89. INT 90 gives 540.
            if (intel <= 90)
            {
                // For INT 25, overTen is 2, ten is 1 × (40 + 10) = 50, and temp1 is 5 × 4 = 20,
                // giving 70.
                int overTen = (int)intel / 10;
                float ten = (overTen / 2f) * (40 + (overTen - 1) * 10);
                float temp1 = ((int)intel % 10) * ((int)intel / 10 + 2);
                magDef = ten + temp1;
            }
            else if (intel > 90 && intel <= 100)
            {
                // From 91 to 100 each point adds 1.1, so INT 100 gives 551.
                magDef = ((intel - 90) * 1.1f) + 540;
            }
            else
            {
                // Above 100 the line counts from 99 at 5 per point, so INT 101 gives 560.
                magDef = 550 + (intel - 99) * 5;
            }
            return magDef;
        }

        /// <summary>
        /// Applies a secondary MagicDefense buff as a percentage. The result is rounded whether or
        /// not a buff is present.
        /// </summary>
        public static float BuffMagicDefense(float baseDefense, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float magDef = baseDefense;
            if (secondaryBuff != null
                && secondaryBuff.ContainsKey(Calberix.core.Attribute.MagicDefense))
            {
                magDef = Mathf.Round(magDef + magDef * (secondaryBuff[Calberix.core.Attribute.MagicDefense] / 100));
            }
            return Mathf.Round(magDef);
        }

        /// <summary>
        /// Applies a secondary MagicAttack percentage. Unlike BuffMagicDefense, it rounds only when
        /// the buff is present, so an unbuffed value comes back with any fraction intact.
        /// </summary>
        public static float GetMagAttack(float attMagDamage, Dictionary<Calberix.core.Attribute, float> attSecondaryBuff)
        {
            float dmg = attMagDamage;
            if (attSecondaryBuff != null
                && attSecondaryBuff.ContainsKey(Calberix.core.Attribute.MagicAttack))
            {
                dmg = Mathf.Round(dmg + dmg * (attSecondaryBuff[Calberix.core.Attribute.MagicAttack] / 100));
            }
            return dmg;
        }

        /// <summary>
        /// Same as GetMagAttack but for MagicDefense: an unbuffed value is returned unrounded.
        /// </summary>
        public static float GetmagDef(float defMagDefense, Dictionary<Calberix.core.Attribute, float> defSecondaryBuff)
        {
            float defense = defMagDefense;
            if (defSecondaryBuff != null
                && defSecondaryBuff.ContainsKey(Calberix.core.Attribute.MagicDefense))
            {
                defense = Mathf.Round(defense + defense * (defSecondaryBuff[Calberix.core.Attribute.MagicDefense] / 100));
            }
            return defense;
        }

        /// <summary>
        /// Applies each side's secondary buff before the core magic formula.
        /// </summary>
        public static float GetMagDmg(float attMagDamage, Dictionary<Calberix.core.Attribute, float> attSecondaryBuff, float defMagDefense, Dictionary<Calberix.core.Attribute, float> defSecondaryBuff, Magic magic)
        {
            var dmg = GetMagAttack(attMagDamage, attSecondaryBuff);
            var defense = GetmagDef(defMagDefense, defSecondaryBuff);

            return GetMagDmg(dmg, defense, magic);
        }

        public static float GetMagDmg(float magDamage, float magDefense, Magic magic)
        {
            // The skill's MagicDamageModifier both scales the damage term and is added as a
            // floor-like base in the return.
            float modifiedSkillPower = magic.MagicDamageModifier;
            // temp1 is the skill-scaled attack divided by 100, minus the ratio of defense to
            // attack.
            float temp1 = (magDamage * modifiedSkillPower) / 100 - magDefense / magDamage;
            // A roll between 32 and 34 is squared into the denominator, so a higher roll lowers
            // the variable part.
            float temp2 = CalberixUtility.Random(32f, 34f);
            float temp3 = magDamage + magDefense;
            float multiTemp = Mathf.Pow(temp2, 2);
            float finalProduct = (temp1 * magDamage * modifiedSkillPower) / (temp3 * multiTemp);
            // With attack 600, defense 300, modifier 100 and a roll of 33: temp1 is 599.5,
            // finalProduct is about 36.7, and the rounded result is 137.
            return Mathf.Round(modifiedSkillPower + finalProduct);
        }

        #endregion

        #region Costmagic Damage
        public static float GetCostDmg(Calberix.core.Character character, int magCostMod, TargetType target, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            return 0;
        }
        #endregion
        #region Interrupt

        /// <summary>
        /// A higher result means a better chance of interrupting. Timed-hit states pick which
        /// backend constant is subtracted.
        /// </summary>
        public static float CalculateInterruptModifier(Battler attacker, Battler defender, float interruptChance)
        {
            // The Good constant is the default, used when neither side has a timed hit, or when a
            // timed hit is present but not Perfect or Miss.
            float interruptModifier = CalberixBackend.Instance.GetConstantValueFormula("TimedHitGoodInterrupt");
            // Ratio of attacker to defender LUCK, scaled by the passed interruptChance.
            float luckModifier = (attacker.GetAttribute(Calberix.core.Attribute.LUCK) / defender.GetAttribute(Calberix.core.Attribute.LUCK)) * interruptChance;
            // Accuracy over ten times evasion, both read from the battlers' stored rates plus
            // their secondary buffs.
            float accEvaModifier = GetAccRate(attacker) / (GetEvaRate(defender) * 10);
            float randomModifier = CalberixUtility.Random(-10f, 10f);

            // A defender's timed hit takes precedence. The attacker's is consulted only when the
            // defender has none.
            if (defender.TimedHit != null)
            {
                if (defender.TimedHit.DefendHitState == TimedHitState.Perfect)
                {
                    interruptModifier = CalberixBackend.Instance.GetConstantValueFormula("TimedHitPerfectInterrupt");
                }
                else if (defender.TimedHit.DefendHitState == TimedHitState.Miss)
                {
                    interruptModifier = CalberixBackend.Instance.GetConstantValueFormula("TimedHitPoorInterrupt");
                }
            }
            else if (attacker.TimedHit != null)
            {
                // For the attacker the mapping is reversed. A Perfect attack subtracts the Poor
                // constant and a missed one subtracts the Perfect constant.
                if (attacker.TimedHit.AttackHitState == TimedHitState.Perfect)
                {
                    interruptModifier = CalberixBackend.Instance.GetConstantValueFormula("TimedHitPoorInterrupt");
                }
                else if (attacker.TimedHit.AttackHitState == TimedHitState.Miss)
                {
                    interruptModifier = CalberixBackend.Instance.GetConstantValueFormula("TimedHitPerfectInterrupt");
                }
            }
            // The chosen constant is subtracted, and a roll between -10 and 10 is added last.
            return ((luckModifier * accEvaModifier) - interruptModifier) + randomModifier;
        }

        #endregion

        #region Critical

        /// <summary>
        /// Crit rate from the character's own AGI and LUCK, with no buffs.
        /// </summary>
        public static float GetCritRate(Calberix.core.Character character)
        {
            return GetCritRate(character, null, null);
        }

        public static float GetCritRate(Calberix.core.Character character, float agi, float luck)
        {
            return GetCritRate(character, agi, luck, null, null);
        }

        /// <summary>
        /// Reads AGI and LUCK from the character and applies the given buffs.
        /// </summary>
        public static float GetCritRate(Calberix.core.Character att, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float agi = att.GetAttribute(Calberix.core.Attribute.AGI);
            float luck = att.GetAttribute(Calberix.core.Attribute.LUCK);
            return GetCritRate(att, agi, luck, primaryBuff, secondaryBuff);
        }

        /// <summary>
        /// Crit Rate
        /// </summary>
        /// <param name="agi"></param>
        /// <returns></returns>
        public static float GetCritRate(Calberix.core.Character att, float agi, float luck, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            // Agility and luck parts, each scaled by its own growth, are added. Equipment and the
            // secondary CriticalRate buff are then added as flat points, not percentages.
            float critRate = GetCritRateAgi(agi, att.GetGrowth(Calberix.core.GrowthAttribute.AgiCritical), primaryBuff) + GetCritRateLuck(luck, att.GetGrowth(Calberix.core.GrowthAttribute.LuckCritical), primaryBuff);
            if (att.Equipment() != null)
            {
                critRate += att.Equipment().GetEquipmentAttribute(Calberix.core.Attribute.CriticalRate);
            }
            if (secondaryBuff != null && secondaryBuff.ContainsKey(Calberix.core.Attribute.CriticalRate))
            {
                critRate += secondaryBuff[Calberix.core.Attribute.CriticalRate];
            }

            return critRate;
        }

        public static float GetCritRateAgi(float agi, float growth, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.AGI))
            {
                // A primary AGI buff is a percentage, rounded to a whole number.
                agi = Mathf.RoundToInt(agi + agi * (primaryBuff[Calberix.core.Attribute.AGI] / 100));
            }
            // Piecewise linear: 0.6 per point up to 25, 0.7 from 25 to 75, and 0.64 from 75 to 99,
            // with nothing above 99. AGI 50 gives 15 + 17.5 = 32.5, and AGI 99 gives 65.36, before
            // growth.
            var tempAgi = (Mathf.Clamp(agi, 0, 25) * 0.6f + (Mathf.Clamp(agi, 25, 75) - 25) * 0.7f + (Mathf.Clamp(agi, 75, 99) - 75) * 0.64f) * growth;
            return tempAgi;
        }

        public static float GetCritRateLuck(float luck, float growth, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.LUCK))
            {
                luck = Mathf.RoundToInt(luck + luck * (primaryBuff[Calberix.core.Attribute.LUCK] / 100));
            }
            // Same shape with rates 0.28, 0.3 and 0.475. LUCK 99 gives 7 + 15 + 11.4 = 33.4 before
            // growth.
            var tempLuck = (Mathf.Clamp(luck, 0, 25) * 0.28f + (Mathf.Clamp(luck, 25, 75) - 25) * 0.3f + (Mathf.Clamp(luck, 75, 99) - 75) * 0.475f) * growth;
            return tempLuck;
        }

        /// <summary>
        /// クリティカル率は AGI + LUK + CriticalRate = TotalCrit
        /// </summary>
        public static float GetTotalCritRate(float critRate, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            // Adds the secondary CriticalRate buff as flat points to an already computed rate.
            float totalCrit = critRate;
            if (secondaryBuff != null
                && secondaryBuff.ContainsKey(Calberix.core.Attribute.CriticalRate))
            {
                totalCrit += secondaryBuff[Calberix.core.Attribute.CriticalRate];
            }

            return totalCrit;
        }
        #endregion

        #region HIT RATE
        /// <summary>
        /// Accuracy from the character's own AGI and LUCK, with no buffs.
        /// </summary>
        public static float GetAccRate(Calberix.core.Character character)
        {
            return GetAccRate(character, null, null);
        }

        /// <summary>
        /// Uses the battler's stored HitRate rather than recomputing from attributes, then adds any
        /// secondary HitRate buff as flat points.
        /// </summary>
        public static float GetAccRate(Battler character)
        {
            var acc = character.BattlerAttribute[Calberix.core.Attribute.HitRate];
            if (character.SecondaryBuff != null
                && character.SecondaryBuff.ContainsKey(Calberix.core.Attribute.HitRate))
            {
                acc += character.SecondaryBuff[Calberix.core.Attribute.HitRate];
            }

            return acc;
        }

        public static float GetAccRate(Calberix.core.Character character, float agi, float luck)
        {
            return GetAccRate(character, agi, luck, null, null);
        }

        /// <summary>
        /// Reads AGI and LUCK from the character and applies the given buffs.
        /// </summary>
        public static float GetAccRate(Calberix.core.Character character, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float agi = character.GetAttribute(Calberix.core.Attribute.AGI);
            float luck = character.GetAttribute(Calberix.core.Attribute.LUCK);
            return GetAccRate(character, agi, luck, primaryBuff, secondaryBuff);
        }

        public static float GetAccRate(Calberix.core.Character character, float agi, float luck, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            // Agility and luck parts, each with its own growth, are added, then equipment HitRate
            // and the secondary HitRate buff are added as flat points.
            float acc = GetAccRateAGI(agi, character.GetGrowth(Calberix.core.GrowthAttribute.AgiAcc), primaryBuff) + GetAccRateLuck(luck, character.GetGrowth(Calberix.core.GrowthAttribute.LuckAcc), primaryBuff);
            if (character.Equipment() != null)
            {
                acc += character.Equipment().GetEquipmentAttribute(Calberix.core.Attribute.HitRate);
            }
            if (secondaryBuff != null && secondaryBuff.ContainsKey(Calberix.core.Attribute.HitRate))
            {
                acc += secondaryBuff[Calberix.core.Attribute.HitRate];
            }
            return acc;
        }

        /// <summary>
        /// 必中率はAGI + EquipmentBonus（装備によるボーナス）+ 一時的な効果（例バフ）
        /// </summary>
        /// <param name="agi"></param>
        /// <returns></returns>
        public static float GetAccRateAGI(float agi, float growth, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.AGI))
            {
                // A primary AGI buff is a percentage, rounded to a whole number.
                agi = Mathf.RoundToInt(agi + agi * (primaryBuff[Calberix.core.Attribute.AGI] / 100));
            }
            // Linear with a high base: AGI 50 gives 0.4 × 50 + 85.4 = 105.4 before growth.
            var acc = (0.4f * agi + 85.4f) * growth;
            return acc;
        }

        /// <summary>
        /// HITRate = (AGI + Equipment + バフの効果（Debuffの場合は引いて計算する） ）
        /// </summary>
        /// <returns></returns>
        public static float GetAccRateLuck(float luck, float growth, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.LUCK))
            {
                // A primary LUCK buff is a percentage, rounded to a whole number.
                luck = Mathf.RoundToInt(luck + luck * (primaryBuff[Calberix.core.Attribute.LUCK] / 100));
            }
            return Mathf.Clamp(0, luck, 99) * 0.13f * growth;
        }
        #endregion

        #region EVA RATE
        /// <summary>
        /// Uses the battler's stored EvasionRate and adds any secondary EvasionRate buff as flat
        /// points.
        /// </summary>
        public static float GetEvaRate(Battler character)
        {
            var Eva = character.BattlerAttribute[Calberix.core.Attribute.EvasionRate];
            if (character.SecondaryBuff != null
                && character.SecondaryBuff.ContainsKey(Calberix.core.Attribute.EvasionRate))
            {
                Eva += character.SecondaryBuff[Calberix.core.Attribute.EvasionRate];
            }

            return Eva;
        }

        /// <summary>
        /// Evasion from the character's own AGI and LUCK, with no buffs.
        /// </summary>
        public static float GetEvaRate(Calberix.core.Character character)
        {
            return GetEvaRate(character, null, null);
        }

        public static float GetEvaRate(Calberix.core.Character character, float agi, float luck)
        {
            return GetEvaRate(character, agi, luck, null, null);
        }

        /// <summary>
        /// Reads AGI and LUCK from the character and applies the given buffs.
        /// </summary>
        public static float GetEvaRate(Calberix.core.Character character, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float agi = character.GetAttribute(Calberix.core.Attribute.AGI);
            float luck = character.GetAttribute(Calberix.core.Attribute.LUCK);
            return GetEvaRate(character, agi, luck, primaryBuff, secondaryBuff);
        }

        /// <summary>
        /// Same structure as accuracy: agility and luck parts with their growths, then flat
        /// equipment and secondary EvasionRate.
        /// </summary>
        public static float GetEvaRate(Calberix.core.Character character, float agi, float luck, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            float acc = GetEvaRateAgi(agi, character.GetGrowth(Calberix.core.GrowthAttribute.AgiEva), primaryBuff) + GetEvaRateLuck(luck, character.GetGrowth(Calberix.core.GrowthAttribute.LuckEva), primaryBuff);
            if (character.Equipment() != null)
            {
                acc += character.Equipment().GetEquipmentAttribute(Calberix.core.Attribute.EvasionRate);
            }
            if (secondaryBuff != null && secondaryBuff.ContainsKey(Calberix.core.Attribute.EvasionRate))
            {
                acc += secondaryBuff[Calberix.core.Attribute.EvasionRate];
            }

            return acc;
        }

        /// <summary>
        /// 回避率はAGI + EquipmentBonus（装備によるボーナス）+ 一時的な効果（例バフ）
        /// </summary>
        /// <param name="agi"></param>
        /// <returns></returns>
        public static float GetEvaRateAgi(float agi, float growth, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.AGI))
            {
                // A primary AGI buff is a percentage, rounded to a whole number.
                agi = Mathf.RoundToInt(agi + agi * (primaryBuff[Calberix.core.Attribute.AGI] / 100));
            }
            // AGI 50 gives 0.3 × 50 + 0.3 = 15.3 before growth.
            var eva = (0.3f * agi + 0.3f) * growth;
            return eva;
        }

        /// <summary>
        /// EVARate = (AGI + Equipment + バフの効果（Debuffの場合は引いて計算する） ）
        /// </summary>
        /// <returns></returns>
        public static float GetEvaRateLuck(float luck, float growth, Dictionary<Calberix.core.Attribute, float> primaryBuff)
        {
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.LUCK))
            {
                // A primary LUCK buff is a percentage, rounded to a whole number.
                luck = Mathf.RoundToInt(luck + luck * (primaryBuff[Calberix.core.Attribute.LUCK] / 100));
            }
            var tempLuck = (Mathf.Clamp(0, luck, 50) * 0.09f + (Mathf.Clamp(50, luck, 99) - 50) * 0.25f) * growth;
            return tempLuck;
        }

        #endregion

        /// <summary>
        /// This function used when Character use magic and target have Anti Magic skill, basically the blocking target will receive more damage 
        /// </summary>
        /// <param name="baseDamage">This one is damage_after_magic_defense_calculation, means you must do the calculation first</param>
        /// <returns></returns>
        public static float CalculateAntiMagicPenalty(float baseDamage)
        {
            // Raises damage by the AntiMagicPenalty percentage and rounds, so 200 with a penalty
            // of 50 becomes 300.
            return Mathf.Round(baseDamage + (baseDamage * (AntiMagicPenalty / 100)));
        }

        /// <summary>
        /// This function used when Character's physical attack but the target have Armored skill, basically the blocking target will receive more damage 
        /// </summary>
        /// <param name="baseDamage">This one is damage_after_physical_defense_calculation, means you must do the calculation first</param>
        /// <returns></returns>
        public static float CalculateArmoredPenalty(float baseDamage)
        {
            // Same as the anti-magic penalty, using AntiPhysicalPenalty.
            return Mathf.Round(baseDamage + (baseDamage * (AntiPhysicalPenalty / 100)));
        }

        #region Hit Calculation
        /// <summary>
        /// Adds each side's secondary HitRate or EvasionRate buff as flat points before the core
        /// hit-rate calculation.
        /// </summary>
        public static float GetHitRate(Calberix.core.Character att, Calberix.core.Character def, float bonusHitRate, float bonusEva, float attAcc, Dictionary<Calberix.core.Attribute, float> attSecondaryBuff, float defEva, Dictionary<Calberix.core.Attribute, float> defSecondaryBuff)
        {
            float acc = attAcc;
            if (attSecondaryBuff != null
                && attSecondaryBuff.ContainsKey(Calberix.core.Attribute.HitRate))
            {
                acc += attSecondaryBuff[Calberix.core.Attribute.HitRate];
            }
            float eva = defEva;
            if (defSecondaryBuff != null && defSecondaryBuff.ContainsKey(Calberix.core.Attribute.EvasionRate))
            {
                eva += defSecondaryBuff[Calberix.core.Attribute.EvasionRate];
            }
            // Arguments are passed in the callee's order: accuracy, evasion, then the two bonuses.
            return GetHitRate(att, def, acc, eva, bonusHitRate, bonusEva);
        }

        public static float GetHitRate(Calberix.core.Character att, Calberix.core.Character def, float acc, float eva, float bonusHitRate, float bonusEva)
        {
            // Hit rate is accuracy plus bonus minus evasion minus bonus evasion. For example, 110
            // + 5 - 20 - 0 gives 95 before the flying adjustment.
            var hitRate = acc + bonusHitRate - eva - bonusEva;
            return CalculateFlyingModifier(att, def, hitRate);
        }

        public static float CalculateFlyingModifier(Calberix.core.Character att, Calberix.core.Character def, float currentHitRate)
        {
            float flyingModifier = 0;
            // Only a defender with _Type 1 that is a flying encounter triggers the adjustment.
            // Every other target leaves the rate unchanged.
            if (def._Type == 1 && (def as Calberix.core.Encounter).IsFlying == true)
            {
                // Caster is the starting value, so an attacker with a _Type other than 0 or 1 is
                // treated as a Caster.
                var attType = Calberix.core.CharacterAttackType.Caster;
                if (att._Type == 0)
                {
                    attType = (att as Calberix.core.MainCharacter).CharacterAttackType;
                }
                else if (att._Type == 1)
                {
                    attType = (att as Calberix.core.Encounter)._EncounterClass;
                }

                // Caster attackers get FlyingAccPenalty and Range attackers get FlyingAccBonus.
                // Any other attack type adds nothing.
                if (attType == Calberix.core.CharacterAttackType.Caster)
                {
                    flyingModifier = FlyingAccPenalty;
                }
                else if (attType == Calberix.core.CharacterAttackType.Range)
                {
                    flyingModifier = FlyingAccBonus;
                }
            }

            var rate = currentHitRate + flyingModifier;
            return rate;
        }

        /// <summary>
        /// Adds each side's secondary HitRate or EvasionRate buff as flat points before the magic
        /// hit-rate formula.
        /// </summary>
        public static float GetMagicHitRate(float magicAcc, float bonusHitRate, float bonusEva, float attAcc, Dictionary<Calberix.core.Attribute, float> attSecondaryBuff, float defEva, Dictionary<Calberix.core.Attribute, float> defSecondaryBuff)
        {
            float acc = attAcc;
            if (attSecondaryBuff != null && attSecondaryBuff.ContainsKey(Calberix.core.Attribute.HitRate))
            {
                acc += attSecondaryBuff[Calberix.core.Attribute.HitRate];
            }
            float eva = defEva;
            if (defSecondaryBuff != null && defSecondaryBuff.ContainsKey(Calberix.core.Attribute.EvasionRate))
            {
                eva += defSecondaryBuff[Calberix.core.Attribute.EvasionRate];
            }

            return GetMagicHitRate(magicAcc, acc, eva, bonusHitRate, bonusEva);
        }

        public static float GetMagicHitRate(float magicAcc, float acc, float eva, float bonusHitRate, float bonusEva)
        {
            // Magic accuracy forms the base, and the attacker's accuracy adds only its ratio to
            // it. Magic accuracy 90, accuracy 120, bonus 5 and evasion 20 give 90 + 1.33 + 5 - 20,
            // about 76.3.
            float hitRate = magicAcc + (acc / magicAcc) + bonusHitRate - eva - bonusEva;
            return hitRate;
        }
        #endregion
        #region Critical Damage
        /// <summary>
        /// Calculates the damage when a character land a critical attack. The critical percentage comes from the CriticalDamage constant.
        /// </summary>
        /// <param name="baseDamage">The base damage on a normal attack hit. This will be calculated using the equations above.</param>
        /// <param name="secondaryBuff"></param>
        /// <returns>critical damage amount.</returns>
        public static float GetCriticalDmg(float baseDamage, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            // The base percentage is the CriticalDamage constant, and a secondary CriticalDamage
            // buff adds flat percentage points to it.
            float criticalPercentage = GetConstant("CriticalDamage");
            if (secondaryBuff != null && secondaryBuff.ContainsKey(Calberix.core.Attribute.CriticalDamage))
            {
                criticalPercentage += secondaryBuff[Calberix.core.Attribute.CriticalDamage];
            }

            // Returns a percentage of the base damage, not damage added on top: base 200 at 150
            // gives 300.
            float criticalDamage = ((baseDamage * criticalPercentage) / 100);
            // A large negative buff cannot produce negative critical damage; the result is floored
            // at 0.
            if (criticalDamage < 0)
            {
                criticalDamage = 0;
            }
            return criticalDamage;
        }
        #endregion
        #region Status Resistance
        public static float GetStatusResistance(Calberix.core.Character character, Dictionary<Calberix.core.Attribute, float> primaryBuff, Dictionary<Calberix.core.Attribute, float> secondaryBuff)
        {
            // Intel is an int, so the buffed value is rounded back to a whole number.
            int intel = character.GetAttribute(Calberix.core.Attribute.INT);
            if (primaryBuff != null
                && primaryBuff.ContainsKey(Calberix.core.Attribute.INT))
            {

                intel = Mathf.RoundToInt(intel + intel * (primaryBuff[Calberix.core.Attribute.INT] / 100));
            }
            // Half of INT plus 5, so INT 30 gives 20, before the secondary StatusResistance buff
            // is added as flat points.
            float statusResistance = 5 + (intel / 2f);
            if (secondaryBuff != null
                && secondaryBuff.ContainsKey(Calberix.core.Attribute.StatusResistance))
            {
                statusResistance += secondaryBuff[Calberix.core.Attribute.StatusResistance];
            }
            return statusResistance;
        }
        #endregion
        #region Weapon Triangle 
        public static int WeaponTriangle(Calberix.core.Character att, Calberix.core.Character def)
        {
            // Both characters' weapons are read before the anti-physical check, so each must have
            // a weapon.
            var attWeaponStrongerTo = (int)att.Weapon().StrongerTo;
            var attWeaponWeakerTo = (int)att.Weapon().WeakerTo;

            var defTo = (int)def.Weapon().Type;

            // Anti-physical takes precedence over any weapon matchup and always counts as a losing
            // one.
            if (def.IsAntiPhysical)
            {
                // Can never be stronger to Anti-Physical
                return -1;
            }
            else if (attWeaponStrongerTo == defTo)
            {
                return 1;
            }
            else if (attWeaponWeakerTo == defTo)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Calculates the damage after weapon strength or weakness against the defender's weapon.
        /// </summary>
        /// <param name="baseDamage">Damage before the weapon comparison.</param>
        /// <param name="power">Comparison result: 0 = NEUTRAL, 1 = STRONG, -1 = WEAK</param>
        /// <returns></returns>
        public static float WeaponTriangle(Calberix.core.Character att, Calberix.core.Character def, float baseDamage, out int power)
        {
            // 100 means damage passes through unchanged when the matchup is neutral.
            float damage = 100;
            power = WeaponTriangle(att, def);

            // Against an anti-physical defender, WeaponWeak is applied directly. power is still
            // set, to -1, by the int overload above.
            if (def.IsAntiPhysical)
            {
                return (baseDamage * WeaponWeak) / 100;
            }
            if (power == 1)
            {
                damage = WeaponStrong;
            }
            else if (power == -1)
            {
                damage = WeaponWeak;
            }

            // Scales by the chosen percentage. With WeaponStrong at 120, a base of 250 gives 300.
            return (baseDamage * damage) / 100;
        }

        #endregion

        #region Elements 

        public static int CompareElement(Element magicElement, Calberix.core.Character def)
        {
            // A non-elemental attack is neutral even against an anti-magic defender, because this
            // check runs first.
            if (magicElement == Element.None)
            {
                return 0;
            }

            if (def.IsAntiMagic)
            {
                return -1;
            }

            Element weakness = Element.None;
            Element stronger = Element.None;

            CharacterElement characterElement = null;
            // Elements come from MainCharacter for _Type 0 and from Encounter for _Type 1.
            if (def._Type == 0)
            {
                characterElement = (def as Calberix.core.MainCharacter).CharacterElements;
            }
            else if (def._Type == 1)
            {
                characterElement = (def as Calberix.core.Encounter).EncounterElements;
            }

            weakness = characterElement.Weakness;
            stronger = characterElement.Stronger;

            // Weakness is checked before resistance, so an element listed as both counts as a
            // weakness.
            if (weakness == magicElement)
            {
                return 1;
            }
            else if (stronger == magicElement)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Scales damage by ElementStrong, ElementWeak or 100 according to CompareElement, and
        /// reports that comparison through power.
        /// </summary>
        public static float Elements(Element magicElement, Calberix.core.Character def, float baseDamage, out int power)
        {
            float damage = 100;
            power = CompareElement(magicElement, def);
            if (power == 1)
            {
                damage = ElementStrong;
            }
            else if (power == -1)
            {
                damage = ElementWeak;
            }

            return (baseDamage * damage) / 100;
        }
        #endregion

        #region Exp & Level Calculation

        /// <summary>
        /// Turns timed-hit counts into an experience bonus fraction. With 2 perfect, 1 good and 1
        /// bad hit, the weighted sum is 1.1, 4 / 1.1 ≈ 3.64, 50 / 3.64 = 13.75, and the result is
        /// 0.1375.
        /// </summary>
        public static float ExpBonus(int perfect, int good, int bad)
        {
            float expbonus = 0;
            float totalHit = perfect + good + bad;
            // With no hits at all, the bonus is 0 and the division below is never reached.
            if (totalHit <= 0)
            {
                return 0;
            }
            else
            {
                expbonus = 50 / (totalHit / (perfect * 0.5f + good * 0.2f - bad * 0.1f));
            }
            // Mostly bad hits make the weighted sum negative, which would give a negative bonus,
            // so it is floored at 0.
            if (expbonus < 0)
            {
                expbonus = 0;
            }
            return expbonus / 100;
        }

        /// <summary>
        /// No bonus within five levels either way. An encounter 8 levels above gives 0.1 × 3 = 0.3,
        /// and one 7 levels below gives -0.2.
        /// </summary>
        public static float ExpLevelDifferencesBonus(int playerLvl, int encounterLvl)
        {
            var bonus = 0.1f;
            var maxGap = 5;
            var gap = encounterLvl - playerLvl;

            if (Mathf.Abs(gap) > maxGap)
            {
                return bonus * (Mathf.Abs(gap) - 5) * Mathf.Clamp(gap, -1, 1);
            }
            return 0;
        }

        /// <summary>
        /// 攻撃スキル要計算式関数。UsageCount(使用回数)、TotalMultiplier(最終的な乗数)。性能効果、ダメージのおこし方(物理、魔法)、ダメージの受け方(物理、魔法)によって計算する。
        /// PI料に使用したスキルのダメージ予想もまたこの関数を使用している。
        /// </summary>
        public static float OffenseSkillDamage(OffensiveBattleSkill skill, Battler attacker, Battler defender)
        {
            // Attack and defense stay 0 unless the skill's damage type is Physical or Magic.
            float attack = 0;
            float defense = 0;
            float skillMultiplier = skill.DamagePercentage;
            if (skill.DamageType == TypeDamage.Physical)
            {
                // Stored battler stats are used, so only the secondary buffs are applied here;
                // primary buffs and equipment are assumed to be already in the stored values.
                attack = CalculateTotalDamage(attacker.BattlerAttribute[Calberix.core.Attribute.PhysicalAttack], attacker.SecondaryBuff);
                defense = BuffPhysicalDefense(defender.BattlerAttribute[Calberix.core.Attribute.PhysicalDefense], defender.SecondaryBuff);
            }
            else if (skill.DamageType == TypeDamage.Magic)
            {
                attack = GetMagAttack(attacker.BattlerAttribute[Calberix.core.Attribute.MagicAttack], attacker.SecondaryBuff);
                defense = BuffMagicDefense(defender.BattlerAttribute[Calberix.core.Attribute.MagicDefense], defender.SecondaryBuff);
            }
            // One roll between 140 and 150 is used both to divide the attack and as a flat
            // addition to the damage.
            float skillMain = skillMultiplier * attack;
            float randomFactor = CalberixUtility.Random(140f, 150f);
            float TwistedMultiplier = randomFactor * defense;
            float skillTotal = (skillMain / TwistedMultiplier) * 100;
            float damage = skillTotal + randomFactor;
            // The result is not rounded. Multiplier 150, attack 500, defense 250 and a roll of 145
            // give 75000 / 36250 × 100 ≈ 206.9, then 351.9 after adding the roll, and 501.9 after
            // adding the multiplier.
            return skillMultiplier + damage;
        }
        #endregion

        #region Additional Exp Formula
        /// <summary>
        /// パーティの必要経験値を求める式。
        /// </summary>
        /// <param name="level"></param>
        /// <param name="maximumLevel"></param>
        /// <returns></returns>
        public static int EXPforLevelUp(int level, int maximumLevel)
        {
            // Levels 1 to 10 need 10 per level. This check runs before the maximum-level one, so a
            // maximum level of 10 or less never returns 0 here.
            if (level >= 1 && level <= 10)
            {
                return level * 10;
            }
            else if (level == maximumLevel)
            {
                return 0;
            }
            else
            {
                // From level 11 the requirement is linear: 11 × 206.25 - 1962.5 = 306.25, which
                // rounds to 306.
                float expLvlUp = Mathf.RoundToInt((level * 206.25f) - 1962.5f);
                return Mathf.RoundToInt(expLvlUp);
            }
        }

        /// <summary>
        /// Growth-scaled curve. Level 1 needs nothing, and -1 marks the maximum level so callers
        /// can tell it apart from a zero requirement.
        /// </summary>
        public static int EXPforLevelUp(int level, int maximumLevel, float growth)
        {
            if (level == 1)
            {
                return 0;
            }
            else if (level == maximumLevel)
            {
                return -1;
            }
            else
            {
                // level / 2 is integer division, so odd levels round down. Level 5 gives 2 × 4 ×
                // 1.08 = 8.64, and level 4 gives 2 × 3 × 1.06 = 6.36, before dividing by growth.
                float temp1 = (level / 2) * ((level - 1)) * (1 + (level - 1) * 0.02f);
                return Mathf.RoundToInt(temp1 / growth);
            }
        }

        /// <summary>
        /// 基本獲得経験値の方程式。
        /// </summary>
        /// <param name="monsterLvl"></param>
        /// <returns></returns>
        public static int ExpCalculation(int monsterLvl)
        {
            if (monsterLvl == 1)
            {
                return 1;
            }
            else
            {
                // int.MaxValue as the maximum level keeps the -1 branch from being taken. Monster
                // level 5 gives 9 × 0.48 / 1.1 ≈ 3.93, which rounds up to 4.
                return Mathf.CeilToInt(EXPforLevelUp(monsterLvl, int.MaxValue, 1) * 0.48f / (1f + monsterLvl * 0.02f));
            }
        }

        /// <summary>
        /// ATPポイント取得式。
        /// </summary>
        /// <param name="Level"></param>
        /// <returns></returns>
        public static int ATPPoint(int Level)
        {
            // Level 1 grants no ATP point; every other level grants exactly one.
            if (Level == 1)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        #endregion

        #region Attribute and level
        /// <summary>
        /// 全ステータスの平均値を求める方程式。
        /// </summary>
        /// <param name="character">キャラクター。</param>
        /// <returns></returns>
        public static float GetAttLevel(Calberix.core.Character character)
        {
            float average = 0;
            // Reads the precomputed AverageAttribute from MainCharacter (_Type 0) or Encounter
            // (_Type 1). Any other type gives 0.
            if (character._Type == 0)
            {
                average = (character as Calberix.core.MainCharacter).AverageAttribute;
            }
            else if (character._Type == 1)
            {
                average = (character as Calberix.core.Encounter).AverageAttribute;
            }

            return average;
        }

        /// <summary>
        /// 戦闘参加者のレベルの平均値を求める方程式。
        /// </summary>
        /// <param name="battlers"></param>
        /// <returns></returns>
        public static int GetAveragePartyLevel(List<Battler> battlers)
        {
            // Battlers of another _Type still count toward the divisor but add no level.
            int cumulativeLv = 0;
            int battleCount = 0;
            foreach (Battler b in battlers)
            {
                if (b.Character._Type == 0)
                {
                    Calberix.core.MainCharacter MC = b.Character as Calberix.core.MainCharacter;
                    cumulativeLv += MC.Level;
                }
                else if (b.Character._Type == 1)
                {
                    Calberix.core.Encounter SC = b.Character as Calberix.core.Encounter;
                    cumulativeLv += SC.Level;
                }

                battleCount++;
            }
            // cumulativeLv / battleCount is integer division, so the fraction is dropped before
            // RoundToInt. Levels 10 and 11 give 21 / 2 = 10.
            return Mathf.RoundToInt(cumulativeLv / battleCount);
        }

        #endregion

        #region Item Luck

        /// <summary>
        /// Adds each battler's loot luck. Two battlers with LUCK 10 and 20 give 2.75 + 5.25 = 8.
        /// </summary>
        public static float GetPartyLootLuck(Battler[] battlers)
        {
            float lootModifier = 0;
            for (int i = 0; i < battlers.Length; i++)
            {
                Battler b = battlers[i];
                lootModifier += GetCharacterLootLuck(b.Character);
            }
            return lootModifier;
        }

        public static float GetCharacterLootLuck(Calberix.core.Character character)
        {
            // A base of 0.25 plus 0.25 per LUCK point, so LUCK 10 gives 2.75.
            return 0.25f + ((character.GetAttribute(Calberix.core.Attribute.LUCK)) * 0.25f);
        }

        #endregion

        #region GaugeSpeedFormula

        /// <summary>
        /// ゲージスピードを計算する関数。AGIを元に、GaugeTypeによって計算することができる。
        /// </summary>
        public static void CalculateGauge(Battler battler, GaugeType type)
        {
            // The battler must hold a MainCharacter; its GetGaugeSpeed for the given type is
            // passed straight to ChangeGauge.
            Calberix.core.MainCharacter MC = battler.Character as Calberix.core.MainCharacter;
            battler.ChangeGauge(MC.GetGaugeSpeed(type));
        }
        #endregion

        #region INTERRUPT CALCULATION
        public static float CalculateInterrupt(Battler Attacker, Battler Defender)
        {
            float result = 0;
            float interruptResult = 0;
            float accEvaModifier = 0;
            float luckModifier = 0;
            float randModifier = 0;

            interruptResult = CalberixBackend.Instance.GetConstantValueFormula("TimedHitGoodInterrupt");
            // Unlike CalculateInterruptModifier, this uses the LUCK difference scaled by 0.8
            // rather than a ratio. Equal luck makes the first term 0.
            luckModifier = (Attacker.GetAttribute(Calberix.core.Attribute.LUCK) - Defender.GetAttribute(Calberix.core.Attribute.LUCK)) * 0.8f;
            accEvaModifier = GetAccRate(Attacker) / (GetEvaRate(Defender) * 10);
            randModifier = CalberixUtility.Random(-10f, 10f);

            // Attacker.TimedHit is read without a null check, so the attacker must have one. Only
            // the attacker's state is used.
            if (Attacker.TimedHit.AttackHitState == TimedHitState.Perfect)
            {
                interruptResult = CalberixBackend.Instance.GetConstantValueFormula("TimedHitPerfectInterrupt");
            }
            else if (Attacker.TimedHit.AttackHitState == TimedHitState.Miss)
            {
                interruptResult = CalberixBackend.Instance.GetConstantValueFormula("TimedHitPoorInterrupt");
            }

            // Here the timed-hit constant is added, with Perfect selecting the Perfect constant,
            // whereas CalculateInterruptModifier subtracts its constant.
            result = (luckModifier * accEvaModifier) + interruptResult + randModifier;

            return result;
        }
        #endregion

        #region Agro Calculation
        public static float CalculateFinalAgro(Battler battler, float baseAgro)
        {
            var result = 0f;

            // Adds AgroHP scaled by the share of health already lost, so a battler at full health
            // adds nothing beyond baseAgro.
            result = baseAgro + ((1 - (battler.Health.Value / battler.Health.MaxValue)) * AgroHP);

            return result;
        }
        #endregion
    }

}
