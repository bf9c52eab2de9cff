using System;
using System.Collections.Generic;

namespace Calberix.War
{
    /// <summary>
    /// A general's arcana as used on the war grid, built from its database entry. Name and
    /// Description are language keys.
    /// </summary>
    [Serializable]
    public class WarArcana
    {
        public string ID;
        public string Name;
        public string Description;
        public int TargetRange;
        public int AreaRange;
        public float DamageModifier;
        public bool StraightRangeOnly;
        public bool TargetFriendly;
        public string ParticleName;
        public List<WarArcanaEffect> Effects;

        /// <summary>
        /// Each effect is copied, so changing an effect of this arcana leaves the database entry
        /// as it is.
        /// </summary>
        public WarArcana(WarArcanaDataModel model)
        {
            ID = model.ID;
            Name = model.Name;
            Description = model.Description;
            TargetRange = model.TargetRange;
            AreaRange = model.AreaRange;
            DamageModifier = model.DamageModifier;
            StraightRangeOnly = model.StraightRangeOnly;
            TargetFriendly = model.TargetFriendly;
            ParticleName = model.ParticleName;
            Effects = new List<WarArcanaEffect>();
            if (model.ArcanaEffects != null)
            {
                for (int i = 0; i < model.ArcanaEffects.Count; i++)
                {
                    Effects.Add(new WarArcanaEffect(model.ArcanaEffects[i]));
                }
            }
        }

        public string GetArcanaName()
        {
            return CalberixBackend.Instance.GetLanguageData(Name, true);
        }

        public string GetArcanaDescription()
        {
            return CalberixBackend.Instance.GetLanguageData(Description, true);
        }
    }
}
