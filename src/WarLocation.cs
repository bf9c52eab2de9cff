/*
 * Maps each war location enum value to the level identifier string it is stored under. The first
 * eight values map to MW codes, and the two skirmish entries map to SK-RH codes.
 */
using UnityEngine;

public class WarLocation {
    public enum WarLocationName {
        Ostia,
        Dumville,
        MountainPassMain,
        Dumville2,
        Gorias,
        CrimsonMain1,
        CrimsonMain2,
        CrimsonMain3,
        RahasSkirmish1,
        RahasSkirmish2
    }

    // return the val name variable in each level on the excel
    public static string ReturnLocationName(WarLocationName w) {
        switch(w) {
            case WarLocationName.Ostia:
                return "MW-01";
            case WarLocationName.Dumville:
                return "MW-02";
            case WarLocationName.MountainPassMain:
                return "MW-03";
            case WarLocationName.Dumville2:
                return "MW-04";
            case WarLocationName.Gorias:
                return "MW-05";
            case WarLocationName.CrimsonMain1:
                return "MW-06";
            case WarLocationName.CrimsonMain2:
                return "MW-07";
            case WarLocationName.CrimsonMain3:
                return "MW-08";
            case WarLocationName.RahasSkirmish1:
                return "SK-RH-01";
            case WarLocationName.RahasSkirmish2:
                return "SK-RH-02";
        }

        // Reached only for values outside the named members, such as an integer cast to
        // WarLocationName; callers then get an empty string.
        return string.Empty;
    }
}
