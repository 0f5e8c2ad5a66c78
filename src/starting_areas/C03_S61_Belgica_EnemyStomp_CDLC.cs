/*
 * Shared state and placement helpers for a random map script. The fields hold resource tiers,
 * spacing distances, slots for placement classes and constraints, and static unit and tech tables.
 * PlaceExternalObjects walks the external object list and turns each usable entry into either a
 * single-object definition ("proto") or a grouping ("group"). It registers each one by name in the
 * returned set and places it into its named area, either at the area's location or anywhere inside
 * it, applying that area's quest-target constraints. CreatePlayerAreas builds one single-blob area
 * at each eligible player's start location. Its two shorter overloads supply defaults: no debug
 * terrain, and AI players skipped.
 */
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
   bool isMapSkirmish;
  bool isTerrainPickerInitalized = false;
  TerrainData selectedData;
  string region;
  string questMapSize;
  int m_NextNuggetIndex = 1025;
  bool areNuggetsLegendary = false;
  bool m_TODStarted = false;

static Dictionary<string, int> dTechList = null;

int m_TechStatusInactive = 0;

static string[] m_CivPrefixArray;
static string[] m_CivNameArray;


static Dictionary<string, int> m_COMMON_UNITS = null;
static Dictionary<string, int>[] m_CUSTOM_UNITS = null;
static List<FactoryTechInfo>[] m_MILITARY_FACTORIES = null;
static List<UnitTechInfo>[] m_MILITARY_UNITS = null;
static string[,] m_SKIRMISH_GUARD_UNITS = null;
static string[] m_SKIRMISH_HIGH_RESOURCES_UNIT = null;
static string[] m_CONVERTING_PRIEST_UNITS = null;
static string[] m_CUSTOM_SURVIVAL_UNIT = null;
static string[] m_CUSTOM_SIEGE_BUILDING = null;
static string[] m_CUSTOM_SIEGE_UNIT = null;
static List<Dictionary<string, int>> m_NODE_CAPTURE_UNITS = null;
static string[] m_WALL_UNITS = null;
static List<MiscTechInfo>[] m_MISC_TECH = null;



   static Dictionary<string, List<int>> dAdvisorList = null;



// Advisor Milestone Tech List
 
static List<MilestoneTechInfo>[] m_MILESTONE_TECH = null;


 bool _gtInitComplete = false;
    bool _gtPreInitComplete = false;

/// <summary>
/// Five resource tiers, from very low to very high. Food, for example, rises 50, 75, 200, 600,
/// 1200. Stone is zero in every tier.
/// </summary>
const float cVeryLowFoodCount = 50.0f;
    const float cVeryLowWoodCount = 50.0f;
    const float cVeryLowGoldCount = 50.0f;
    const float cVeryLowStoneCount = 0.0f;

    const float cLowFoodCount = 75.0f;
    const float cLowWoodCount = 100.0f;
    const float cLowGoldCount = 50.0f;
    const float cLowStoneCount = 0.0f;

    const float cStandardFoodCount = 200.0f;
    const float cStandardWoodCount = 200.0f;
    const float cStandardGoldCount = 150.0f;
    const float cStandardStoneCount = 0.0f;

    const float cHighFoodCount = 600.0f;
    const float cHighWoodCount = 800.0f;
    const float cHighGoldCount = 600.0f;
    const float cHighStoneCount = 0.0f;

    const float cVeryHighFoodCount = 1200.0f;
    const float cVeryHighWoodCount = 1200.0f;
    const float cVeryHighGoldCount = 1200.0f;
    const float cVeryHighStoneCount = 0.0f;

    const float cAvoidAllDist = 2.0f;
    const float cAvoidWaterDist = 10.0f;
    const float cBigForestAvoidWaterDist = 25.0f;
    const float cOuterForestAvoidWaterDist = 70.0f;
    const float cAvoidLandDist = 3.0f;
    const float cAvoidCliffDist = 30.0f;
    const float cForestAvoidCliffDist = 25.0f;
    const float cOasisForestPlayerGroupingDist = 30.0f;
    const float cQuestTargetFarDist = 30.0f;

    const float cCliffPlayerGroupingDist = 50.0f;
    const float cPlayerGroupingDist = 5.0f;
    const float cMediumPlayerDist = 25.0f;
    const float cMinePlayerDist = 45.0f;

    const float cForestVsResourcesDist = 4.0f;
    const float cCliffVsCliffDist = 15.0f;
    const float cCliffVsForestDist = 50.0f;
    const float cOuterForestVsForestDist = 50.0f;

    const float cDeerVsGoldDist = 5.0f;
    const float cDeerVsGoldBufferDist = 10.0f;
    const float cDeerVsStoneDist= 5.0f;
    const float cDeerVsStoneBufferDist= 10.0f;
    const float cDeerVsTreeDist= 6.0f;
    const float cDeerVsTreeBufferDist = 10.0f;
    const float cLakeVsLakeDist = 40.0f;
    const float cBerryVsBerryDist = 40.0f;

    const float cFishNearShoreDist =6.0f;
    const float cFarPlayerGroupingDist = 30.0f;

    const float cMinesAvoidPlayers = 30.0f;
    const float cMinesAvoidPlayersMapFactor = 5.0f;

    const float cAvoidForestDist = 5.0f;
    const float cAvoidHillDist = 35.0f;
    const float cBerryVsForestDist = 10.0f;
    const float cBigForestVsBigForestDist= 100.0f;
    const float cCliffAvoidWaterDist = 70.0f;
    const float cDangerousVsDangerousDist = 60.0f;
    const float cDangerousVsForestDist = 10.0f;
    const float cDeerPlayerGroupingConstraint = 30.0f;
    const float cDeerVsDeerDist = 40.0f;
    const float cFarPlayerConstraintDist = 60.0f;
    const float cFishVsFishDist = 16.0f;
    const float cForestAvoidWaterDist = 0.0f;
    const float cForestPlayerGroupingConstraintDist = 60.0f;
    const float cForestVsForestDist = 50.0f;
    const float cGoldVsGoldDist = 75.0f;
    const float cPlayerConstraintDist = 30.0f;
    const float cPredatorVsForestDist = 10.0f;
    const float cPredatorVsPredatorDist = 80.0f;
    const float cQuestTargetConstraintDist = 5.0f;
    const float cShortAvoidCliffDist = 2.0f;
    const float cStoneVsStoneDist = 75.0f;

  /// <summary>
  /// Every class and constraint slot below starts null, so any code that reads one must run after
  /// it has been assigned.
  /// </summary>
  Class mClassPlayer = null;
  Class mClassCliff = null;
  Class mClassForest = null;
  Class mQuestTargetClass = null;
  Class mClassHill = null;
  Class mClassIsland = null;
  Class mClassLake = null;
  Class mClassMineCluster = null;
  Class mClassSpawner = null;
  Class mClassPath = null;
  Class mClassDangerousAndHerdable = null;

  Constraint mAvoidAll = null;
  Constraint mAvoidWater = null;
  Constraint mCliffAvoidWater = null;
  Constraint mForestAvoidWater = null;
  Constraint mOuterForestAvoidWater = null;
  Constraint mAvoidLand = null;
  Constraint mAvoidCliff= null;
  Constraint mShortAvoidCliff = null;
  Constraint mPlayerConstraint = null;
  Constraint mQuestTargetConstraint = null;
  Constraint mQuestTargetConstraintFar = null;
  Constraint mCliffPlayerGroupingConstraint = null;
  Constraint mForestPlayerGroupingConstraint = null;
  Constraint mOasisForestPlayerGroupingConstraint = null;
  Constraint mFarPlayerConstraint = null;
  Constraint mMediumPlayerConstraint = null;
  Constraint mForestVsResources = null;
  Constraint mLakeVsLake = null;
  Constraint mCliffVsForest = null;
  Constraint mOuterForestVsForest = null;
  Constraint mForestVsForest = null;
  Constraint mBigForestVsBigForest = null;
  Constraint mGoldVsGold = null;
  Constraint mStoneVsStone = null;
  Constraint mAvoidHills = null;
  Constraint mDeerVsDeer = null;
  Constraint mDeerVsGold = null;
  Constraint mDeerVsStone = null;
  Constraint mDeerVsTree = null;
  Constraint mBerryVsBerry = null;
  Constraint mBerryVsForest = null;
  Constraint mPredatorVsPredator = null;
  Constraint mPredatorVsForest = null;
  Constraint mDangerousVsDangerous = null;
  Constraint mDangerousVsForest = null;
  Constraint mFishVsFish = null;
  Constraint mFishNearShore = null;
  Constraint mFishAvoidEdgeOfMap = null;
  Constraint mAvoidForest = null;
  Constraint mInsideOasis = null;
  Constraint mDeerPlayerGroupingConstraint = null;
  Constraint mCliffVscliff = null;
  Constraint mForestAvoidCliff = null;
  Constraint mBigForestAvoidWater = null;
  Constraint mInsideCanyon = null;
  Constraint mMinePlayerGroupingConstraint = null;
  Constraint mMinesAvoidPlayers = null;

  CliffRampDistanceConstraint arabiaRampConstraint = null;
  CliffEdgeDistanceConstraint arabiaEdgeConstraint = null;
   
  Area mForest = null;
  Area mBigCliff = null;
  
  
  /// <summary>
  /// Spacing values for starting resources: 7 for general avoidance and 14 for keeping gold and
  /// stone apart.
  /// </summary>
  const float cStartingResourcesAvoidAll = 7.0f;
  const float cStartingResourcesGoldVsStone = 14.0f;
  Constraint mStartingResourceAvoidAll = null;
  Constraint mStartingResourceAvoidAllLow = null;
  
  Constraint mStartingResourceStoneVsGold = null;   
  Constraint mStartingResourceStoneVsStone = null;   

  float[,] resourcesTable;

  int[] mapSizeArray;

   int[,] mapResourcesTable;
   
   
   
   
        /*
        This function adds the external art objects. It goes through the external object
    list and adds all the necessary objects and groupings. The function returns the dictionaries to be used to place the objects on the map. 
    */
  ExternalObjectSet PlaceExternalObjects(Class questTargetClass, float clusterDistance)
  {
    // Both dictionaries are created up front, so the returned set has empty, non-null lists even
    // when every entry is skipped.
    ExternalObjectSet externalObjectSet = new ExternalObjectSet();
    externalObjectSet.ObjectList = new Dictionary<string, ObjectDef>();
    externalObjectSet.GroupingList = new Dictionary<string, Grouping>();

    // The loop index is the handle passed to every ExternObjGet accessor for the same entry.
    for (int externObj = 0; externObj < cNumberExternalObjects; externObj++)
    {
      // Find the area to place it into
      string areaName = ExternObjGetArea(externObj);
      Area area = FindArea(areaName);
      // An entry whose area name matches no built area is dropped silently.
      if (area == null)
        continue;

      // Find the player to place it for
      int playerID = ExternObjGetTeam(externObj);
      // A negative team skips the entry, while team 0 is still placed.
      if (playerID < 0)
        continue;

      // Get the array of art to place
      string data = ExternObjGetData(externObj);
      // Empty data skips the entry before its type is read, so even a zero-count entry needs data
      // to be registered.
      if (data == "")
        continue;
                
      // Get any quest target constraints
      List<Constraint> constraintsForArea = null;
      // When the area has no entry, TryGetValue leaves constraintsForArea null, and the null
      // checks below depend on that.
      mQuestTargetConstraints.TryGetValue(areaName, out constraintsForArea);

      // Figure out if we're forcing the quest target to the center of the area
      bool forceToCenter = ExternObjGetForceToCenter(externObj);
      // The entry's own flag wins only when it is true. Otherwise the per-area setting decides,
      // and a missing area key yields false. For example, entry false and area true places at the
      // area location.
      if (!forceToCenter)
      {
        mQuestTargetPlaceAtCenter.TryGetValue(areaName, out forceToCenter);
      }

      // Get the entity type
      string type = ExternObjGetType(externObj);
      // Get entity name
      string name = ExternObjGetName(externObj);

      if (type == "proto")
      {
        ObjectDef od = new ObjectDef(name);
        // Dictionary.Add throws on a duplicate key, so two proto entries with the same name fail
        // here. The object is registered before the count check, so a count of 0 still lists it
        // without placing anything.
        externalObjectSet.ObjectList.Add(name, od);

        int count = ExternObjGetCount(externObj);
        if (count > 0)
        {
          if (ExternObjGetUseQuestTargetIndicator(externObj))
          {
            // A quest-target indicator is attached only to protos that will actually be placed,
            // that is, with a count above zero.
            od.SetQuestTargetIndicator("Effects\\GamePlay\\Highlight\\Highlight.xml");
          }

          // The data string is added as one item clustered by clusterDistance. Class, constraints
          // and placement follow only if AddItem reports success.
          if (od.AddItem(data, 1, clusterDistance))
          {
            // THIS IS THE QUEST TARGET CLASS
            if (questTargetClass != null)
            {
              od.AddToClass(questTargetClass);
            }

            if (constraintsForArea != null)
            {
              foreach (Constraint constraint in constraintsForArea)
              {
                od.AddConstraint(constraint);
              }
            }

            if (forceToCenter)
            {
              // PlaceAtAreaLoc and PlaceInArea both take the full count for this player. The
              // difference is only whether copies go to the area's location or anywhere within it.
              od.PlaceAtAreaLoc(playerID, area, count);
            }
            else
            {
              od.PlaceInArea(playerID, area, count);
            }
          }
        }
        
      }
      else if (type == "group")
      {
        Grouping grouping = new Grouping(name, data);
        // Groupings may extend past the map edge without failing placement.
        grouping.SetGroupingPlaceOffMapOK(true);
        // Groupings live in their own dictionary, so a group may share a name with a proto. Two
        // groups with the same name still throw.
        externalObjectSet.GroupingList.Add(name, grouping);

        int count = ExternObjGetCount(externObj);
        if (count > 0)
        {
          // Unlike protos, groupings get no quest-target indicator and need no AddItem success
          // before they are classed and placed.
          if (questTargetClass != null)
          {
            grouping.AddToClass(questTargetClass);
          }

          // Rotation settings are read only for groupings that will be placed, that is, with a
          // count above zero.
          GroupingRotationType rotationType = ExternObjGetGroupingRotationType(externObj);
          grouping.SetRotationType(rotationType);

          bool rotateToUnit = ExternObjGetGroupingRotateUnitOrientations(externObj);
          grouping.SetRotateUnitOrientations(rotateToUnit);

          if (constraintsForArea != null)
          {
            foreach (Constraint constraint in constraintsForArea)
            {
              grouping.AddConstraint(constraint);
            }
          }
          
          if (forceToCenter)
          {
          grouping.PlaceAtAreaLoc(playerID, area, count);
          }
          else
          {
          grouping.PlaceInArea(playerID, area, count);
          }
        }
      }
    }

    return externalObjectSet;
  }
   
void CreatePlayerAreas(Class playerAreaClass, int tiles, bool debug, bool ignoreAI)
   {
      // One fraction serves as both minimum and maximum size, so every player area aims at the
      // same tile count.
      float playerAreaFraction = AreaTilesToFraction(tiles);
      // The loop starts at 1, so player 0 never gets an area.
      for (int i=1; i < cNumberPlayers; i++)
      {
         // With ignoreAI set, non-human players are skipped. Spectators are skipped regardless of
         // the flag.
         if( ignoreAI && ! IsPlayerHuman( i ) )
         {
            continue;
         }
         
         if( IsPlayerSpectator(i)) {
           continue;
         }
         
         // The area name, for example "Player3" for player 3, is the same key passed to
         // SetQuestTargetPlaceAtCenter below. That marks quest targets in this area for placement
         // at its center.
         Area area = new Area("Player" + i);
         area.SetAsPlayersArea(i);
         area.SetSize(playerAreaFraction, playerAreaFraction);
         area.AddToClass(playerAreaClass);
         // Full coherence with exactly one blob keeps each player area a single compact region
         // around the start location.
         area.SetCoherence(1.0f);
         if (debug == true)
         {
            // Debug mode paints the area with a visible tile so its extent can be seen on the map.
            area.SetTerrainType( "greek\\citytile01_df" );
         }
         area.SetMinBlobs(1);
         area.SetMaxBlobs(1);
         area.SetToPlayerLoc(i);
         // A failed build is not reported as a warning.
         area.SetWarnFailure(false);
         area.SetQuest(true);
         area.Build();
         SetQuestTargetPlaceAtCenter("Player" + i, true);
       }
   }

   void CreatePlayerAreas(Class playerAreaClass, int tiles, bool debug)
   {
     // Defaults to skipping AI players.
     CreatePlayerAreas(playerAreaClass, tiles, debug, true);
   }
   
   void CreatePlayerAreas(Class playerAreaClass, int tiles)
   {
     // Defaults to no debug terrain, and through the overload above to skipping AI players.
     CreatePlayerAreas(playerAreaClass, tiles, false);
   }


   
}
