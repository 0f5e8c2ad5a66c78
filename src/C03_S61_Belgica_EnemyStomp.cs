public partial class RMScript : RandomMap
{
    /// <summary>
    /// Morning through evening are pinned to 0–3, so casts from stored integers keep these meanings
    /// even if members are added or reordered.
    /// </summary>
    public enum timeOfDay
    {
        eTimeOfDayMorning = 0,
        eTimeOfDayNoon = 1,
        eTimeOfDayAfternoon = 2,
        eTimeOfDayEvening = 3,
        eTimeOfDayRandom = 4,
        /// <summary>
        /// Its value 5 equals the number of members before it, including eTimeOfDayRandom.
        /// </summary>
        eNumTimesOfDay = 5
    }

    /// <summary>
    /// Without explicit values, C# numbers members from 0 in declaration order, so eOasisMapType is
    /// 0 and eRandomMapType is 42; inserting or reordering members shifts every later value.
    /// </summary>
    public enum mapLoaderMapTypes
    {
        eOasisMapType,
        eCoastalMapType,
        eBlackForestMapType,
        eEqualFootingMapType,
        eBigIslandMapType,
        eDuelingIslandsMapType,
        eTreasureIslandMapType,
        eShelteredPassMapType,
        eMountainCrossingMapType,
        eKingOfTheHillMapType,
        eBanditCanyonMapType,
        eArabiaMapType,
        eWoodlandMazeMapType,
        eWetlandsMapType,
        eFertileValleyMapType,
        eGoldRushMapType,
        eNoMansLandMapType,
        eResourceWarMapType,
        eSwampPassMapType,
        eHighlandsMapType,
        eGreatLakeMapType,
        eMarshlandsMapType,
        ePersianQuarriesMapType,
        eWildwoodsMapType,
        eBabylonianBasinMapType,
        eSavannahMapType,
        eNewInlandMapType,
        eTwizzletopMountainMapType,
        eLowlandGrovesMapType,
        eWateringHoleMapType,
        eGhostLakeMapType,
        eTundraMapType,
        eAcropolisMapType,
        eBanditHideoutMapType,
        eCampLagoonMapType,
        eFourLakesMapType,
        eHillFortMapType,
        eOverpassMapType,
        eRiverNileMapType,
        eSpiralValleyMapType,
        eTeutoburgForestMapType,
        eGrasslandsMapType,
        eRandomMapType
    }

    /// <summary>
    /// Implicit values are 0, 1 and 2 in declaration order.
    /// </summary>
    public enum mapLoaderGameModeTypes
    {
        eSkirmishHall,
        eUnrankedPvP,
        eRankedPvP
    }

    public enum ePlayerFormations
    {
        eDefaultCircleSpawn,
        eKingsVassalsNorthToSouth
    }

    /// <summary>
    /// eMaxMine is the only member, so it is 0, the type's default.
    /// </summary>
    public enum mapMineSizes
    {
        eMaxMine
    }

    public enum MiscTechType
    {
        TechARM
    }

    /// <summary>
    /// Only 2 is named; default(ResearchTechStatus) is 0, which matches no member.
    /// </summary>
    public enum ResearchTechStatus
    {
        ResearchAchieved = 2
    }
}
