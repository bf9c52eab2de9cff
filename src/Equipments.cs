/*
 * Holds a weapon or armor's name, description, picture and per-attribute values, loaded from an
 * equipment data record. The string overload of ChangeEquipment finds the record by ID, marks it
 * in achievement data, then hands it to the record overload. The record overload replaces every
 * field and rebuilds the attribute table. GetEquipmentAttribute reads that table, and GetName and
 * GetDescription pass the stored keys through the backend's language lookup.
 */
using System;
using System.Collections.Generic;
using Calberix.core;
using Attribute = Calberix.core.Attribute;
using UnityEngine;

[Serializable]
public class Equipments
{
    public string ID; //At the moment WEAPON or ARMOR
    public string Name; //Dapat sangat kecil kemungkinan untuk sama. So d jdikan primary key
    public string Description;
    public Sprite Picture;
    public Dictionary<Attribute, float> Attributes;

    #region public methods
    /// <summary>
    /// ID is not initialized here and stays null until ChangeEquipment runs.
    /// </summary>
    public Equipments()
    {
        this.Name = string.Empty;
        this.Description = string.Empty;
        this.Picture = null;
        this.Attributes = new Dictionary<Attribute, float>();
    }

    public void ChangeEquipment(string ID)
    {
        for (int equipds = 0; equipds < CalberixBackend.Instance.CalberixDatabase.EquipmentDatabase.Count; equipds++)
        {
            EquipmentDataModel dds = CalberixBackend.Instance.CalberixDatabase.EquipmentDatabase.Get(equipds);
            // Only the first matching record is applied. If nothing matches, the equipment and the
            // achievement data stay unchanged.
            if (CalberixUtility.CompareString(dds.ID, ID))
            {
                PartyManager.Instance.AchievementData.AddLegendaryWeaponCrafted(ID,true);
                ChangeEquipment(dds);
                return;
            }
        }
    }

    public void ChangeEquipment(EquipmentDataModel newEquipment)
    {
        this.ID = newEquipment.ID;
        this.Name = newEquipment.Name;
        this.Description = newEquipment.Description;
        this.Picture = newEquipment.Picture;
        // Clearing first means the old item's attributes never carry over. A record that lists the
        // same attribute twice makes Add throw.
        this.Attributes.Clear();
        for (int atteqpindex = 0; atteqpindex < newEquipment.Attributes.Count; atteqpindex++)
        {
            this.Attributes.Add(newEquipment.Attributes[atteqpindex].AttributeType, newEquipment.Attributes[atteqpindex].value);
        }
    }

    public float GetEquipmentAttribute(global::Calberix.core.Attribute attribute)
    {

        float atPower = 0;
        // TryGetValue leaves 0 for an attribute this equipment does not have, so missing
        // attributes contribute nothing.
        Attributes.TryGetValue(attribute, out atPower);
        return atPower;

    }
        public string GetName()
    {
        // Name is a language key, and the display text comes from the backend lookup.
        return CalberixBackend.Instance.GetLanguageData(Name, true);
    }

        public string GetDescription()
    {
        return CalberixBackend.Instance.GetLanguageData(Description,true);
    }
    #endregion
}
