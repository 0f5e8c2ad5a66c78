/*
 * Builds the shared parts of a random map: a terrain picker with per-region animals, the area
 * classes and distance constraints, player positions, starting groupings, per-player and
 * per-quadrant resources, forests, lakes, cliffs and nuggets, plus nugget-guardian tier tracking,
 * an armory tech look-up and thin trigger wrappers. GetRandomTerrain sets selectedData and the
 * picked forest, cliff, water, mix and animal fields that createMapConstraints and the placement
 * helpers read, so it must run first. createRandomMapClasses must come before
 * createMapConstraints, and both must come before any placement that uses the m-prefixed
 * constraints. Most object helpers funnel into placeObjects, where a negative x switches from a
 * ring around a point to placement anywhere. UtilsGT_PreInit stores the tier that UtilsGT_Init
 * reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// These are the keys of cAnimalTable. A terrain's region picks its animals and decides whether the
/// snow filter in GetRandomTerrain drops it.
/// </summary>
public enum TerrainPickerRegionType
{
    Temperate,
    Desert,
    Tropical,
    Snow
}

/// <summary>
/// One terrain of the terrain picker: its base mix and the forest, tree, cliff and water that go with it.
/// </summary>
public class TerrainData
{
    public string Name;
    public TerrainPickerRegionType Region;
    public string BaseMix;
    public string ForestType;
    public string TreeType;
    public string CliffType;
    public string WaterType;

    public TerrainData(string name, TerrainPickerRegionType region, string baseMix, string forestType, string treeType, string cliffType, string waterType)
    {
        Name = name;
        Region = region;
        BaseMix = baseMix;
        ForestType = forestType;
        TreeType = treeType;
        CliffType = cliffType;
        WaterType = waterType;
    }
}

/// <summary>
/// The animals of a region of the terrain picker, with the suggested herd sizes.
/// </summary>
public class AnimalCollective
{
    public string Huntable;
    public int HuntableNum;
    public string Predator;
    public int PredatorNum;
    public string Herdable;

    public AnimalCollective(string huntable, int huntableNum, string predator, int predatorNum, string herdable)
    {
        Huntable = huntable;
        HuntableNum = huntableNum;
        Predator = predator;
        PredatorNum = predatorNum;
        Herdable = herdable;
    }
}

public class ExternalObjectSet
{
    public Dictionary<string, ObjectDef> ObjectList;
    public Dictionary<string, Grouping> GroupingList;
}

/// <summary>
/// Pairs one research tech with its kind. UtilsCH_GetAllResearchTechsByType builds these and
/// filters them by Type.
/// </summary>
public class MiscTechInfo
{
    public RMScript.MiscTechType Type;
    public int TechID;

    public MiscTechInfo(RMScript.MiscTechType type, int techID)
    {
        Type = type;
        TechID = techID;
    }
}

public class FactoryTechInfo
{
}

public class UnitTechInfo
{
}

public class MilestoneTechInfo
{
}

/// <summary>
/// The map building that the map variants share, the terrain picker, the player-tier (GT)
/// tracking, the research tech look-up and the trigger helpers.
/// </summary>
public partial class RMScript : RandomMap
{
    /// <summary>
    /// Keyed by player area name ("Player1", "Player2", ...). placeStartingGroupings sets each
    /// entry to a fresh list holding only the quest-target spacing constraint, replacing any
    /// earlier list.
    /// </summary>
    Dictionary<string, List<Constraint>> mQuestTargetConstraints = new Dictionary<string, List<Constraint>>();
    /// <summary>
    /// Maps an area name to its place-at-centre flag. A later call for the same area overwrites the
    /// earlier value.
    /// </summary>
    Dictionary<string, bool> mQuestTargetPlaceAtCenter = new Dictionary<string, bool>();

    /// <summary>
    /// GetRandomTerrain copies these from selectedData and animalList, and they stay null or zero
    /// until it runs. The cliff, huntable and deer-constraint code reads them.
    /// </summary>
    string forestType;
    string cliffType;
    string waterType;
    string baseMix;
    string huntableType;
    int suggestedHuntableNum;
    int suggestedPredatorNum;

    /// <summary>
    /// The tile count handed to CreatePlayerAreas for every player area.
    /// </summary>
    const int cPlayerAreaTiles = 250;
    /// <summary>
    /// Parallel to cNuggetsPerPlayer by index. With 3 non-spectator players, GenerateNuggets places
    /// 6 Easy, 3 Medium, 3 Hard and, when asked, 3 Moose.
    /// </summary>
    static readonly string[] cNuggetDifficulties = new string[] { "Easy", "Medium", "Hard", "Moose" };
    static readonly int[] cNuggetsPerPlayer = new int[] { 2, 1, 1, 1 };

    /// <summary>
    /// The first GetRandomTerrain call copies this into terrainList by name, so names must stay
    /// unique or a later entry replaces an earlier one. Norse Tundra is the only Snow entry, so
    /// allowSnow false leaves eight choices.
    /// </summary>
    static readonly TerrainData[] cTerrainTable = new TerrainData[]
    {
        new TerrainData("Persian Rock", TerrainPickerRegionType.Desert, "persian_rock_mix", "Persian Palm Forest", "Persian Palm", "Persian Cliff", "Persian Oasis Water"),
        new TerrainData("Egyptian Sand", TerrainPickerRegionType.Desert, "egyptian_sand_mix", "Egyptian Palm Forest", "Egyptian Palm", "Egyptian Cliff", "Nile Water"),
        new TerrainData("Roman Inland", TerrainPickerRegionType.Temperate, "roman_inland_mix", "Roman Pine Forest", "Roman Pine", "Roman Cliff", "Roman Lake Water"),
        new TerrainData("Egyptian Rock", TerrainPickerRegionType.Desert, "egyptian_rock_mix", "Egyptian Palm Forest", "Egyptian Palm", "Egyptian Cliff", "Nile Water"),
        new TerrainData("Meso Valley", TerrainPickerRegionType.Tropical, "meso_valley_mix", "Meso Jungle Forest", "Meso Jungle Tree", "Meso Cliff", "Meso River Water"),
        new TerrainData("Persian Valley", TerrainPickerRegionType.Temperate, "persian_valley_mix", "Persian Oak Forest", "Persian Oak", "Persian Cliff", "Persian Lake Water"),
        new TerrainData("Indian Marsh", TerrainPickerRegionType.Tropical, "indian_marsh_mix", "Indian Mangrove Forest", "Indian Mangrove", "Indian Cliff", "Indian Marsh Water"),
        new TerrainData("Greek Grass", TerrainPickerRegionType.Temperate, "greek_grass_mix", "Greek Oak Forest", "Greek Oak", "Greek Cliff", "Greek Lake Water"),
        new TerrainData("Norse Tundra", TerrainPickerRegionType.Snow, "norse_tundra_mix", "Norse Snow Pine Forest", "Norse Snow Pine", "Norse Cliff", "Norse Icy Water")
    };

    /// <summary>
    /// There is one entry for each region, so animalList[selectedData.Region] resolves for every
    /// terrain in cTerrainTable. A new region needs an entry here.
    /// </summary>
    static readonly Dictionary<TerrainPickerRegionType, AnimalCollective> cAnimalTable = new Dictionary<TerrainPickerRegionType, AnimalCollective>
    {
        { TerrainPickerRegionType.Temperate, new AnimalCollective("Deer", 5, "Wolf", 2, "Boar") },
        { TerrainPickerRegionType.Desert, new AnimalCollective("Gazelle", 6, "Lion", 2, "Camel") },
        { TerrainPickerRegionType.Tropical, new AnimalCollective("Zebra", 4, "Tiger", 1, "Elephant") },
        { TerrainPickerRegionType.Snow, new AnimalCollective("Caribou", 5, "Bear", 1, "Aurochs") }
    };

    // The armory techs of each civ, in the civ order of m_TechData_Start.
    static readonly int[][] cArmoryTechs = new int[][]
    {
        new int[] { 301, 302, 303, 304 },
        new int[] { 340, 341, 342, 343 },
        new int[] { 790, 791, 792 },
        new int[] { 840, 841, 842, 843 },
        new int[] { 1930, 1931, 1932, 1933 },
        new int[] { 1430, 1431, 1432 },
        new int[] { 1590, 1591, 1592, 1593 },
        new int[] { 2380, 2381, 2382, 2383 }
    };

    /// <summary>
    /// The map's sizes, small to huge, from its base sizes scaled for the largest team, as Arabia's.
    /// </summary>
    void setMapSizeArray(int maxTeam, int baseSmall, int baseMedium, int baseLarge, int baseHuge,
        float scaleTeamOfOne, float scaleTeamOfTwo, float scaleTeamOfThree, float scaleTeamOfFour)
    {
        // Team sizes outside 1 to 4 keep a scale of 1, so the base sizes pass through unchanged.
        float teamScale = 1f;
        switch (maxTeam)
        {
            case 1:
                teamScale = scaleTeamOfOne;
                break;
            case 2:
                teamScale = scaleTeamOfTwo;
                break;
            case 3:
                teamScale = scaleTeamOfThree;
                break;
            case 4:
                teamScale = scaleTeamOfFour;
                break;
        }

        // Each size is truncated, not rounded: a base of 201 at scale 1.1 gives 221.1 and so 221.
        mapSizeArray = new int[] {
            (int)(baseSmall*teamScale), (int)(baseMedium*teamScale),
            (int)(baseLarge*teamScale), (int)(baseHuge*teamScale) };
    }

    void createRandomMapClasses()
    {
        // Must run before createMapConstraints and the placement helpers, which pass these class
        // fields to constraints and objects.
        mClassPlayer = new Class("player");
        mClassCliff = new Class("cliff");
        mClassForest = new Class("forest");
        mQuestTargetClass = new Class("quest target");
        mClassHill = new Class("hill");
        mClassLake = new Class("lake");
        mClassMineCluster = new Class("mine cluster");
        mClassDangerousAndHerdable = new Class("dangerous and herdable");
    }

    void createMapConstraints(float avoidForestDist, float avoidHillDist, float berryVsForestDist, float bigForestVsBigForestDist,
        float cliffAvoidWaterDist, float dangerousVsDangerousDist, float dangerousVsForestDist, float deerPlayerGroupingDist,
        float deerVsDeerDist, float farPlayerConstraintDist, float fishVsFishDist, float forestAvoidWaterDist,
        float forestPlayerGroupingDist, float forestVsForestDist, float goldVsGoldDist, float playerConstraintDist,
        float predatorVsForestDist, float predatorVsPredatorDist, float questTargetConstraintDist, float shortAvoidCliffDist,
        float stoneVsStoneDist, int settingMapSize)
    {
        // Each constraint keeps the distance it was built with. The same object is shared by every
        // list that later includes it, so a distance changed here affects every placement that
        // uses that constraint.
        mAvoidForest = new ClassDistanceConstraint("avoid forest", mClassForest, avoidForestDist);
        mAvoidHills = new ClassDistanceConstraint("avoid hills", mClassHill, avoidHillDist);
        mBerryVsForest = new ClassDistanceConstraint("berry vs forest", mClassForest, berryVsForestDist);
        mBigForestVsBigForest = new ClassDistanceConstraint("big forest vs big forest", mClassForest, bigForestVsBigForestDist);
        mCliffAvoidWater = new TerrainDistanceConstraint("cliff avoid water", "Water", cliffAvoidWaterDist);
        mDangerousVsDangerous = new ClassDistanceConstraint("dangerous vs dangerous", mClassDangerousAndHerdable, dangerousVsDangerousDist);
        mDangerousVsForest = new ClassDistanceConstraint("dangerous vs forest", mClassForest, dangerousVsForestDist);
        mDeerPlayerGroupingConstraint = new ClassDistanceConstraint("deer vs player grouping", playerGroupingClass, deerPlayerGroupingDist);
        // Reads huntableType, and the predator constraint below reads selectedData's region, so
        // GetRandomTerrain must already have picked a terrain.
        mDeerVsDeer = new TypeDistanceConstraint("deer vs deer", huntableType, deerVsDeerDist);
        mFarPlayerConstraint = new ClassDistanceConstraint("far from player", mClassPlayer, farPlayerConstraintDist);
        mFishVsFish = new TypeDistanceConstraint("fish vs fish", "Fish", fishVsFishDist);
        mForestAvoidWater = new TerrainDistanceConstraint("forest avoid water", "Water", forestAvoidWaterDist);
        mForestPlayerGroupingConstraint = new ClassDistanceConstraint("forest vs player grouping", playerGroupingClass, forestPlayerGroupingDist);
        mForestVsForest = new ClassDistanceConstraint("forest vs forest", mClassForest, forestVsForestDist);
        mGoldVsGold = new TypeDistanceConstraint("gold vs gold", "Gold Mine", goldVsGoldDist);
        mPlayerConstraint = new ClassDistanceConstraint("avoid player", mClassPlayer, playerConstraintDist);
        mPredatorVsForest = new ClassDistanceConstraint("predator vs forest", mClassForest, predatorVsForestDist);
        mPredatorVsPredator = new TypeDistanceConstraint("predator vs predator", animalList[selectedData.Region].Predator, predatorVsPredatorDist);
        mQuestTargetConstraint = new ClassDistanceConstraint("quest target vs quest target", mQuestTargetClass, questTargetConstraintDist);
        mShortAvoidCliff = new ClassDistanceConstraint("short avoid cliff", mClassCliff, shortAvoidCliffDist);
        mStoneVsStone = new TypeDistanceConstraint("stone vs stone", "Stone Mine", stoneVsStoneDist);

        // From here on the distances come from fixed class constants rather than parameters.
        mAvoidAll = new TypeDistanceConstraint("avoid all", "all", cAvoidAllDist);
        mAvoidWater = new TerrainDistanceConstraint("avoid water", "Water", cAvoidWaterDist);
        mAvoidLand = new TerrainDistanceConstraint("avoid land", "Land", cAvoidLandDist);
        mAvoidCliff = new ClassDistanceConstraint("avoid cliff", mClassCliff, cAvoidCliffDist);
        mForestAvoidCliff = new ClassDistanceConstraint("forest avoid cliff", mClassCliff, cForestAvoidCliffDist);
        mCliffVscliff = new ClassDistanceConstraint("cliff vs cliff", mClassCliff, cCliffVsCliffDist);
        mCliffPlayerGroupingConstraint = new ClassDistanceConstraint("cliff vs player grouping", playerGroupingClass, cCliffPlayerGroupingDist);
        mMediumPlayerConstraint = new ClassDistanceConstraint("medium from player", mClassPlayer, cMediumPlayerDist);
        mForestVsResources = new TypeDistanceConstraint("forest vs resources", "all", cForestVsResourcesDist);
        mLakeVsLake = new ClassDistanceConstraint("lake vs lake", mClassLake, cLakeVsLakeDist);
        mDeerVsGold = new TypeDistanceConstraint("deer vs gold", "Gold Mine", cDeerVsGoldDist);
        // The deer-versus-gold, deer-versus-stone and deer-versus-tree constraints each get a
        // buffer distance set right after creation.
        mDeerVsGold.SetBufferDistance(cDeerVsGoldBufferDist);
        mDeerVsStone = new TypeDistanceConstraint("deer vs stone", "Stone Mine", cDeerVsStoneDist);
        mDeerVsStone.SetBufferDistance(cDeerVsStoneBufferDist);
        mDeerVsTree = new ClassDistanceConstraint("deer vs tree", mClassForest, cDeerVsTreeDist);
        mDeerVsTree.SetBufferDistance(cDeerVsTreeBufferDist);
        mBerryVsBerry = new TypeDistanceConstraint("berry vs berry", "Berry Bush", cBerryVsBerryDist);
        mFishNearShore = new TerrainMaxDistanceConstraint("fish near shore", "Land", cFishNearShoreDist);
        // The mine spacing from players grows linearly with the map size setting. Each step adds
        // cMinesAvoidPlayersMapFactor to cMinesAvoidPlayers.
        mMinesAvoidPlayers = new ClassDistanceConstraint("mines avoid players", mClassPlayer,
            cMinesAvoidPlayers + cMinesAvoidPlayersMapFactor * settingMapSize);
    }

    void createStartingResourceConstraints(float avoidAllDist, float goldVsStoneDist)
    {
        // The low variant uses half the distance, so an avoidAllDist of 10 gives 5 for the berries
        // and huntables around each player. The stone-versus-gold and stone-versus-stone
        // constraints share goldVsStoneDist.
        mStartingResourceAvoidAll = new TypeDistanceConstraint("starting resource avoid all", "all", avoidAllDist);
        mStartingResourceAvoidAllLow = new TypeDistanceConstraint("starting resource avoid all low", "all", avoidAllDist / 2f);
        mStartingResourceStoneVsGold = new TypeDistanceConstraint("starting stone vs gold", "Gold Mine", goldVsStoneDist);
        mStartingResourceStoneVsStone = new TypeDistanceConstraint("starting stone vs stone", "Stone Mine", goldVsStoneDist);
    }

    void PlacePlayersInFormation(RMScript.ePlayerFormations formation, int settingMapSize)
    {
        // Only eKingsVassalsNorthToSouth gets the T layout. Every other formation falls through to
        // circular placement over the whole map.
        if (formation == RMScript.ePlayerFormations.eKingsVassalsNorthToSouth)
        {
            // Team 0 north, team 1 south: each a T whose front line stands tFormationDistTable[n - 1, 2] metres
            // from its map edge, with the table's front line and front-to-back lengths, its stem towards the centre.
            for (int teamID = 0; teamID < 2; teamID++)
            {
                int n = GetNumberPlayersOnTeam(teamID);
                // A team with no players is skipped, which also stops n - 1 from reading row -1 of
                // tFormationDistTable. Every team size in play needs a row in that table.
                if (n == 0)
                {
                    continue;
                }
                // Team 0's front line sits edgeDist below the top edge (z = 1 - edgeDist), and
                // team 1's sits edgeDist above the bottom. The table's metres are converted to map
                // fractions first.
                float edgeDist = XMetersToFraction(tFormationDistTable[n - 1, 2]);
                setUpTeamTFormation(teamID, 0.5f, teamID == 0 ? 1f - edgeDist : edgeDist, 0f, teamID == 0 ? -1f : 1f, 1f, 0f,
                    XMetersToFraction(tFormationDistTable[n - 1, 0]), XMetersToFraction(tFormationDistTable[n - 1, 1]),
                    defaultStaggeredOrder, false);
            }
        }
        else
        {
            SetPlacementTeam(-1);
            SetPlacementSection(0f, 1f);
            PlacePlayersCircular(0.35f, 0.4f, 0f);
        }
    }

    /// <summary>
    /// The player areas, each player's starting grouping and the quest's external objects.
    /// </summary>
    void placeStartingGroupings()
    {
        // Creates the areas named "Player1", "Player2", ... that FindArea looks up below, so it
        // must run before the loop.
        CreatePlayerAreas(mClassPlayer, cPlayerAreaTiles, false, false);
        for (int p = 1; p < cNumberPlayers; p++)
        {
            // Spectators get neither a starting grouping nor a quest-target entry.
            if (IsPlayerSpectator(p))
            {
                continue;
            }
            Grouping startingUnits = new Grouping("Player" + p + " starting units", "StartingUnits");
            // This class is what the player-grouping constraints measure, keeping deer, forests
            // and cliffs away from these groupings.
            startingUnits.AddToClass(playerGroupingClass);
            startingUnits.PlaceAtAreaLoc(p, FindArea("Player" + p), 1);
            mQuestTargetConstraints["Player" + p] = new List<Constraint> { mQuestTargetConstraint };
        }
        // External objects go last, after the player areas they can be tied to exist. The call
        // passes the quest-target class that the quest-target and nugget constraints measure
        // against.
        PlaceExternalObjects(mQuestTargetClass, 0f);
    }

    void SetQuestTargetPlaceAtCenter(string areaName, bool placeAtCenter)
    {
        mQuestTargetPlaceAtCenter[areaName] = placeAtCenter;
    }

    /// <summary>
    /// Each player's own gold, stone, berries and huntables; a high setting gives a second gold mine.
    /// </summary>
    void placeStartingResources(int settingMapResources)
    {
        // These lists are built once and shared by every player's objects. Stone also keeps clear
        // of gold and of other stone.
        List<Constraint> avoidAll = new List<Constraint> { mStartingResourceAvoidAll };
        List<Constraint> stoneConstraints = new List<Constraint> { mStartingResourceAvoidAll, mStartingResourceStoneVsGold, mStartingResourceStoneVsStone };
        List<Constraint> avoidAllLow = new List<Constraint> { mStartingResourceAvoidAllLow };
        // Each starting object goes in a ring 12 to 20 metres from its player's location.
        float minDist = XMetersToFraction(12f);
        float maxDist = XMetersToFraction(20f);
        for (int p = 1; p < cNumberPlayers; p++)
        {
            if (IsPlayerSpectator(p))
            {
                continue;
            }
            float x = PlayerLocXFraction(p);
            float z = PlayerLocZFraction(p);
            // Integer division sets the mine count: settings 0 and 1 give one mine, and 2 and 3
            // give two.
            placeObjects(avoidAll, "starting gold " + p, "Gold Mine", 1, 0f, 1 + settingMapResources / 2, minDist, maxDist, x, z, mClassMineCluster);
            placeObjects(stoneConstraints, "starting stone " + p, "Stone Mine", 1, 0f, 1, minDist, maxDist, x, z, mClassMineCluster);
            // Berries come as one group of 4 bushes and huntables as one herd of the terrain's
            // suggested size, each clustered within 4.
            placeObjects(avoidAllLow, "starting berries " + p, "Berry Bush", 4, 4f, 1, minDist, maxDist, x, z, null);
            placeObjects(avoidAllLow, "starting huntables " + p, huntableType, suggestedHuntableNum, 4f, 1, minDist, maxDist, x, z, null);
        }
    }

    /// <summary>
    /// The table's amount for the resource setting (row) and resource (column), times the players.
    /// </summary>
    int GetResourcePerPlayerFromTable(int[,] table, int settingMapResources, int column)
    {
        // The row must be a valid resource setting. For example, an entry of 3 with 4
        // non-spectator players gives 12, and spectators add nothing.
        return table[settingMapResources, column] * cNumberNonSpectatorPlayers;
    }

    /// <summary>
    /// Splits the total over the four quadrants, the remainder to the first ones, and places each share.
    /// </summary>
    void PlaceResourceInQuadrants(int total, Action<float, float, int, int> placeInQuadrant)
    {
        for (int index = 0; index < 4; index++)
        {
            // Each quadrant gets the quotient, and the remainder goes to the lowest indices. A
            // total of 6 gives 2, 2, 1, 1, and a total of 3 gives 1, 1, 1, 0. A total of zero or
            // below places nothing.
            int count = total / 4 + (index < total % 4 ? 1 : 0);
            if (count > 0)
            {
                // Indices 0 to 3 map to the directions (-1,-1), (1,-1), (-1,1) and (1,1). The
                // callers centre each quadrant at 0.5 plus 0.25 times these, giving (0.25, 0.25)
                // up to (0.75, 0.75).
                placeInQuadrant(index % 2 == 0 ? -1f : 1f, index < 2 ? -1f : 1f, index, count);
            }
        }
    }

    /// <summary>
    /// The map's gold, stone and huntables split over the quadrants, then its predators, herdables,
    /// straggler trees and berries, as the table gives them for the players, all clear of the cliffs.
    /// </summary>
    void placeQuadrantResources(int[,] mapResourcesTable, int settingMapResources)
    {
        // The table needs at least eight columns: 0 straggler trees, 1 berries, 2 huntables, 3
        // predators, 4 dangerous herdables, 5 gold and 7 stone.
        List<Constraint> primaryGoldMineConstraints = new List<Constraint>
            {mShortAvoidCliff, mAvoidAll, mMinesAvoidPlayers, mGoldVsGold, mAvoidWater};
        List<Constraint> primaryStoneMineConstraints = new List<Constraint>
            {mShortAvoidCliff, mAvoidAll, mMinesAvoidPlayers, mStoneVsStone, mAvoidWater};
        List<Constraint> huntableConstraints = new List<Constraint>
            {mShortAvoidCliff, mDeerVsDeer, mDeerVsGold, mDeerVsStone, mDeerVsTree, mAvoidWater, mDeerPlayerGroupingConstraint};
        List<Constraint> predatorConstraints = new List<Constraint>
            {mAvoidAll, mAvoidCliff, mAvoidWater, mPredatorVsPredator, mPredatorVsForest, mFarPlayerConstraint};
        List<Constraint> dangerousHerdableConstraints = new List<Constraint>
            {mAvoidAll, mShortAvoidCliff, mAvoidWater, mDangerousVsDangerous, mDangerousVsForest, mFarPlayerConstraint};
        List<Constraint> mediumTreeConstraints = new List<Constraint>
            {mAvoidAll, mShortAvoidCliff, mAvoidWater, mMediumPlayerConstraint};
        List<Constraint> berryConstraints = new List<Constraint>
            {mShortAvoidCliff, mAvoidAll, mAvoidWater, mBerryVsBerry, mBerryVsForest, mFarPlayerConstraint};

        PlaceResourceInQuadrants(GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 5),
            (float xDir, float zDir, int index, int count) =>
            {
                // With a radius of 0.24 around a centre at 0.25 or 0.75, each mine stays between
                // 0.01 and 0.49, or 0.51 and 0.99, on each axis. It therefore never crosses into
                // another quadrant.
                createGoldMine(primaryGoldMineConstraints, "GoldMine Quad: " + index, count, 0f, .24f, 0.5f + 0.25f * xDir, 0.5f + 0.25f * zDir, RMScript.mapMineSizes.eMaxMine);
            });
        PlaceResourceInQuadrants(GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 7),
            (float xDir, float zDir, int index, int count) =>
            {
                createStoneMine(primaryStoneMineConstraints, "StoneMine Quad: " + index, count, 0f, .24f, 0.5f + 0.25f * xDir, 0.5f + 0.25f * zDir, RMScript.mapMineSizes.eMaxMine);
            });

        SetStatusText("", 0.8f);

        // Huntables are placed after the mines, so their gold and stone spacing constraints have
        // mines to measure against.
        PlaceResourceInQuadrants(GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 2),
            (float xDir, float zDir, int index, int count) =>
            {
                // Herd size is drawn once per call, between the suggested size and two more, so
                // every herd in one quadrant shares it.
                createSkirmishHuntables(huntableConstraints, "Huntables Quad: " + index, count, suggestedHuntableNum, suggestedHuntableNum + 2, .24f, 0.5f + 0.25f * xDir, 0.5f + 0.25f * zDir);
            });

        // Predators, herdables, straggler trees and berries are not split by quadrant and go
        // wherever their constraints allow. Pack size is drawn once, from 1 to the suggested
        // predator number.
        createPredators(predatorConstraints, "predator", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 3), 1, suggestedPredatorNum);
        createDangerousOrHerdables(dangerousHerdableConstraints, "dangerous", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 4));

        SetStatusText("", 0.9f);

        createStragglerTrees(mediumTreeConstraints, "straggler tree", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 0));
        createBerryTrees(berryConstraints, "BerryBush", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 1), 4);
    }

    /// <summary>
    /// Places count of an object of itemCount items between minDist and maxDist of (x, z), or anywhere when x is below zero.
    /// </summary>
    void placeObjects(List<Constraint> constraints, string name, string item, int itemCount, float clusterDistance, int count,
        float minDist, float maxDist, float x, float z, Class objectClass)
    {
        // Builds one definition of itemCount items clustered within clusterDistance, optionally in
        // objectClass. The constraints are added in list order, and count copies are placed for
        // player 0.
        ObjectDef od = new ObjectDef(name);
        od.AddItem(item, itemCount, clusterDistance);
        if (objectClass != null)
        {
            od.AddToClass(objectClass);
        }
        constraints.ForEach(c => od.AddConstraint(c));
        // A negative x ignores z, minDist and maxDist, and the copies go anywhere.
        if (x < 0f)
        {
            od.PlaceAnywhere(0, count);
        }
        else
        {
            od.PlaceAtLoc(0, x, z, count, minDist, maxDist);
        }
    }

    void createGoldMine(List<Constraint> constraints, string name, int count, float minDist, float maxDist, float x, float z, RMScript.mapMineSizes mineSize)
    {
        placeObjects(constraints, name, "Gold Mine", 1, 0f, count, minDist, maxDist, x, z, mClassMineCluster);
    }

    void createStoneMine(List<Constraint> constraints, string name, int count, float minDist, float maxDist, float x, float z, RMScript.mapMineSizes mineSize)
    {
        placeObjects(constraints, name, "Stone Mine", 1, 0f, count, minDist, maxDist, x, z, mClassMineCluster);
    }

    void createSkirmishHuntables(List<Constraint> constraints, string name, int count, int minHerd, int maxHerd, float maxDist, float x = -1f, float z = -1f)
    {
        // With the default x of -1 the herds go anywhere. The herd size is a single RandInt draw
        // shared by all count herds.
        placeObjects(constraints, name, huntableType, RandInt(minHerd, maxHerd), 4f, count, 0f, maxDist, x, z, null);
    }

    void createPredators(List<Constraint> constraints, string name, int count, int minPack, int maxPack)
    {
        // The predator type comes from the picked terrain's region, so GetRandomTerrain must have
        // run first.
        placeObjects(constraints, name, animalList[selectedData.Region].Predator, RandInt(minPack, maxPack), 4f, count, 0f, 0f, -1f, -1f, null);
    }

    void createDangerousOrHerdables(List<Constraint> constraints, string name, int count)
    {
        placeObjects(constraints, name, animalList[selectedData.Region].Herdable, 1, 0f, count, 0f, 0f, -1f, -1f, mClassDangerousAndHerdable);
    }

    void createStragglerTrees(List<Constraint> constraints, string name, int count)
    {
        // Uses the picked terrain's tree type, one tree per object.
        placeObjects(constraints, name, selectedData.TreeType, 1, 0f, count, 0f, 0f, -1f, -1f, null);
    }

    void createBerryTrees(List<Constraint> constraints, string name, int count, int perCluster)
    {
        placeObjects(constraints, name, "Berry Bush", perCluster, 4f, count, 0f, 0f, -1f, -1f, null);
    }

    void createShoreFish(List<Constraint> constraints, string name, int count)
    {
        // One fish per object, placed anywhere. Keeping the fish near a shore depends on the
        // constraints passed in.
        placeObjects(constraints, name, "Fish", 1, 0f, count, 0f, 0f, -1f, -1f, null);
    }

    void setAreaShape(Area area, float baseHeight, int minBlobs, int maxBlobs, float minBlobDistance, float maxBlobDistance, float coherence, int smoothDistance)
    {
        area.SetBaseHeight(baseHeight);
        area.SetMinBlobs(minBlobs);
        area.SetMaxBlobs(maxBlobs);
        area.SetMinBlobDistance(minBlobDistance);
        area.SetMaxBlobDistance(maxBlobDistance);
        area.SetCoherence(coherence);
        area.SetSmoothDistance(smoothDistance);
    }

    /// <summary>
    /// count forests at (x, z), or anywhere when x is below zero; an oasis forest makes mInsideOasis for the water that follows.
    /// </summary>
    void createForest(List<Constraint> constraints, string name, int count, float minSize, float maxSize, string forestType,
        float forestDensity, float forestClumpiness, float baseHeight, int minBlobs, int maxBlobs, float minBlobDistance,
        float maxBlobDistance, float coherence, int smoothDistance, float x, float z, bool isOasis, float insideOasisDist, bool buildNow)
    {
        for (int i = 0; i < count; i++)
        {
            // A single forest keeps the plain name, and several get their index appended, e.g.
            // "forest0", "forest1".
            Area forest = new Area(count == 1 ? name : name + i);
            forest.SetSize(minSize, maxSize);
            forest.SetForestType(forestType);
            forest.SetForestDensity(forestDensity);
            forest.SetForestClumpiness(forestClumpiness);
            setAreaShape(forest, baseHeight, minBlobs, maxBlobs, minBlobDistance, maxBlobDistance, coherence, smoothDistance);
            forest.AddToClass(mClassForest);
            constraints.ForEach(c => forest.AddConstraint(c));
            // A non-negative x gives every forest in the loop the same location.
            if (x >= 0f)
            {
                forest.SetLocation(x, z);
            }
            // With buildNow false, the area is only defined here and is not built by this method.
            if (buildNow)
            {
                forest.Build();
            }
            if (isOasis)
            {
                // This is replaced on each pass, so with several oasis forests only the last one's
                // constraint survives. A count of 3 leaves it tied to the area named name + "2".
                mInsideOasis = new AreaMaxDistanceConstraint("inside " + forest.Name, forest, insideOasisDist);
            }
        }
    }

    void createWaterType(List<Constraint> constraints, string name, int count, float minSize, float maxSize, string waterType,
        float baseHeight, int minBlobs, int maxBlobs, float minBlobDistance, float maxBlobDistance, float coherence, int smoothDistance)
    {
        for (int i = 0; i < count; i++)
        {
            // Uses the same naming as createForest. Each lake is built at once and joins the lake
            // class that mLakeVsLake measures.
            Area water = new Area(count == 1 ? name : name + i);
            water.SetSize(minSize, maxSize);
            water.SetWaterType(waterType);
            setAreaShape(water, baseHeight, minBlobs, maxBlobs, minBlobDistance, maxBlobDistance, coherence, smoothDistance);
            water.AddToClass(mClassLake);
            constraints.ForEach(c => water.AddConstraint(c));
            water.Build();
        }
    }

    /// <summary>
    /// A cliff of the picked type along the segment, away from the players' groupings, built now.
    /// </summary>
    void createCliffAlongSegment(string name, float x1, float z1, float x2, float z2, float size, float height)
    {
        // Needs cliffType from GetRandomTerrain and the cliff constraints from
        // createMapConstraints.
        Area cliff = new Area(name);
        cliff.SetSize(size, size);
        cliff.SetCliffType(cliffType);
        cliff.AddToClass(mClassCliff);
        cliff.AddConstraint(mCliffPlayerGroupingConstraint);
        cliff.AddConstraint(mCliffVscliff);
        cliff.AddInfluenceSegment(x1, z1, x2, z2);
        cliff.SetCliffEdge(1, 1.0f, 0.0f, 1.0f, 0);
        cliff.SetCliffHeight(height, 1.0f, 1.0f, false);
        cliff.SetCoherence(0.5f);
        cliff.SetSmoothDistance(10);
        // Centred on the segment's midpoint, so (0.2, 0.4) to (0.6, 0.4) gives (0.4, 0.4).
        cliff.SetLocation((x1 + x2) / 2f, (z1 + z2) / 2f);
        cliff.Build();
    }

    /// <summary>
    /// The Easy, Medium, Hard and (when asked) Moose nuggets of the set, per player, away from the players,
    /// the quest targets and the cliffs, each numbered from m_NextNuggetIndex.
    /// </summary>
    void GenerateNuggets(string nuggetSet, Class playerClass, Class questTargetClass, Class cliffClass, bool includeMoose)
    {
        // A fresh list is built on every call. It combines the shared avoid-all and avoid-water
        // constraints with spacing from the given player, quest-target and cliff classes.
        List<Constraint> constraints = new List<Constraint> { mAvoidAll, mAvoidWater,
            new ClassDistanceConstraint("nugget vs player", playerClass, cFarPlayerGroupingDist),
            new ClassDistanceConstraint("nugget vs quest target", questTargetClass, cQuestTargetFarDist),
            new ClassDistanceConstraint("nugget vs cliff", cliffClass, cShortAvoidCliffDist) };
        // Moose is the last difficulty, so excluding it only drops the fourth kind.
        int kinds = includeMoose ? 4 : 3;
        for (int i = 0; i < kinds; i++)
        {
            // m_NextNuggetIndex rises with every definition, so names stay unique across calls:
            // starting at 5 gives Nugget5 Easy, Nugget6 Medium and Nugget7 Hard. The item is the
            // set name plus the difficulty, e.g. Greek Nugget Easy.
            placeObjects(constraints, "Nugget" + m_NextNuggetIndex++ + " " + cNuggetDifficulties[i], nuggetSet + " Nugget " + cNuggetDifficulties[i],
                1, 0f, cNuggetsPerPlayer[i] * cNumberNonSpectatorPlayers, 0f, 0f, -1f, -1f, null);
        }
    }

    /// <summary>
    /// Picks a terrain, one of names when given, snow only when allowed, and sets the terrain picks from it.
    /// </summary>
    void GetRandomTerrain(bool allowSnow, List<string> names)
    {
        // The tables are copied in only on the first call. After that, the flag makes later calls
        // reuse terrainList and animalList.
        if (!isTerrainPickerInitalized)
        {
            foreach (TerrainData data in cTerrainTable)
            {
                terrainList[data.Name] = data;
            }
            foreach (KeyValuePair<TerrainPickerRegionType, AnimalCollective> animals in cAnimalTable)
            {
                animalList[animals.Key] = animals.Value;
            }
            isTerrainPickerInitalized = true;
        }

        // A null names allows every terrain. The filter must leave at least one choice: names
        // holding only Norse Tundra with allowSnow false leave none, and RandInt(0, -1) then has
        // no valid index to give.
        List<TerrainData> choices = terrainList.Values
            .Where(t => (names == null || names.Contains(t.Name)) && (allowSnow || t.Region != TerrainPickerRegionType.Snow)).ToList();
        selectedData = choices[RandInt(0, choices.Count - 1)];
        forestType = selectedData.ForestType;
        cliffType = selectedData.CliffType;
        waterType = selectedData.WaterType;
        baseMix = selectedData.BaseMix;
        // The animal fields follow the terrain's region. For example, Greek Grass is Temperate,
        // which gives Deer, herds of 5 and a predator number of 2.
        huntableType = animalList[selectedData.Region].Huntable;
        suggestedHuntableNum = animalList[selectedData.Region].HuntableNum;
        suggestedPredatorNum = animalList[selectedData.Region].PredatorNum;
    }

    /// <summary>
    /// The player tier from the highest level among the human players, kept under _gtPlayerTier.
    /// </summary>
    void UtilsGT_PreInit()
    {
        // Repeat calls return at once, so the first call fixes the tier.
        if (_gtPreInitComplete)
        {
            return;
        }
        // Starting from _gtStartingPlayerLevel keeps the level at or above it when no human is
        // higher. AI levels are ignored.
        int level = _gtStartingPlayerLevel;
        for (int p = 1; p < cNumberPlayers; p++)
        {
            if (IsPlayerHuman(p))
            {
                level = Math.Max(level, GetPlayerLevel(p));
            }
        }
        // Take a starting level of 10, a maximum of 40 and 5 levels per tier. A human at level 27
        // gives (27 - 10) / 5 = 3, and one at 60 is clipped to 40, giving 6. The result is then
        // capped at the last index of _gtNuggetHp.
        int tier = (Math.Min(level, _gtMaxPlayerLevel) - _gtStartingPlayerLevel) / _gtLevelsPerTier;
        VariableSet(_gtPlayerTier, Math.Min(tier, _gtNuggetHp.Length - 1));
        _gtPreInitComplete = true;
    }

    /// <summary>
    /// The tracking trigger that gives the nugget guardians the hit points and DPS of the player tier.
    /// </summary>
    void UtilsGT_Init()
    {
        if (_gtInitComplete)
        {
            return;
        }
        // Falls back to tier 0 when UtilsGT_PreInit has not stored one. The tier indexes all three
        // stat arrays, so the melee and ranged arrays need at least as many entries as
        // _gtNuggetHp.
        int tier = VariableGet(_gtPlayerTier, 0);
        // The tracking index makes each trigger name unique. The trigger is active, runs
        // immediately, does not loop, has priority 4 and is removed once fired, and the stats
        // effect is added right after it.
        CreateTrigger("GT_NuggetGuardianTier" + _gtCurrentTrackingIndex++, true, true, false, 4, false, true);
        TriggerEffect_SetNuggetGuardianStats(_gtNuggetHp[tier], _gtNuggetMeleeDps[tier], _gtNuggetRangedDps[tier]);
        _gtInitComplete = true;
    }

    /// <summary>
    /// The research techs of the type for the player's civ; empty for a civ outside the table.
    /// </summary>
    List<int> UtilsCH_GetAllResearchTechsByType(int playerID, RMScript.MiscTechType techType)
    {
        // Built once, on the first call, with one list per civ of m_TechData_Start, each entry an
        // armory (TechARM) tech from cArmoryTechs. cArmoryTechs needs a row for every civ index in
        // m_TechData_Start.
        if (m_MISC_TECH == null)
        {
            m_MISC_TECH = new List<MiscTechInfo>[m_TechData_Start.Length];
            for (int civ = 0; civ < m_MISC_TECH.Length; civ++)
            {
                m_MISC_TECH[civ] = cArmoryTechs[civ].Select(tech => new MiscTechInfo(RMScript.MiscTechType.TechARM, tech)).ToList();
            }
        }
        int playerCiv = GetPlayerCiv(playerID);
        // A civ outside the table gets a new empty list rather than an error.
        if (playerCiv < 0 || playerCiv >= m_MISC_TECH.Length)
        {
            return new List<int>();
        }
        // Every entry is TechARM, so any other techType yields an empty list. Civ 2 with TechARM
        // gives 790, 791, 792, and each call returns a new list.
        return m_MISC_TECH[playerCiv].Where(t => t.Type == techType).Select(t => t.TechID).ToList();
    }

    void CreateTrigger(string name, bool active, bool runImmediately, bool loop, int priority, bool exclusive, bool removeOnFire)
    {
        TriggerCreate(name, active, runImmediately, loop, priority, exclusive, removeOnFire);
    }

    void TriggerCondition_TechStatusEquals(int playerID, int techID, int status)
    {
        // The player, tech and status become the condition's arguments in that order.
        TriggerAddCondition("TechStatusEquals", playerID, techID, status);
    }

    void TriggerEffect_QuestObjectiveComplete(int questID, string objectiveName)
    {
        TriggerAddEffect("QuestObjectiveComplete", questID, objectiveName);
    }

    void TriggerEffect_SetNuggetGuardianStats(float hitPoints, float meleeDps, float rangedDps)
    {
        // Hit points, melee DPS and ranged DPS become the effect's arguments in that order.
        TriggerAddEffect("SetNuggetGuardianStats", hitPoints, meleeDps, rangedDps);
    }
}
