/*
 * Shows a blueprint's result equipment when an InspectEnhanceRecipeEvent arrives: its name, level
 * label and colour, picture, description, ingredient list and a stat comparison. OnEnable resolves
 * fonts through CalberixBackend and subscribes the handler, and OnDisable unsubscribes it. The
 * handler stores the blueprint in _SelectedBlueprint before calling UpdateAttribute, which reads
 * that field, so the assignment has to come first. UpdateAttribute compares the owning character's
 * current stats with the values they would take if the new equipment's attribute replaced what the
 * character's equipment now gives. SetArrow turns the sign of that change into an arrow direction
 * and colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Calberix.core;

public class InspectEnhanceRecipeHandler : MonoBehaviour
{
    /// <summary>
    /// One stat row: the Attribute it shows, the text for the current value, an optional text for
    /// the projected value and an optional arrow. When SimulateValueText is null, ValueText shows
    /// the projected value instead.
    /// </summary>
    [System.Serializable]
    public class ObjectAttribute
    {
        public Attribute Attribute;
        public Text ValueText;
        public Text SimulateValueText;
        public Image SimulateArrow;
    }

    [SerializeField] GameObject DetailHolder;
    [SerializeField] Text NameText;
    [SerializeField] Image RecipeImage;
    [SerializeField] Text DescriptionText;
    [SerializeField] Text LevelRecipeText;
    /// <summary>
    /// Indexed by blueprint level; it must hold at least one colour, or the level lookup indexes an
    /// empty array.
    /// </summary>
    [SerializeField] Color[] LevelColor;
    /// <summary>
    /// Sets the z rotation SetArrow uses: when true a gain uses 0 degrees and a loss 180, when
    /// false the reverse.
    /// </summary>
    [Header("Set whether arrow image is facing up")]
    [SerializeField] bool IsArrowDefaultTop = false;
    [SerializeField] Color DefaultColor = new Color(0, 0, 0);
    [SerializeField] Color ProfitColor = new Color(0, 0, 1);
    [SerializeField] Color DefisitColor = new Color(1, 0, 0);
    /// <summary>
    /// UpdateAttribute refreshes each entry in list order.
    /// </summary>
    [SerializeField] List<ObjectAttribute> ObjectAttributes;
    /// <summary>
    /// Ingredient slots. UpdateRecipes fills one slot per required item, up to the array length.
    /// </summary>
    [SerializeField] RecipeItemHandler[] RecipeItemHandler;

    /// <summary>
    /// Set by the inspect handler and read by UpdateAttribute to find the owning character; null
    /// while nothing is shown.
    /// </summary>
    private BluePrint _SelectedBlueprint;

    /// <summary>
    /// Fonts are resolved on each enable before subscribing; each subscription here is paired with
    /// one removal in OnDisable.
    /// </summary>
    void OnEnable()
    {
        if(NameText)
		{
			NameText.font = CalberixBackend.Instance.FindFont(NameText.font);
		}

        if(DescriptionText)
		{
			DescriptionText.font = CalberixBackend.Instance.FindFont(DescriptionText.font);
		}

        if(LevelRecipeText)
		{
			LevelRecipeText.font = CalberixBackend.Instance.FindFont(LevelRecipeText.font);
		}

        EventManager.Instance.AddListener<InspectEnhanceRecipeEvent>(InspectEquipmentRecipeHandler);
    }
    void OnDisable()
    {
        // Checked because the manager instance may be missing or destroyed by the time this object
        // is disabled.
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<InspectEnhanceRecipeEvent>(InspectEquipmentRecipeHandler);
        }
    }

    void Start()
    {
        
    }

    void InspectEquipmentRecipeHandler(InspectEnhanceRecipeEvent e)
	{
        // A hide request or any missing piece hides the panel and clears the selection, so no
        // stale blueprint stays behind for UpdateAttribute.
        if(e.Blueprint == null || e.Equip == null || e.IsShown == false)
		{
            if (DetailHolder)
            {
                DetailHolder.SetActive(false);
            }
            
            _SelectedBlueprint = null;
            return;
		}
        if (e.Blueprint == null)
        {
            _SelectedBlueprint = CalberixBackend.Instance.GetBlueprintByResultItem(e.Equip.ID);
        }
        else
        {
            _SelectedBlueprint = e.Blueprint;
        }


        if(DetailHolder)
		{
            DetailHolder.SetActive(true);
		}

        if(NameText)
		{
            NameText.text = e.Equip.GetName().ToLower();
        }

        if (LevelRecipeText)
        {
            // The label comes from the language table under "BPLevel" plus the level, e.g.
            // "BPLevel2" for level 2.
            LevelRecipeText.text = CalberixBackend.Instance.GetLanguageData("BPLevel" + e.Blueprint.Level, true).ToLower();

            Color color;
            // Blueprint levels are treated as 1-based here: level 1 uses LevelColor[0]. With 4
            // colours, level 7 falls back to LevelColor[3], and a level below 1 to LevelColor[0].
            if (e.Blueprint.Level > LevelColor.Length)
            {
                color = LevelColor[LevelColor.Length - 1];
            }
            else if (e.Blueprint.Level < 1)
            {
                color = LevelColor[0];
            }
            else
            {
                color = LevelColor[e.Blueprint.Level - 1];
            }

            LevelRecipeText.color = color;
        }

        if (RecipeImage)
        {
            RecipeImage.sprite = e.Equip.Picture;
        }

        if(DescriptionText)
		{
            DescriptionText.text = e.Equip.GetDescription();
        }

        // UpdateAttribute must run after _SelectedBlueprint is assigned above, because it reads
        // that field rather than the event.
        UpdateAttribute(e.Equip);
        // CreateAmount multiplies every ingredient amount shown.
        UpdateRecipes(_SelectedBlueprint, e.CreateAmount);
    }

    /// <summary>
    /// Example: three RequiredItems and five slots show items in slots 0 to 2 and hide slots 3 and
    /// 4. Each amount is createAmount times the per-unit amount, so 2 crafts of an item needing 4
    /// show 8.
    /// </summary>
    void UpdateRecipes(BluePrint blueprint, int createAmount)
	{
        for(int i = 0; i < RecipeItemHandler.Length; i++)
		{
			if(i < blueprint.RequiredItems.Count)
			{
                RecipeItemHandler[i].SetThis(true);
                RecipeItemHandler[i].SetItem(CalberixBackend.Instance.ItemData[blueprint.RequiredItems[i].AllItemID], createAmount * blueprint.RequiredItems[i].Amount);
            }
			else
			{
                RecipeItemHandler[i].SetThis(false);
			}
		}
	}

    /// <summary>
    /// Returns without touching the rows when there is no selected blueprint or PartyManager finds
    /// no character for its CharacterID, so the rows keep whatever they showed before.
    /// </summary>
    void UpdateAttribute(EquipmentDataModel equip)
    {
        if(_SelectedBlueprint == null)
		{
            return;
		}

        var character = PartyManager.Instance.GetCharacter(_SelectedBlueprint.CharacterID);
		if(character == null)
		{
            return;
		}

        // The value this returns for an attribute is subtracted from the projection below.
        var equipments = character.Equipment();

        foreach(ObjectAttribute oa in ObjectAttributes)
		{
            // Attributes the switch does not handle keep a base of 0.
            var baseVal = 0f;
            switch(oa.Attribute)
			{
                case Attribute.Health:
                    baseVal = character.Health.MaxValue;
                    break;
                case Attribute.PhysicalAttack:
                    baseVal = Calberix.battle.Formula.CalculateTotalDamage(character);
                    break;
                case Attribute.PhysicalDefense:
                    baseVal = Calberix.battle.Formula.CalculatePhysicalDefense(character);
                    break;
                case Attribute.MagicAttack:
                    baseVal = Calberix.battle.Formula.CalculateINTMagicDamage(character);
                    break;
                case Attribute.MagicDefense:
                    baseVal = Calberix.battle.Formula.CalculateMagicDefense(character);
                    break;
                case Attribute.EvasionRate:
                    baseVal = (float)Calberix.battle.Formula.GetEvaRate(character);
                    break;
                case Attribute.CriticalRate:
                    baseVal = (float)Calberix.battle.Formula.GetCritRate(character);
                    break;
                case Attribute.Accuracy:
                    baseVal = (float)Calberix.battle.Formula.GetAccRate(character);
                    break;
            }

            var valAttr = equip.Attributes.Find(x => x.AttributeType == oa.Attribute);
            // Projected value = current stat + the new item's value for this attribute (0 if it
            // has none) − the value from the character's equipment. Example: base 120, new item
            // 30, equipped 20 gives 130, a gain of 10.
            float dif = baseVal + ((valAttr != null ? valAttr.value : 0) - equipments.GetEquipmentAttribute(oa.Attribute));
            
            if(oa.SimulateValueText != null)
            {
                // The "#,#.##" pattern adds group separators and up to two decimals; with this
                // pattern a value of zero formats as an empty string.
                oa.ValueText.text = baseVal.ToString("#,#.##");
                oa.SimulateValueText.text = dif.ToString("#,#.##");
                // A rise shows the projected text in ProfitColor with the arrow pointing up; a
                // drop uses DefisitColor and points it down.
                if (dif > baseVal)
                {
                    oa.SimulateValueText.gameObject.SetActive(true);
                    oa.SimulateValueText.color = ProfitColor;

                    if(oa.SimulateArrow)
                    {
                        SetArrow(oa.SimulateArrow, true);
                    }
                }
                else if (dif < baseVal)
                {
                    oa.SimulateValueText.gameObject.SetActive(true);
                    oa.SimulateValueText.color = DefisitColor;

                    if (oa.SimulateArrow)
                    {
                        SetArrow(oa.SimulateArrow, false);
                    }
                }
                else
                {
                    // With no change the projected text and the arrow are hidden.
                    oa.SimulateValueText.gameObject.SetActive(false);
                    oa.SimulateValueText.color = DefaultColor;
                    if (oa.SimulateArrow)
                    {
                        oa.SimulateArrow.gameObject.SetActive(false);
                    }
                }
                
            }
			else
			{
                // Without a separate projected text, ValueText alone shows the projected value,
                // and its colour shows the direction.
                oa.ValueText.text = dif.ToString("#,#.##");
                if (dif > baseVal)
                {
                    oa.ValueText.color = ProfitColor;
                    if (oa.SimulateArrow)
                    {
                        SetArrow(oa.SimulateArrow, true);
                    }
                }
                else if (dif < baseVal)
                {
                    oa.ValueText.color = DefisitColor;
                    if (oa.SimulateArrow)
                    {
                        SetArrow(oa.SimulateArrow, false);
                    }
                }
                else
                {
                    oa.ValueText.color = DefaultColor;
                    if (oa.SimulateArrow)
                    {
                        oa.SimulateArrow.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Colours the arrow and points it up for a gain or down for a loss. If the arrow bobs with
    /// PingPongMoveOverTime, it also sets the sign of the motion offset to match. Only the z Euler
    /// angle is replaced; x and y of the current rotation are kept.
    /// </summary>
    void SetArrow(Image arrow, bool isProfit)
	{
        Quaternion oldVal = arrow.transform.rotation;

        if(arrow.GetComponent<PingPongMoveOverTime>() != null)
		{
            Vector3 newPos = arrow.GetComponent<PingPongMoveOverTime>().AddLocalPosition;
            if(isProfit)
			{
                // For a gain the y offset is made positive, e.g. -5 becomes 5; for a loss it is
                // made negative. A zero offset stays zero.
                newPos.y = (newPos.y > 0 ? newPos.y : -1 * newPos.y);
            }
			else
			{
                newPos.y = ((newPos.y < 0) ? newPos.y : -1 * newPos.y);
            }
            arrow.GetComponent<PingPongMoveOverTime>().AddLocalPosition = newPos;

            // Turning the object off and on re-runs its components' OnDisable and OnEnable
            // callbacks after the offset change.
            arrow.gameObject.SetActive(false);
            arrow.gameObject.SetActive(true);
        }

        Vector3 euler = oldVal.eulerAngles;
        if (isProfit)
        {
            if(IsArrowDefaultTop)
			{
                euler.z = 0f;
            }
			else
			{
                euler.z = 180f;
            }
            arrow.color = ProfitColor;
        }
        else
        {
            if(IsArrowDefaultTop)
			{
                euler.z = 180f;
            }
			else
			{
                euler.z = 0f;
            }
            arrow.color = DefisitColor;
        }
        oldVal.eulerAngles = euler;
        arrow.transform.rotation = oldVal;
        // The arrow is left active; the no-change branches in UpdateAttribute hide it without
        // calling here.
        arrow.gameObject.SetActive(true);
    }
}
