/*
 * An inspector cutscene event that starts a battle, and BattleAreaData, which maps each dungeon
 * area to its battle scene path for TransNonWorldToBattle.
 */
using UnityEngine;
using Calberix;
using Flux;

public class StartBattleFlux : InspectorCutsceneEvent {
    public string PartyId;
    public BattleAreaData.DungeonArea Area;
    public TransitionData TransData;

    public override void FireEvent()
    {
        // GetBattleAreaName is static, so the call below resolves through the type even though
        // this local variable has the same name.
        BattleAreaData BattleAreaData = new BattleAreaData();

        WwiseManager.Instance.StopAll();

        WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Battle_transition_wind);

        WorldSceneManager.TransNonWorldToBattle(BattleAreaData.GetBattleAreaName(Area), PartyId, TransData);
    }
}

public class BattleAreaData
{
    /// <summary>
    /// Unity serializes enum fields by integer value, so adding members anywhere but at the end
    /// shifts existing inspector choices.
    /// </summary>
    public enum DungeonArea
    {
       Rahas, 
        TelHarranColiseum,
        Dringrs,
        Dunabad,
        ArkworaDunabad,
        Ostia,
        Finnias,
        TrialPlace,
        Crimson,
        Altered,
        Gwenelle,
        UndergroundCave,
        AzgarothBoss,
        MountainPass,
        GwenelleMamoura,
        AzgarothFinal
    }

    /// <summary>
    /// Returns the scene path under "Battle/"; for example, TrialPlace gives "Battle/Arena Murias
    /// Dungeon". Every named member has a case, so the empty string is returned only for integer
    /// values outside the enum.
    /// </summary>
    public static string GetBattleAreaName(DungeonArea areaName)
    {
        switch (areaName)
        {
            case DungeonArea.Rahas:
                return "Battle/Arena Rahas Desert";
            case DungeonArea.TelHarranColiseum:
                return "Battle/Battle Coliseum";
            case DungeonArea.Dringrs:
                return "Battle/Arena Dringrs Keep";
            case DungeonArea.Dunabad:
                return "Battle/Arena Dunabad Cave";
                        case DungeonArea.ArkworaDunabad:
                return "Battle/Arena Dunabad Cave Arkwora";
            case DungeonArea.Ostia:
                return "Battle/Arena Ostia";
            case DungeonArea.Finnias:
                return "Battle/Arena Finnias";
            case DungeonArea.TrialPlace:
                return "Battle/Arena Murias Dungeon";
            case DungeonArea.Crimson:
                return "Battle/Arena Crimson";
            case DungeonArea.Altered:
                return "Battle/Arena Alter Dimension";
            case DungeonArea.Gwenelle:
                return "Battle/Arena Gwenelle";
            case DungeonArea.GwenelleMamoura:
                return "Battle/Arena Gwenelle Boss";
            case DungeonArea.UndergroundCave:
                return "Battle/Arena Underground Cave";
            case DungeonArea.AzgarothBoss:
                return "Battle/Arena Azgaroth";
            case DungeonArea.MountainPass:
                return "Battle/Arena Mountain Pass";
            case DungeonArea.AzgarothFinal:
                return "Battle/Arena Azgaroth Final";
        }

        return string.Empty;
    }
}
