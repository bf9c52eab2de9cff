/*
 * Extension methods that turn Element, Weapon.DamageType, FishType and Language values into
 * display text. Each method is a switch that maps an enum value to a fixed key and passes it to
 * CalberixBackend.Instance.GetLanguageData. Values with no case of their own fall to a default
 * branch.
 */
using UnityEngine;

public static class EnumExtension 
{
	/// <summary>
	/// Element.None and any value without a case both give the L_None text.
	/// </summary>
	public static string GetElementName(this Element curElement)
    {
        switch (curElement)
        {
            case Element.Fire:
                return CalberixBackend.Instance.GetLanguageData("L_Fire");
            case Element.Water:
                return CalberixBackend.Instance.GetLanguageData("L_Water");
            case Element.Air:
                return CalberixBackend.Instance.GetLanguageData("L_Air");
            case Element.Earth:
                return CalberixBackend.Instance.GetLanguageData("L_Earth"); ;
            // The enum member Lighting maps to the key L_Lightning, so the key and the member are
            // spelled differently.
            case Element.Lighting:
                return CalberixBackend.Instance.GetLanguageData("L_Lightning"); ;
            case Element.Light:
                return CalberixBackend.Instance.GetLanguageData("L_Light");
            case Element.Dark:
                return CalberixBackend.Instance.GetLanguageData("L_Dark"); 
            case Element.None:
            default:
                return CalberixBackend.Instance.GetLanguageData("L_None");
        }
    }

    /// <summary>
    /// DamageType.None and any unlisted value both resolve through the L_None key.
    /// </summary>
    public static string GetWeaponTypeName(this Weapon.DamageType curWeapon)
    {
        switch (curWeapon)
        {
            case Weapon.DamageType.Impact:
                return CalberixBackend.Instance.GetLanguageData("L_Impact");
            case Weapon.DamageType.Pierce:
                return CalberixBackend.Instance.GetLanguageData("L_Pierce");
            case Weapon.DamageType.Slash:
                return CalberixBackend.Instance.GetLanguageData("L_Slash");
            case Weapon.DamageType.None:
            default:
                return CalberixBackend.Instance.GetLanguageData("L_None");
        }
    }
    /// <summary>
    /// Only Legendary, Large, Medium and Small have keys here; any other FishType value gives the
    /// L_None text.
    /// </summary>
    public static string GetFishingFishType(this FishType curFish)
    {
        switch (curFish)
        {
            case FishType.Legendary:
                return CalberixBackend.Instance.GetLanguageData("L_Legendary");
            case FishType.Large:
                return CalberixBackend.Instance.GetLanguageData("L_Large");
            case FishType.Medium:
                return CalberixBackend.Instance.GetLanguageData("L_Medium");
            case FishType.Small:
                return CalberixBackend.Instance.GetLanguageData("L_Small");
            default:
                return CalberixBackend.Instance.GetLanguageData("L_None");
        }
    }

    /// <summary>
    /// The enum members GERMANY and POLAND use the keys L_German and L_Polish. Unlike the other
    /// methods, the default branch returns the literal "English" without a lookup, so an unlisted
    /// Language is never localized.
    /// </summary>
    public static string GetLanguageString(this Language lang)
    {
        switch (lang)
        {
            case Language.ENGLISH:
                return CalberixBackend.Instance.GetLanguageData("L_English");
            case Language.FRENCH:
                return CalberixBackend.Instance.GetLanguageData("L_French");
            case Language.GERMANY:
                return CalberixBackend.Instance.GetLanguageData("L_German");
            case Language.ITALIAN:
                return CalberixBackend.Instance.GetLanguageData("L_Italian");
            case Language.POLAND:
                return CalberixBackend.Instance.GetLanguageData("L_Polish");
            case Language.SPANISH:
                return CalberixBackend.Instance.GetLanguageData("L_Spanish");
            case Language.JAPANESE:
                return CalberixBackend.Instance.GetLanguageData("L_Japanese");

            case Language.KOREAN:
                return CalberixBackend.Instance.GetLanguageData("L_Korean");
            case Language.CHINESE:
                return CalberixBackend.Instance.GetLanguageData("L_Chinese");
            default:
                return "English";
        }
    }
}
