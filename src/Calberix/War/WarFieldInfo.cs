/*
 * Shows a character's STR, DEF and AGI and animates them toward the values the character would
 * have on another grid. InitStatsToCharacter records base values (b*) and current values (c*).
 * SetTargetStats computes targets (t*) from the grid's modifier and restarts the animation from
 * the numbers on screen. Update then lerps the shown numbers, enlarges fields that are changing
 * and colours each one blue above base, red below base or white at base, finishing after 0.35
 * seconds.
 */
using UnityEngine;
using Calberix.core;
using UnityEngine.UI;

namespace Calberix.War
{
    public class WarFieldInfo : MonoBehaviour
    {
        public Text strText, defText, agiText, fieldText;

        private bool isUpdating = false, fontSet=false;

        /// <summary>
        /// The b* fields hold base attributes, str/def/agi hold the start of the current animation,
        /// t* hold its targets and c* hold the values on screen.
        /// </summary>
        private int str, def, agi, tstr, tdef, tagi, bstr, bdef, bagi, cstr, cdef, cagi;
        private float progress = 0;

        public void InitStatsToCharacter(WarCharacter wc)
        {
            // Stops any running animation, so an earlier target does not overwrite the numbers set
            // here.
            isUpdating = false;
            bstr = (int)wc.Attributes[WarAttribute.STR];
            bdef = (int)wc.Attributes[WarAttribute.DEF];
            bagi = (int)wc.Attributes[WarAttribute.AGI];

            // The shown value is attribute plus change; for example, a STR attribute of 40 with a
            // change of 6 shows 46.
            str = (int)wc.Attributes[WarAttribute.STR] + (int)wc.AttributeChanges[WarAttribute.STR];
            def = (int)wc.Attributes[WarAttribute.DEF] + (int)wc.AttributeChanges[WarAttribute.DEF];
            agi = (int)wc.Attributes[WarAttribute.AGI] + (int)wc.AttributeChanges[WarAttribute.AGI];

            cstr = str;
            cdef = def;
            cagi = agi;

            strText.text = str.ToString();
            defText.text = def.ToString();
            agiText.text = agi.ToString();

            // The colour follows only the sign of the current field modifier and is the same for
            // all three stats.
            if (wc.FieldStatModifier > 0)
            {

                strText.color = WarColorReference.Instance.Blue;
                defText.color = WarColorReference.Instance.Blue;
                agiText.color = WarColorReference.Instance.Blue;
            }
            else if (wc.FieldStatModifier < 0)
            {

                strText.color = WarColorReference.Instance.Red;
                defText.color = WarColorReference.Instance.Red;
                agiText.color = WarColorReference.Instance.Red;
            }
            else
            {
                strText.color = Color.white;
                defText.color = Color.white;
                agiText.color = Color.white;
            }

        }

        public void ClearStats()
        {
            strText.text = "-";
            defText.text = "-";
            agiText.text = "-";

            strText.color = Color.white;
            defText.color = Color.white;
            agiText.color = Color.white;
        }

        //To not split updates across frame, target stats are decided first, then lerped across several frames
        public void SetTargetStats(WarCharacter character, Grid grid)
        {            
            float statMod = WarInfo.GridController.GetStatModifier(character, grid);

            // The animation starts from the numbers on screen, so a new target set mid-animation
            // continues from where the last one stopped.
            str = cstr;
            def = cdef;
            agi = cagi;

            // The target is base + rounded(grid modifier × base) + the attribute change minus the
            // current field's share. If GetSTR gives 100, the change is 15 and FieldStatModifier
            // is 0.1, strchange is 15 - 10 = 5; on a grid with modifier 0.2, tstr = 20 + 5 + 100 =
            // 125.
            int strchange = character.GetAttributeChange(WarAttribute.STR) - Mathf.RoundToInt(character.FieldStatModifier * character.GetSTR());
            int defchange = character.GetAttributeChange(WarAttribute.DEF) - Mathf.RoundToInt(character.FieldStatModifier * character.GetDEF());
            int agichange = character.GetAttributeChange(WarAttribute.AGI) - Mathf.RoundToInt(character.FieldStatModifier * character.GetAGI());


            tstr = Mathf.RoundToInt(statMod * character.GetSTR()) + strchange + character.GetSTR();
            tdef = Mathf.RoundToInt(statMod * character.GetDEF()) + defchange + character.GetDEF() ;
            tagi = Mathf.RoundToInt(statMod * character.GetAGI()) + agichange + character.GetAGI();

            // A change in any of STR, DEF or AGI starts an animation.
            if (str != tstr || def != tdef || agi != tagi)
            {
                progress = 0;
                isUpdating = true;
            }
            else
            {
                //Reset Scale
                agiText.rectTransform.localScale = new Vector2(1, 1);
            }
        }

       
        public void SetFieldName(string fieldName)
        {
            if(fontSet==false)
            {
                fieldText.font = CalberixBackend.Instance.FindFont(fieldText.font, true);
                fontSet = true;
            }
            fieldText.text = fieldName;
        }

        private void Update()
        {
            if (isUpdating)
            {
                // Lerp reaches the target when progress*3 hits 1, about 0.33 seconds in; the
                // animation stops at 0.35, so the last frame already shows the target.
                progress += Time.deltaTime;

                // A field is enlarged to 1.2 while its shown value differs from the target, in
                // either direction, and returns to scale 1 when the animation ends.
                if (tstr > cstr)
                {
                    strText.rectTransform.localScale = new Vector2(1.2f, 1.2f);
                }
                else if (tstr < cstr)
                {
                    strText.rectTransform.localScale = new Vector2(1.2f, 1.2f);
                }

                // The colour is chosen from the value shown on the previous frame, before this
                // frame's lerp step.
                if(cstr>bstr)
                {
                    strText.color = WarColorReference.Instance.Blue;
                }
                else if (cstr < bstr)
                {
                    strText.color = WarColorReference.Instance.Red;
                }
                else
                {
                    strText.color = Color.white;
                }

                cstr = Mathf.RoundToInt(Mathf.Lerp(str, tstr, progress*3));
                strText.text = cstr.ToString();

                // -- def

                if (tdef > cdef)
                {
                    defText.rectTransform.localScale = new Vector2(1.2f, 1.2f);
                }
                else if (tdef < cdef)
                {
                    defText.rectTransform.localScale = new Vector2(1.2f, 1.2f);
                }

                if (cdef > bdef)
                {
                    defText.color = WarColorReference.Instance.Blue;
                }
                else if (cdef < bdef)
                {
                    defText.color = WarColorReference.Instance.Red;
                }
                else
                {
                    defText.color = Color.white;
                }

                cdef = Mathf.RoundToInt(Mathf.Lerp(def, tdef, progress*3));
                defText.text = cdef.ToString();

                // -- AGI
                if (tagi > cagi)
                {
                    agiText.rectTransform.localScale = new Vector2(1.2f, 1.2f);
                }
                else if (tagi < cagi)
                {
                    agiText.rectTransform.localScale = new Vector2(1.2f, 1.2f);
                }

                if (cagi > bagi)
                {
                    agiText.color = WarColorReference.Instance.Blue;
                }
                else if (cagi < bagi)
                {
                    agiText.color = WarColorReference.Instance.Red;
                }
                else
                {
                    agiText.color = Color.white;
                }

                cagi = Mathf.RoundToInt(Mathf.Lerp(agi, tagi, progress*3));
                agiText.text = cagi.ToString();

                if (progress >= 0.35f)
                {
                    strText.rectTransform.localScale = new Vector2(1f, 1f);
                    defText.rectTransform.localScale = new Vector2(1f, 1f);
                    agiText.rectTransform.localScale = new Vector2(1f, 1f);

                    isUpdating = false;
                }
            }
        }
    }
}
