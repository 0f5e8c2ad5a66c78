/*
 * Builds a skirmish map by picking one of five layouts at random, sizing and terraining it,
 * populating it from the matching resource table, and then setting up player tracking and an
 * optional armory objective. Main drives the whole flow: a layout's size-array setter fills
 * mapSizeArray, SetMapSize reads it, and then that layout's terrain setter and builder run. The
 * per-layout size, scale and resource-table fields below are the inputs those setters and builders
 * read. UtilsGT_PreInit runs before the optional objective and UtilsGT_Init after it.
 * setUpTeamTFormation is a placement helper that arranges one team around a front-line midpoint.
 */
using System.Collections.Generic;

public partial class RMScript: RandomMap {

	public Dictionary<string, TerrainData> terrainList = new Dictionary<string, TerrainData>();

	public Dictionary<TerrainPickerRegionType, AnimalCollective> animalList = new Dictionary<TerrainPickerRegionType, AnimalCollective>();

	private Class playerGroupingClass = new Class("player Grouping");

	private string m_PopupTextResourceBonus = "{61954}";
	/// <summary>
	/// Both trigger counters start at 1001, the same starting value as _gtCurrentTrackingIndex.
	/// </summary>
	private int m_CurrentCTTriggerIndex = 1001;
	private int m_CurrentCHTriggerIndex = 1001;
	private int m_TechStatusActive = 2;
	private int m_TechStatusObtainable = 1;

	/// <summary>
	/// Tech ID table with eight entries; m_TechData_Age, m_TechData_ChampionAge and
	/// m_TechData_DummyAge below each have eight rows of three columns.
	/// </summary>
	private int[] m_TechData_Start = new int[] {74, 113, 780, 833, 1916, 1420, 1576, 2364};

	private int[,] m_TechData_Age = new int[,] {{0,    1,    2},
												{110,  111,  112},
												{773,  774,  775},
												{830,  831,  832},
												{1917, 1918, 1919},
												{1483, 1418, 1419},
												{1573, 1574, 1575},
												{2365, 2366, 2367}};

	private int[,] m_TechData_ChampionAge = new int[,] {{0,    1498, 1179},
														{110,  111,  112},
														{1777, 1499, 1181},
														{1757, 1500, 1180},
														{1917, 1992, 1993},
														{1483, 1501, 1505},
														{1744, 1646, 1648},
														{2365, 2467, 2468}};
	
	/// <summary>
	/// Unlike the other two age tables, most cells here hold -1 rather than an ID.
	/// </summary>
	private int[,] m_TechData_DummyAge = new int[,] {{-1,   -1,   -1},
													 {442,  443,  444},
													 {-1,   -1,   -1},
													 {-1,   -1,   -1},
													 {-1,   -1,   -1},
													 {1484, -1,   -1},
													 {-1,   -1,   -1},
													 {-1,   -1,   -1}};

	/// <summary>
	/// Tier and level settings for the GT tracking set up in Main; play starts at level 20 of a
	/// maximum of 40, and levels are grouped five per tier.
	/// </summary>
	private int _gtCurrentTrackingIndex = 1001;
	private readonly int _gtLevelsPerTier = 5;
	private readonly int _gtMaxPlayerLevel = 40;
	/// <summary>
	/// The nugget HP, melee DPS and ranged DPS arrays each hold five values, so one index reads a
	/// matching triple.
	/// </summary>
	private readonly float[] _gtNuggetHp = new float[] { 150,180,225,450,700 };
	private readonly float[] _gtNuggetMeleeDps = new float[] { 0.18f,0.18f,0.27f,0.55f,0.7f };
	private readonly float[] _gtNuggetRangedDps = new float[] { 0.15f,0.15f,0.27f,0.55f,0.7f };
	private readonly string _gtPlayerTier = "GT_PlayerTier";
	private readonly int _gtStartingPlayerLevel = 20;

	/// <summary>
	/// The four base sizes per layout come with four team-size scale factors, from 1.0 for a team
	/// of one up to the largest value for a team of four.
	/// </summary>
	private int baselineMapSizeBaseSmall = 250;
	private int baselineMapSizeBaseMedium = 315;
	private int baselineMapSizeBaseLarge = 405;
	private int baselineMapSizeBaseHuge = 500;
	private float baselineMapSizeScaleTeamOfOne = 1.0f;
	private float baselineMapSizeScaleTeamOfTwo = 1.2f;
	private float baselineMapSizeScaleTeamOfThree = 1.35f;
	private float baselineMapSizeScaleTeamOfFour = 1.5f;

	/// <summary>
	/// Each layout's table has eleven columns per size row, and the tables differ only in their
	/// column values.
	/// </summary>
	private int[,] baselineMapResourcesTable = new int[,] {{7,  2, 4, 2, 2, 3, 0, 3, 0, 0, 0}, // Small
														   {9,  3, 5, 2, 3, 4, 0, 4, 0, 0, 0}, // Medium
														   {12, 4, 6, 3, 4, 5, 0, 5, 0, 0, 0}};// Large

	private int blackForestMapSizeBaseSmall = 300;
	private int blackForestMapSizeBaseMedium = 325;
	private int blackForestMapSizeBaseLarge = 375;
	private int blackForestMapSizeBaseHuge = 400;
	private float blackForestMapSizeScaleTeamOfOne = 1.0f;
	private float blackForestMapSizeScaleTeamOfTwo = 1.1f;
	private float blackForestMapSizeScaleTeamOfThree = 1.25f;
	private float blackForestMapSizeScaleTeamOfFour = 1.4f;

	/// <summary>
	/// Here the first column is zero in every size row, while the baseline and sheltered-pass
	/// tables give it 7, 9 and 12.
	/// </summary>
	private int[,] blackForestMapResourcesTable = new int[,] {{0,  2, 3, 2, 2, 3, 0, 3, 0, 0, 0}, // Small
															   {0,  3, 5, 2, 3, 4, 0, 4, 0, 0, 0}, // Medium
															   {0,  4, 6, 3, 4, 5, 0, 5, 0, 0, 0}};// Large

	private int arabiaMapSizeBaseSmall = 285;
	private int arabiaMapSizeBaseMedium = 340;
	private int arabiaMapSizeBaseLarge = 425;
	private int arabiaMapSizeBaseHuge = 525;
	private float arabiaMapSizeScaleTeamOfOne = 1.0f;
	private float arabiaMapSizeScaleTeamOfTwo = 1.1f;
	private float arabiaMapSizeScaleTeamOfThree = 1.2f;
	private float arabiaMapSizeScaleTeamOfFour = 1.4f;

	private int[,] arabiaMapResourcesTable = new int[,] {{4, 3, 3, 2, 2, 1, 2, 1, 2, 2, 0}, // Small
														 {6, 5, 5, 2, 3, 2, 2, 2, 2, 2, 0}, // Medium
														 {8, 6, 6, 3, 4, 3, 3, 3, 3, 3, 0}};// Large

	private int shelteredPassMapSizeBaseSmall = 300;
	private int shelteredPassMapSizeBaseMedium = 375;
	private int shelteredPassMapSizeBaseLarge = 425;
	private int shelteredPassMapSizeBaseHuge = 525;
	private float shelteredPassMapSizeScaleTeamOfOne = 1.0f;
	private float shelteredPassMapSizeScaleTeamOfTwo = 1.175f;
	private float shelteredPassMapSizeScaleTeamOfThree = 1.25f;
	private float shelteredPassMapSizeScaleTeamOfFour = 1.45f;

	private int[,] shelteredPassMapResourcesTable = new int[,] {{7,  2, 4, 2, 2, 3, 0, 3, 0, 0, 0}, // Small
																 {9,  3, 5, 2, 3, 4, 0, 4, 0, 0, 0}, // Medium
																 {12, 4, 6, 3, 4, 5, 0, 5, 0, 0, 0}};// Large

	private int xMountainMapSizeBaseSmall = 300;
	private int xMountainMapSizeBaseMedium = 350;
	private int xMountainMapSizeBaseLarge = 425;
	private int xMountainMapSizeBaseHuge = 525;
	private float xMountainMapSizeScaleTeamOfOne = 1.0f;
	private float xMountainMapSizeScaleTeamOfTwo = 1.25f;
	private float xMountainMapSizeScaleTeamOfThree = 1.35f;
	private float xMountainMapSizeScaleTeamOfFour = 1.425f;

	/// <summary>
	/// Among these tables, only this one has nonzero values in its last two columns in every row.
	/// </summary>
	private int[,] xMountainMapResourcesTable = new int[,] {{2, 2, 2, 1, 1, 3, 0, 3, 0, 3, 2}, // Small
															{3, 3, 3, 2, 1, 4, 0, 4, 0, 5, 3}, // Medium
															{4, 4, 4, 3, 2, 5, 0, 5, 0, 7, 4}};// Large
	
// variables
    private RMScript.mapLoaderMapTypes[] skirmishMapTypes = new RMScript.mapLoaderMapTypes[]{
        RMScript.mapLoaderMapTypes.eOasisMapType,
        RMScript.mapLoaderMapTypes.eCoastalMapType,
        RMScript.mapLoaderMapTypes.eBlackForestMapType,
        RMScript.mapLoaderMapTypes.eEqualFootingMapType,
        RMScript.mapLoaderMapTypes.eBigIslandMapType,
        RMScript.mapLoaderMapTypes.eDuelingIslandsMapType,
        RMScript.mapLoaderMapTypes.eTreasureIslandMapType,
        RMScript.mapLoaderMapTypes.eShelteredPassMapType,
        RMScript.mapLoaderMapTypes.eMountainCrossingMapType,
        RMScript.mapLoaderMapTypes.eKingOfTheHillMapType,
        RMScript.mapLoaderMapTypes.eBanditCanyonMapType,
        RMScript.mapLoaderMapTypes.eArabiaMapType,
        RMScript.mapLoaderMapTypes.eWoodlandMazeMapType,
        RMScript.mapLoaderMapTypes.eWetlandsMapType,
        RMScript.mapLoaderMapTypes.eFertileValleyMapType,
        RMScript.mapLoaderMapTypes.eGoldRushMapType,
        RMScript.mapLoaderMapTypes.eNoMansLandMapType,
        RMScript.mapLoaderMapTypes.eResourceWarMapType,
        RMScript.mapLoaderMapTypes.eSwampPassMapType,
        RMScript.mapLoaderMapTypes.eHighlandsMapType,
        RMScript.mapLoaderMapTypes.eGreatLakeMapType,
        RMScript.mapLoaderMapTypes.eMarshlandsMapType,
        RMScript.mapLoaderMapTypes.ePersianQuarriesMapType,
        RMScript.mapLoaderMapTypes.eWildwoodsMapType,
        RMScript.mapLoaderMapTypes.eBabylonianBasinMapType,
        RMScript.mapLoaderMapTypes.eSavannahMapType,
        RMScript.mapLoaderMapTypes.eNewInlandMapType,
        RMScript.mapLoaderMapTypes.eTwizzletopMountainMapType,
        RMScript.mapLoaderMapTypes.eLowlandGrovesMapType,
        RMScript.mapLoaderMapTypes.eWateringHoleMapType,
        RMScript.mapLoaderMapTypes.eGhostLakeMapType,
        RMScript.mapLoaderMapTypes.eTundraMapType,
        RMScript.mapLoaderMapTypes.eAcropolisMapType,
        RMScript.mapLoaderMapTypes.eBanditHideoutMapType,
        RMScript.mapLoaderMapTypes.eCampLagoonMapType,
        RMScript.mapLoaderMapTypes.eFourLakesMapType,
        RMScript.mapLoaderMapTypes.eHillFortMapType,
        RMScript.mapLoaderMapTypes.eOverpassMapType,
        RMScript.mapLoaderMapTypes.eRiverNileMapType,
        RMScript.mapLoaderMapTypes.eSpiralValleyMapType,
        RMScript.mapLoaderMapTypes.eTeutoburgForestMapType,
        RMScript.mapLoaderMapTypes.eGrasslandsMapType,
        RMScript.mapLoaderMapTypes.eRandomMapType};
    /// <summary>
    /// Three layout tables for team placement: staggered and frontline are 4 by 4, while the
    /// T-formation table is 4 by 3.
    /// </summary>
    private int[,] staggeredDistTable = new int[,] {
        {0, 0, 0, 45},
        {70, 0, 30, 60},
        {70, 0, 30, 70},
        {80, 40, 35, 95}
    };
    private int[,] frontlineDistTable = new int[,] {
        {0, 0, 0, 45},
        {0, 60, 37, 70},
        {0, 60, 30, 90},
        {35, 70, 35, 100}
    };
    private int[,] tFormationDistTable = new int[,] {
        {0, 0, 35},
        {75, 40, 75},
        {95, 40, 80},
        {100, 40, 80}
    };
    /// <summary>
    /// Identity order: when passed as playerOffsets, slot i takes the i-th team player in ascending
    /// player ID.
    /// </summary>
    private int[] defaultStaggeredOrder = new int[] {0, 1, 2, 3};
// functions
    /**
     * Places the players of a team in a T formation around the midpoint of the front line.
     */
    private void setUpTeamTFormation(int teamID, float xFrontLineMidpoint, float zFrontLineMidpoint, float xNormalizedCenter, float zNormalizedCenter, float xNormalizedTeamLine, float zNormalizedTeamLine, float frontLineLength, float frontToBackLength, int[] playerOffsets, bool twoParallel)
    {
        // The team is set as the current placement team before any PlacePlayer call below.
        RandomMap.SetPlacementTeam(teamID);
        int numPlayersOnTeam = RandomMap.GetNumberPlayersOnTeam(teamID);
        int firstPlayerOnTeam = RandomMap.GetFirstPlayerOnTeam(teamID);
        List<int> teamPlayers = new List<int>();
        // Team members are gathered in ascending ID order starting from player 1, so playerOffsets
        // values must be valid indexes into this list, that is, less than the team size.
        for(int playerID = 1; playerID < base.cNumberPlayers; playerID++) {
            if(RandomMap.GetPlayerTeam(playerID) == teamID) {
                teamPlayers.Add(playerID);
            }
        }

        // Positions are offsets from the front-line midpoint along two normalized directions:
        // toward the center, scaled by frontToBackLength, and along the team line, scaled by
        // frontLineLength.
        switch (numPlayersOnTeam)
        {
            case 2:
                if(twoParallel) {
                    RandomMap.PlacePlayer(teamPlayers[playerOffsets[0]], xFrontLineMidpoint + xNormalizedCenter * frontToBackLength / 2f + xNormalizedTeamLine * frontLineLength / 3f, zFrontLineMidpoint + zNormalizedCenter * frontToBackLength / 2f + zNormalizedTeamLine * frontLineLength / 3f);
                    RandomMap.PlacePlayer(teamPlayers[playerOffsets[1]], xFrontLineMidpoint + xNormalizedCenter * frontToBackLength / 2f - xNormalizedTeamLine * frontLineLength / 3f, zFrontLineMidpoint + zNormalizedCenter * frontToBackLength / 2f - zNormalizedTeamLine * frontLineLength / 3f);
                } else {
                    // In file: offset slot 1 holds the midpoint and slot 0 sits one full depth
                    // behind it.
                    RandomMap.PlacePlayer(teamPlayers[playerOffsets[1]], xFrontLineMidpoint, zFrontLineMidpoint);
                    RandomMap.PlacePlayer(teamPlayers[playerOffsets[0]], xFrontLineMidpoint + xNormalizedCenter * frontToBackLength, zFrontLineMidpoint + zNormalizedCenter * frontToBackLength);
                }
                break;
            // With the example values above, slot 0 goes to (100,140), and slots 1 and 2 go to the
            // line's ends at (130,100) and (70,100).
            case 3:
                RandomMap.PlacePlayer(teamPlayers[playerOffsets[0]], xFrontLineMidpoint + xNormalizedCenter * frontToBackLength, zFrontLineMidpoint + zNormalizedCenter * frontToBackLength);
                RandomMap.PlacePlayer(teamPlayers[playerOffsets[1]], xFrontLineMidpoint + xNormalizedTeamLine * frontLineLength / 2f, zFrontLineMidpoint + zNormalizedTeamLine * frontLineLength / 2f);
                RandomMap.PlacePlayer(teamPlayers[playerOffsets[2]], xFrontLineMidpoint - xNormalizedTeamLine * frontLineLength / 2f, zFrontLineMidpoint - zNormalizedTeamLine * frontLineLength / 2f);
                break;
            case 4:
                RandomMap.PlacePlayer(teamPlayers[playerOffsets[0]], xFrontLineMidpoint + xNormalizedCenter * frontToBackLength, zFrontLineMidpoint + zNormalizedCenter * frontToBackLength);
                RandomMap.PlacePlayer(teamPlayers[playerOffsets[1]], xFrontLineMidpoint, zFrontLineMidpoint);
                RandomMap.PlacePlayer(teamPlayers[playerOffsets[2]], xFrontLineMidpoint + xNormalizedTeamLine * frontLineLength / 2f, zFrontLineMidpoint + zNormalizedTeamLine * frontLineLength / 2f);
                RandomMap.PlacePlayer(teamPlayers[playerOffsets[3]], xFrontLineMidpoint - xNormalizedTeamLine * frontLineLength / 2f, zFrontLineMidpoint - zNormalizedTeamLine * frontLineLength / 2f);
                break;
            // Any other team size places only the team's first player, at the rear point one full
            // depth behind the midpoint.
            default:
                RandomMap.PlacePlayer(firstPlayerOnTeam, xFrontLineMidpoint + xNormalizedCenter * frontToBackLength, zFrontLineMidpoint + zNormalizedCenter * frontToBackLength);
                break;
        }
    }

    public override void Main()
    {
        // Only the Arabia, sheltered-pass and X-mountain builders receive the game mode; the
        // baseline and black-forest builders take none.
        RMScript.mapLoaderGameModeTypes gameMode = RMScript.mapLoaderGameModeTypes.eSkirmishHall;
        this.isMapSkirmish = true;

        int numberRandomMaps = 5;
        // The cases handle values 0 through 4; any other value reaches default, which sets no
        // size, terrain or map.
        switch (RandomMap.RandInt(0,numberRandomMaps - 1))
        {
            case 0:
                // Half the non-spectator player count is passed, using integer division, so five
                // players give 2.
                this.setBaselineMapSizeArray(base.cNumberNonSpectatorPlayers / 2);
                // The same mapSizeArray entry is used for both dimensions, so the map is always
                // square; it depends on the size setter on the line before having filled the
                // array.
                RandomMap.SetMapSize(this.mapSizeArray[1], this.mapSizeArray[1]);
                this.setBaselineMapTerrain();
                this.createBaselineMapShort(RMScript.mapLoaderMapTypes.eEqualFootingMapType, this.baselineMapResourcesTable, 1, 1, 0, 1);
                break;
            case 1:
                this.setBlackForestMapSizeArray(base.cNumberNonSpectatorPlayers / 2);
                RandomMap.SetMapSize(this.mapSizeArray[1], this.mapSizeArray[1]);
                this.setBlackForestMapTerrain();
                this.createBlackForestMapShort(RMScript.mapLoaderMapTypes.eBlackForestMapType, this.blackForestMapResourcesTable, 1, 1, 0, 1);
                break;
            case 2:
                this.setArabiaMapSizeArray(base.cNumberNonSpectatorPlayers / 2);
                RandomMap.SetMapSize(this.mapSizeArray[1], this.mapSizeArray[1]);
                this.setArabiaMapTerrain();
                this.createArabiaMapShort(RMScript.mapLoaderMapTypes.eArabiaMapType, this.arabiaMapResourcesTable, 1, 1, 0, 1, gameMode);
                break;
            case 3:
                this.setShelteredPassMapSizeArray(base.cNumberNonSpectatorPlayers / 2);
                RandomMap.SetMapSize(this.mapSizeArray[1], this.mapSizeArray[1]);
                this.setShelteredPassMapTerrain();
                this.createShelteredPassMapShort(RMScript.mapLoaderMapTypes.eShelteredPassMapType, this.shelteredPassMapResourcesTable, 1, 1, 0, 1, gameMode);
                break;
            case 4:
                this.setXMountainMapSizeArray(base.cNumberNonSpectatorPlayers / 2);
                RandomMap.SetMapSize(this.mapSizeArray[1], this.mapSizeArray[1]);
                this.setXMountainMapTerrain();
                // This is the only case that calls a builder without the Short suffix.
                this.createXMountainMap(RMScript.mapLoaderMapTypes.eMountainCrossingMapType, this.xMountainMapResourcesTable, 1, 1, 0, 1, gameMode);
                break;
            default:
                break;
        }
        // Add GT player tracking
        this.UtilsGT_PreInit();

        RandomMap.SetStatusText("", 0.01f);

        // The objective is added only when the variable is explicitly true, since false is the
        // default otherwise, and it is built for player 1 alone.
        if(RandomMap.VariableGet("isRepeatable", false) == true){
            this.addSecondaryArmoryObjective(1);
        }

        // GT initialization runs after the objective triggers are created, completing the set-up
        // started by UtilsGT_PreInit.
        this.UtilsGT_Init();

        RandomMap.SetStatusText("Done.", 1f);
    }
/* #literal_sub secondaryObjective1 begin */
    /**
     * Adds the triggers necessary for the armory secondary objective.
     */
    private void addSecondaryArmoryObjective(int playerID) 
    {
        // The armory techs are collected first, and each one becomes a condition on the trigger
        // created below.
        List<int> techList = UtilsCH_GetAllResearchTechsByType(playerID, RMScript.MiscTechType.TechARM);

        // Make sure we actually retrieved techs. If the list is empty, there was an error and
        // we should not add these triggers, or else the quest would never complete.
        if(techList.Count == 0) {
            RandomMap.Info("Failed to fetch the list of armory techs for player" + playerID + ". "
                +          "No armory objective triggers will be made.");
            return;
        }

        // The defaults, -1 for questID and an empty name, are used when these variables are not
        // set.
        int questID = RandomMap.VariableGet("questID", -1);
        string coords = RandomMap.VariableGet("secondaryObjectiveName", "");
        // The trigger must be created before the loop and effect below, because those calls attach
        // to the most recently created trigger.
        this.CreateTrigger("armoryObjectiveCompletePlayer" + playerID, true, false, false, 4, false, true);

        // One condition is added per tech, so the objective completes only when every fetched
        // armory tech has reached ResearchAchieved.
        for(int iTech = 0; iTech < techList.Count; iTech++) {
            this.TriggerCondition_TechStatusEquals(playerID, techList[iTech], 
                (int) RMScript.ResearchTechStatus.ResearchAchieved);
        }

        // Completing the quest objective is the trigger's single effect, run once all the
        // conditions above hold.
        this.TriggerEffect_QuestObjectiveComplete(questID, coords);
    }
/* #literal_sub secondaryObjective1 end */
}
