/*
 * Builds five random-map layouts as parts of RMScript: Equal Footing, Black Forest, Arabia,
 * Sheltered Pass and Mountain Crossing. Each layout has three pieces: a map-size setter that fills
 * mapSizeArray from base sizes and a team-size scale, a terrain setter, and a create method. Every
 * create method calls createRandomMapClasses and then createMapConstraints, builds lists from the
 * constraint fields those calls set, places players and starting resources, declares forests,
 * cliffs and water, builds them, and then scatters mines, animals, trees and nuggets.
 * SetStatusText reports progress from 0.3 to 0.9 along the way. Arabia shares mBigCliff and its
 * derived constraints between its cliff builder and its create method, so that builder must run
 * before those constraints are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This script defines the conditions for generating the map
/// </summary>
public partial class RMScript : RandomMap
{
    #region EQUAL FOOTING

    /// <summary>
    /// Passes the baseline base sizes for the four map sizes and the four team-size scales to
    /// setMapSizeArray together with maxTeam. Arabia and Sheltered Pass build mapSizeArray inline
    /// from the same kind of values instead.
    /// </summary>
    void setBaselineMapSizeArray(int maxTeam)
    {
        setMapSizeArray(maxTeam, baselineMapSizeBaseSmall, baselineMapSizeBaseMedium, baselineMapSizeBaseLarge, baselineMapSizeBaseHuge,
            baselineMapSizeScaleTeamOfOne, baselineMapSizeScaleTeamOfTwo, baselineMapSizeScaleTeamOfThree, baselineMapSizeScaleTeamOfFour);
    }

    /// <summary>
    /// Equal Footing, Black Forest and Sheltered Pass all end up in setShelteredPassMapTerrain, so
    /// changing that method changes the terrain of all three maps.
    /// </summary>
    void setBaselineMapTerrain()
    {
        // Any terrain on rolling hills, as Sheltered Pass
        setShelteredPassMapTerrain();
    }

    /// <summary>
    /// settingMapResources is the row of mapResourcesTable for every resource count below and is
    /// also handed to placeStartingResources; settingMapSize is passed to player placement and to
    /// the constraints.
    /// </summary>
    void createBaselineMapShort(RMScript.mapLoaderMapTypes settingMapType, int[,] mapResourcesTable,
        int settingStartingResources, int settingMapResources, int settingFormation, int settingMapSize)
    {
        ////////////////////////////////////
        // define classes, constraints, areas
        createRandomMapClasses();

        //Make the constraints
        createMapConstraints(5f, cAvoidHillDist, 10f,
                                cBigForestVsBigForestDist, 70f, 60f, 10f, 30f, 40f,
                                60f, cFishVsFishDist, 0.0f, 30f,
                                cForestVsForestDist, 75f, 30f, 10f,
                                cPredatorVsPredatorDist, 5f, 2f, 75f, settingMapSize);

        // Each placement call gets its own list of rules. The lists read fields that
        // createMapConstraints has just set, so they must be built after that call and not before.
        List<Constraint> forestConstraints = new List<Constraint>
            {mAvoidAll, mForestVsForest, mForestVsResources, mForestPlayerGroupingConstraint};
        List<Constraint> goldMineConstraints = new List<Constraint>
            {mAvoidAll, mMinesAvoidPlayers, mGoldVsGold, mAvoidWater};
        List<Constraint> stoneMineConstraints = new List<Constraint>
            {mAvoidAll, mMinesAvoidPlayers, mStoneVsStone, mAvoidWater};
        List<Constraint> huntableConstraints = new List<Constraint>
            {mDeerVsDeer, mDeerVsGold, mDeerVsStone, mDeerVsTree, mAvoidWater, mDeerPlayerGroupingConstraint};
        List<Constraint> predatorConstraints = new List<Constraint>
            {mAvoidAll, mAvoidWater, mPredatorVsPredator, mPredatorVsForest, mFarPlayerConstraint};
        List<Constraint> dangerousHerdableConstraints = new List<Constraint>
            {mAvoidAll, mAvoidWater, mDangerousVsDangerous, mDangerousVsForest, mFarPlayerConstraint};
        List<Constraint> mediumTreeConstraints = new List<Constraint>
            {mAvoidAll, mAvoidWater, mMediumPlayerConstraint};
        List<Constraint> berryConstraints = new List<Constraint>
            {mAvoidAll, mAvoidWater, mBerryVsBerry, mBerryVsForest, mFarPlayerConstraint};

        ////////////////////////////////////
        SetStatusText("", 0.3f);
        // Players must have locations before their starting groupings are placed, and the
        // starting-resource constraints must exist before placeStartingResources uses them, so
        // these four calls keep this order.
        PlacePlayersInFormation(RMScript.ePlayerFormations.eDefaultCircleSpawn, settingMapSize);
        placeStartingGroupings();
        createStartingResourceConstraints(cStartingResourcesAvoidAll, cStartingResourcesGoldVsStone);
        placeStartingResources(settingMapResources);

        SetStatusText("", 0.4f);
        // Open land with scattered forests, four for each player
        createForest(forestConstraints, "forest", 4 * cNumberNonSpectatorPlayers, AreaTilesToFraction(250), AreaTilesToFraction(400),
                        forestType, 0.6f, 0.0f, 0.0f, 1, 3, 5f, 20f, 0.3f, 4, -1f, -1f, false, 0f, false);
        // Declared areas are built here, before the gold, stone and animal placements below, so
        // those placements work on terrain that already holds the forests.
        BuildAllAreas();

        SetStatusText("", 0.7f);

        // Each player gets the same gold, stone and huntables, the table's amounts, around his own town
        float nearPlayerMin = XMetersToFraction(40f);
        // Ring around each town where its mines and herds go. Both bounds are converted from
        // meters to map fractions, which are the units the placement calls take.
        float nearPlayerMax = XMetersToFraction(80f);
        // Player indices start at 1 and run up to cNumberPlayers - 1; index 0 is never visited.
        for (int p = 1; p < cNumberPlayers; p++)
        {
            // Spectators get no resources, so only active players receive a share.
            if (IsPlayerSpectator(p))
            {
                continue;
            }
            float x = PlayerLocXFraction(p);
            float z = PlayerLocZFraction(p);
            // The table's column 5 is read directly as a count for this one player rather than
            // through GetResourcePerPlayerFromTable. For example, a value of 2 in the chosen row
            // places two gold mines between 40 m and 80 m of every active town.
            createGoldMine(goldMineConstraints, "GoldMine Player: " + p, mapResourcesTable[settingMapResources, 5], nearPlayerMin, nearPlayerMax, x, z, RMScript.mapMineSizes.eMaxMine);
            createStoneMine(stoneMineConstraints, "StoneMine Player: " + p, mapResourcesTable[settingMapResources, 7], nearPlayerMin, nearPlayerMax, x, z, RMScript.mapMineSizes.eMaxMine);
            // Column 2 gives the number of herds for this player. Each herd holds between
            // suggestedHuntableNum and suggestedHuntableNum + 2 animals and stays within
            // nearPlayerMax of the town.
            createSkirmishHuntables(huntableConstraints, "Huntables Player: " + p, mapResourcesTable[settingMapResources, 2], suggestedHuntableNum, suggestedHuntableNum + 2, nearPlayerMax, x, z);
        }

        SetStatusText("", 0.8f);

        // Predators and dangerous animals are not tied to a town. Their totals come from columns 3
        // and 4 through GetResourcePerPlayerFromTable, and they are kept far from players by
        // mFarPlayerConstraint.
        createPredators(predatorConstraints, "predator", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 3), 1, suggestedPredatorNum);
        createDangerousOrHerdables(dangerousHerdableConstraints, "dangerous", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 4));

        SetStatusText("", 0.9f);

        // Column 0 gives the straggler trees and column 1 the berry bushes, which are placed in
        // clumps of 4.
        createStragglerTrees(mediumTreeConstraints, "straggler tree", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 0));
        createBerryTrees(berryConstraints, "BerryBush", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 1), 4);

        // Nuggets: Easy Medium Hard Moose
        GenerateNuggets("Standard", mClassPlayer, mQuestTargetClass, mClassCliff, true);

        Info("Finished generating Equal Footing Map");
    }
    #endregion

    #region THE BLACK FOREST

    /// <summary>
    /// Same delegation as the baseline map, using the Black Forest base sizes and scales.
    /// </summary>
    void setBlackForestMapSizeArray(int maxTeam)
    {
        setMapSizeArray(maxTeam, blackForestMapSizeBaseSmall, blackForestMapSizeBaseMedium, blackForestMapSizeBaseLarge, blackForestMapSizeBaseHuge,
            blackForestMapSizeScaleTeamOfOne, blackForestMapSizeScaleTeamOfTwo, blackForestMapSizeScaleTeamOfThree, blackForestMapSizeScaleTeamOfFour);
    }

    void setBlackForestMapTerrain()
    {
        // Any terrain on rolling hills, as Sheltered Pass
        setShelteredPassMapTerrain();
    }

    /// <summary>
    /// Places forests itself by sampling random positions instead of using createForest, and puts
    /// mines and most herds at four points set by PlaceResourceInQuadrants.
    /// </summary>
    private void createBlackForestMapShort(RMScript.mapLoaderMapTypes settingMapType, int[,] mapResourcesTable,
        int settingStartingResources, int settingMapResources, int settingFormation, int settingMapSize)
    {
        ////////////////////////////////////
        // define classes, constraints, areas
        createRandomMapClasses();

        //Make the constraints
        createMapConstraints(5f, cAvoidHillDist, 10f,
                                30f, 70f, 60f, 10f, 30f, 50f,
                                cMinePlayerDist, cFishVsFishDist, 0.0f, 30f,
                                50f, 65f, 30f, 10f,
                                cPredatorVsPredatorDist, 5f, 2f, 75f, settingMapSize);

        // Changes the buffer of the big-forest rule that createMapConstraints just built. It must
        // follow that call, or the value would be replaced.
        mBigForestVsBigForest.SetBufferDistance(2.0f);

        // These two rules are used only for the herds near each town
        // (skirmishHuntableConstraints): the first keeps 20 from the player class, and the second
        // is a 25 distance rule against huntableType.
        Constraint farHerdableConstraint = new ClassDistanceConstraint("deer avoid player", mClassPlayer, 20.0f);
        Constraint staysInSmallHerdConstraint = new TypeDistanceConstraint("near player deer v deer", huntableType, 25.0f);

        // Forests get only these two rules and no mAvoidAll, because the sampling loop below
        // already spaces them from each other and from towns.
        List<Constraint> forestVsPlayerConstraintList = new List<Constraint>
            {mBigForestVsBigForest, mForestPlayerGroupingConstraint};
        List<Constraint> primaryGoldMineConstraints = new List<Constraint>
            {mAvoidAll, mMinesAvoidPlayers, mGoldVsGold, mAvoidWater};
        List<Constraint> primaryStoneMineConstraints = new List<Constraint>
            {mAvoidAll, mMinesAvoidPlayers, mStoneVsStone, mAvoidWater};
        List<Constraint> huntableConstraints = new List<Constraint>
            {mDeerVsDeer, mDeerVsGold, mDeerVsStone, mDeerVsTree, mAvoidWater, mDeerPlayerGroupingConstraint};
        List<Constraint> predatorConstraints = new List<Constraint>
            {mAvoidAll, mAvoidWater, mPredatorVsPredator, mPredatorVsForest, mFarPlayerConstraint};
        List<Constraint> dangerousHerdableConstraints = new List<Constraint>
            {mAvoidAll, mAvoidWater, mDangerousVsDangerous, mDangerousVsForest, mFarPlayerConstraint};
        List<Constraint> mediumTreeConstraints = new List<Constraint>
            {mAvoidAll, mAvoidWater, mMediumPlayerConstraint};
        List<Constraint> berryConstraints = new List<Constraint>
            {mAvoidAll, mAvoidWater, mBerryVsBerry, mBerryVsForest, mFarPlayerConstraint};
        List<Constraint> skirmishHuntableConstraints = new List<Constraint>
            {mAvoidAll, staysInSmallHerdConstraint, farHerdableConstraint, mAvoidWater, mDeerVsTree};

        ////////////////////////////////////
        SetStatusText("", 0.3f);
        PlacePlayersInFormation(RMScript.ePlayerFormations.eDefaultCircleSpawn, settingMapSize);
        placeStartingGroupings();
        createStartingResourceConstraints(cStartingResourcesAvoidAll, cStartingResourcesGoldVsStone);
        placeStartingResources(settingMapResources);

        SetStatusText("", 0.4f);
        //Players
        int maxTeamSize;
        // GetFirstPlayerOnTeam(1) returns -1 when team 1 has no players, and then only team 0 is
        // counted. Otherwise the larger team is used, so 3 against 2 gives maxTeamSize 3.
        if (GetFirstPlayerOnTeam(1) == -1)
        {
            maxTeamSize = GetNumberPlayersOnTeam(0);
        }
        else
        {
            maxTeamSize = Math.Max(GetNumberPlayersOnTeam(0), GetNumberPlayersOnTeam(1));
        }

        int numForest = 0;
        int forestTileTarget = 0;
        int stragglerCount = 0;
        // The map size picks the forest count, the tile size of each forest and the number of
        // straggler trees. For example, medium with maxTeamSize 3 gives 10 + 9 = 19 forests of
        // 1500 tiles and 15 stragglers. A size outside 0 to 3 leaves all three at 0, so no forests
        // or stragglers are placed.
        switch (settingMapSize) // small, medium, large, giant
        {
            case 0:
                numForest = 8 + (maxTeamSize * 2);
                forestTileTarget = 1200;
                stragglerCount = 10;
                break;
            case 1:
                numForest = 10 + (maxTeamSize * 3);
                forestTileTarget = 1500;
                stragglerCount = 15;
                break;
            case 2:
                numForest = 14 + (maxTeamSize * 3);
                forestTileTarget = 1600;
                stragglerCount = 20;
                break;
            case 3:
                numForest = 18 + (maxTeamSize * 3);
                forestTileTarget = 1800;
                stragglerCount = 25;
                break;
        }
        // Generate non-overlapping forest placement positions
        List<Vector<float>> forestLocs = new List<Vector<float>>();
        // Town positions in map fractions, from active players only, which new forests must keep
        // clear of.
        List<Vector<float>> playerLocs = new List<Vector<float>>();
        for (int p = 1; p < cNumberPlayers; p++)
        {
            if (!IsPlayerSpectator(p))
            {
                playerLocs.Add(new Vector<float>() { X = PlayerLocXFraction(p), Z = PlayerLocZFraction(p) });
            }
        }

        // A forest centre must be more than 90 m from every earlier forest centre and more than 70
        // m from every town.
        float avoidForestDist = XMetersToFraction(90.0f);
        float avoidPlayerDist = XMetersToFraction(70.0f);
        // Rejection sampling: each forest tries random points until one passes or 100 attempts
        // have failed. A forest that never finds a point is skipped, so numForest is only an upper
        // bound on how many forests are made.
        for (int f = 0; f < numForest; f++)
        {
            Vector<float> newLoc;
            int attempts = 0;
            bool success = false;
            do
            {
                // Points are drawn uniformly over the whole map, edges included, in fractions from
                // 0 to 1.
                newLoc = new Vector<float>() { X = RandFloat(0f, 1f), Z = RandFloat(0f, 1f) };
                // TrueForAll returns true on an empty list, so the first forest only has to clear
                // the towns.
                if (forestLocs.TrueForAll(p => VectorDistance(p, newLoc) > avoidForestDist)
                    && playerLocs.TrueForAll(p => VectorDistance(p, newLoc) > avoidPlayerDist))
                {
                    // Success ends the loop at once, and attempts counts only failures, so at most
                    // 100 points are drawn.
                    success = true;
                }
                else
                {
                    attempts++;
                }
            }
            while (attempts < 100 && !success);

            if (success)
            {
                // Only accepted points are recorded, so later forests are spaced against placed
                // forests alone.
                forestLocs.Add(newLoc);
                // The name uses the loop index, so when a forest is skipped its number is missing
                // from the names.
                Area forest = new Area("forest" + f.ToString());
                forest.SetLocation(newLoc.X, newLoc.Z);
                forest.SetWarnFailure(false);
                // The size ranges from 95% of forestTileTarget up to the full target; for example,
                // 1500 tiles gives between 1425 and 1500.
                forest.SetSize(AreaTilesToFraction(forestTileTarget) * 0.95f, AreaTilesToFraction(forestTileTarget));
                forest.SetForestType(forestType);
                forest.SetForestDensity(0.4f);
                forest.SetForestClumpiness(0.0f);
                forest.SetCoherence(0.15f);
                forest.SetSmoothDistance(15);
                forest.AddToClass(mClassForest);
                // The two forest rules are attached to each area before BuildAllAreas runs.
                forestVsPlayerConstraintList.ForEach(c => forest.AddConstraint(c));
            }
        }
        // Builds every sampled forest in one pass, before any mine or animal is placed.
        BuildAllAreas();

        SetStatusText("", 0.7f);

        // The callback receives xDir, zDir, the quadrant index and the count for that quadrant.
        // With directions of -1 or 1, the centre 0.5 + 0.25 * dir is 0.25 or 0.75, so each mine
        // group lies within 0.24 of a quadrant centre.
        PlaceResourceInQuadrants(GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 5),
            (float xDir, float zDir, int index, int count) =>
            {
                createGoldMine(primaryGoldMineConstraints, "GoldMine Quad: " + index, count, 0f, .24f, 0.5f + 0.25f * xDir, 0.5f + 0.25f * zDir, RMScript.mapMineSizes.eMaxMine);
            });
        PlaceResourceInQuadrants(GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 7),
            (float xDir, float zDir, int index, int count) =>
            {
                createStoneMine(primaryStoneMineConstraints, "StoneMine Quad: " + index, count, 0f, .24f, 0.5f + 0.25f * xDir, 0.5f + 0.25f * zDir, RMScript.mapMineSizes.eMaxMine);
            });

        SetStatusText("", 0.8f);

        // Huntables near each player
        for (int n = 1; n < cNumberPlayers; n++)
        {
            if (!IsPlayerSpectator(n))
            {
                // A rule that keeps this player's herd within 30 of that player's own area, which
                // is looked up by the name "Player" plus the index. It is added to the shared list
                // for one call only.
                AreaMaxDistanceConstraint awayFromForest = new AreaMaxDistanceConstraint("player max" + n.ToString(), FindArea("Player" + n), 30f);
                skirmishHuntableConstraints.Add(awayFromForest);
                createSkirmishHuntables(skirmishHuntableConstraints, "playerhuntables" + n, 1, suggestedHuntableNum, suggestedHuntableNum + 2, RandomMap.XMetersToFraction(40f));
                // Removing it right away returns skirmishHuntableConstraints to its base rules, so
                // the next player's herd is not also held near this player.
                skirmishHuntableConstraints.Remove(awayFromForest);
            }
        }

        // After the one herd near each town, the table's column 2 herds go to the quadrant centres
        // with the general huntable rules.
        PlaceResourceInQuadrants(GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 2),
            (float xDir, float zDir, int index, int count) =>
            {
                createSkirmishHuntables(huntableConstraints, "Huntables Quad: " + index, count, suggestedHuntableNum, suggestedHuntableNum + 2, .24f, 0.5f + 0.25f * xDir, 0.5f + 0.25f * zDir);
            });

        createPredators(predatorConstraints, "predator", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 3), 1, suggestedPredatorNum);
        createDangerousOrHerdables(dangerousHerdableConstraints, "dangerous", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 4));

        SetStatusText("", 0.9f);

        // Straggler trees here come from the map-size switch and not from the table, so the
        // resource setting does not change their number.
        createStragglerTrees(mediumTreeConstraints, "straggler tree", stragglerCount);

        createBerryTrees(berryConstraints, "BerryBush", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 1), 4);

        // Nuggets: Easy Medium Hard Moose
        GenerateNuggets("Standard", mClassPlayer, mQuestTargetClass, mClassCliff, true);

        Info("Finished generating Black Forest Map");
    }
    #endregion

    #region ARABIA

    /// <summary>
    /// maxTeam picks the scale, and any value outside 1 to 4 keeps 1. The cast truncates each
    /// product; for example, a base of 200 and a scale of 1.25 gives 250, and 1.26 gives 252.
    /// </summary>
    void setArabiaMapSizeArray(int maxTeam)
    {
        float teamScale = 1f;
        switch (maxTeam)
        {
            case 1:
                teamScale = arabiaMapSizeScaleTeamOfOne;
                break;
            case 2:
                teamScale = arabiaMapSizeScaleTeamOfTwo;
                break;
            case 3:
                teamScale = arabiaMapSizeScaleTeamOfThree;
                break;
            case 4:
                teamScale = arabiaMapSizeScaleTeamOfFour;
                break;
        }

        // mapSizeArray is indexed by settingMapSize, and createArabiaMapShort reads it again to
        // size the oasis count.
        mapSizeArray = new int[] { 
            (int)(arabiaMapSizeBaseSmall*teamScale), (int)(arabiaMapSizeBaseMedium*teamScale), 
            (int)(arabiaMapSizeBaseLarge*teamScale), (int)(arabiaMapSizeBaseHuge*teamScale) };
    }

    /// <summary>
    /// Places teams on two north–south lines facing each other, then sets up the starting groupings
    /// and constraints. Callers therefore only need placeStartingResources afterwards.
    /// </summary>
    void placeMapPlayersArabia(RMScript.mapLoaderGameModeTypes gameMode)
    {
        // Ranked and unranked PvP use fixed lines at x = 0.1 and x = 0.9 from z 0.2 to 0.8. Team 1
        // is placed only when it has players.
        if (gameMode == RMScript.mapLoaderGameModeTypes.eUnrankedPvP || gameMode == RMScript.mapLoaderGameModeTypes.eRankedPvP)
        {
            SetTeamSpacingModifier(0.7f);
            SetPlacementTeam(0);
            PlacePlayersLine(0.1f, 0.2f, 0.1f, 0.8f, 0.1f, 0.1f);
            if (GetFirstPlayerOnTeam(1) != -1)
            {
                SetPlacementTeam(1);
                PlacePlayersLine(0.9f, 0.2f, 0.9f, 0.8f, 0.1f, 0.1f);
            }
        }
        else
        {
            SetTeamSpacingModifier(0.7f);
            // Other modes keep the line at least 0.1 from the edge, or 20 tiles in from it if that
            // is more. Team 1 is laid out from north to south and is placed before team 0.
            float xPos = Math.Max(XTilesToFraction(20), 0.1f);
            if (GetFirstPlayerOnTeam(1) != -1)
            {
                SetPlacementTeam(1);
                PlacePlayersLine(1f - xPos, 0.8f, 1f - xPos, 0.2f, 0.0f, 0.0f);
            }
            SetPlacementTeam(0);
            PlacePlayersLine(xPos, 0.2f, xPos, 0.8f, 0.0f, 0.0f);
        }

        placeStartingGroupings();
        createStartingResourceConstraints(cStartingResourcesAvoidAll, cStartingResourcesGoldVsStone);
    }

    /// <summary>
    /// Builds one large central cliff area and keeps three constraints derived from it in fields.
    /// createArabiaMapShort adds those constraints to forest and resource lists, so this method
    /// must run first.
    /// </summary>
    void createArabiaBigCliff()
    {

        mBigCliff = new Area("big cliff");
        mBigCliff.SetSize(0.40f, 0.4f);
        mBigCliff.SetWarnFailure(true);
        mBigCliff.SetCliffType(cliffType);
        mBigCliff.AddToClass(mClassCliff);
        mBigCliff.AddConstraint(mCliffPlayerGroupingConstraint);
        // The two segments run the full height of the map at x = 0.35 and x = 0.65. They pull the
        // cliff along two north–south lines between the player lines at x = 0.1 and x = 0.9.
        mBigCliff.AddInfluenceSegment(0.35f, 0f, 0.35f, 1f);
        mBigCliff.AddInfluenceSegment(0.65f, 0f, 0.65f, 1f);

        // Cliff height elevation
        mBigCliff.SetCliffEdge(8, 0.08f, 0.02f, 1.0f, 0);
        mBigCliff.SetCliffHeight(-6.0f, 1.0f, 1.0f, false);

        // The cliff is made of 3 to 5 blobs, spaced between 75 and 105 apart.
        mBigCliff.SetMinBlobs(3);
        mBigCliff.SetMaxBlobs(5);
        mBigCliff.SetMinBlobDistance(75.0f);
        mBigCliff.SetMaxBlobDistance(105.0f);
        mBigCliff.SetCoherence(0.5f);
        mBigCliff.SetSmoothDistance(15);

        mBigCliff.SetLocation(0.5f, 0.5f);
        // Build is called on this area right away instead of waiting for BuildAllAreas, so the
        // constraints made below refer to a cliff that already exists.
        mBigCliff.Build();

        // mInsideCanyon keeps objects within 1 of the cliff area, arabiaEdgeConstraint uses a
        // distance of 10 from its edge, and arabiaRampConstraint uses 20 from its ramps.
        mInsideCanyon = new AreaMaxDistanceConstraint("CanyonConstraint", mBigCliff, 1.0f);
        arabiaEdgeConstraint = new CliffEdgeDistanceConstraint("ArabiaEdgeConstraint", mBigCliff, 10.0f);
        arabiaRampConstraint = new CliffRampDistanceConstraint("Arabia cliff ramp constraint", mBigCliff, 20.0f);
    }

    void setArabiaMapTerrain()
    {
        List<String> terrainTypes = new List<String>
            {"Persian Rock", "Egyptian Sand", "Roman Inland", "Egyptian Rock", "Meso Valley", "Persian Valley", "Indian Marsh"};
        // The first argument is false here and the candidates are limited to these seven named
        // terrains. The other maps pass true and null.
        GetRandomTerrain(false, terrainTypes);

        SetMapElevationParameters(ElevationType.ELEVATION_HILLS, 0.01f, 7, 0.5f, 8.0f);
        InitializeAsLandWithMix(baseMix, 6f, 0.0f);

        // Force tree types in the terrain build to avoid seeing snow if not desired
        SetMapType("grass");
        SetMapType("land");
    }

    /// <summary>
    /// Unlike the other create methods, this one also takes the game mode, which decides where
    /// players go and how forest placement odds are set.
    /// </summary>
    void createArabiaMapShort(RMScript.mapLoaderMapTypes settingMapType, int[,] mapResourcesTable,
        int settingStartingResources, int settingMapResources, int settingFormation, int settingMapSize, RMScript.mapLoaderGameModeTypes gameMode)
    {
        ////////////////////////////////////
        // define classes, constraints, areas
        createRandomMapClasses();
                
        //Make the constraints
        createMapConstraints(5f, cAvoidHillDist, 5f,
                               cPredatorVsPredatorDist, 70f, 60f, 10f, 30f, 40f,
                               60f, cFishVsFishDist, 0.0f, 20f,
                               30f, 100f, 30f, 10f,
                               cPredatorVsPredatorDist, 5f, cCliffVsCliffDist, 75f, settingMapSize);

        // Both lists get the canyon rules added once the cliff exists. oasisConstraints starts
        // empty and gains mInsideOasis only for each water call.
        List<Constraint> otherForests = new List<Constraint> { mForestVsForest, mForestPlayerGroupingConstraint };
        List<Constraint> oasisConstraints = new List<Constraint> { };

        
        List<Constraint> PlayerForestConstraints = new List<Constraint>
            { mAvoidAll, mShortAvoidCliff, mForestAvoidWater, mForestVsForest, mForestVsResources, mForestPlayerGroupingConstraint, mPlayerConstraint };
        List<Constraint> primaryGoldMineConstraints = new List<Constraint>
            { mShortAvoidCliff, mAvoidAll, mMinesAvoidPlayers, mGoldVsGold, mAvoidWater};
        List<Constraint> primaryStoneMineConstraints = new List<Constraint>
            { mShortAvoidCliff, mAvoidAll, mMinesAvoidPlayers, mStoneVsStone, mAvoidWater};
        List<Constraint> secondaryGoldMineConstraints = new List<Constraint>
            { mAvoidAll, mMinesAvoidPlayers, mGoldVsGold, mAvoidWater};
        List<Constraint> secondaryStoneMineConstraints = new List<Constraint>
            { mAvoidAll, mMinesAvoidPlayers, mStoneVsStone, mAvoidWater};
        List<Constraint> huntableConstraints = new List<Constraint>
            { mDeerVsDeer, mDeerVsGold, mDeerVsStone, mDeerVsTree, mAvoidWater, mDeerPlayerGroupingConstraint };
        List<Constraint> predatorConstraints = new List<Constraint>
            { mAvoidAll, mAvoidWater, mPredatorVsPredator, mPredatorVsForest, mFarPlayerConstraint};
        List<Constraint> dangerousHerdableConstraints = new List<Constraint>
            { mAvoidAll, mAvoidWater, mDangerousVsDangerous, mDangerousVsForest, mDeerPlayerGroupingConstraint};
        List<Constraint> mediumTreeConstraints = new List<Constraint>
            { mAvoidAll, mAvoidWater, mMediumPlayerConstraint};
        List<Constraint> berryConstraints = new List<Constraint>
            { mShortAvoidCliff, mAvoidAll, mAvoidWater, mBerryVsBerry, mBerryVsForest, mFarPlayerConstraint};
        List<Constraint> fishConstraints = new List<Constraint>
            { mFishVsFish, mFishNearShore, mAvoidLand};

        ////////////////////////////////////
        SetStatusText("", 0.3f);
        // Player placement also sets up the starting groupings and constraints, so starting
        // resources can follow directly.
        placeMapPlayersArabia(gameMode);
        placeStartingResources(settingMapResources);

        SetStatusText("", 0.4f);
        // The cliff has to exist before its three constraints are added to the forest lists below.
        createArabiaBigCliff();
        otherForests.Add(mInsideCanyon);
        otherForests.Add(arabiaRampConstraint);
        otherForests.Add(arabiaEdgeConstraint);
        PlayerForestConstraints.Add(arabiaRampConstraint);

        // Integer division gives one oasis per 30 units of map size, and the <= loop adds one
        // more. For example, a size of 240 gives c = 8 and nine oases.
        int c = mapSizeArray[settingMapSize] / 30;

        for (int i = 0; i <= c; i++)
        {
            // Each iteration declares a 600-tile forest first and then a 200 to 250 tile body of
            // water.
            createForest(otherForests, "OasisForest"+i, 1, AreaTilesToFraction(600), AreaTilesToFraction(600),
                forestType, .1f, 1f, 0.0f, 1, 1, 5f, 20f, 0.8f, 4, -1f, -1f, true, 1f, true);
            // mInsideOasis is added for this one water call and removed after it, so
            // oasisConstraints is empty again when the next iteration starts.
            oasisConstraints.Add(mInsideOasis);
            createWaterType(oasisConstraints, "Oasis"+i, 1, AreaTilesToFraction(200),
                                AreaTilesToFraction(250), waterType, 0.0f, 3, 5, 10.0f, 30.0f,
                                0.3f, 25);
            oasisConstraints.Remove(mInsideOasis);
        }
                
        SetStatusText("", 0.5f);

        // The default of 0.5 becomes 1 in both PvP modes. It is passed as the seventh createForest
        // argument, the slot where the Equal Footing map passes 0.6.
        float placementOdds = 0.5f;
        if ( gameMode == RMScript.mapLoaderGameModeTypes.eRankedPvP || gameMode == RMScript.mapLoaderGameModeTypes.eUnrankedPvP )
        {
            placementOdds = 1f;
        }

        // Five 300-tile forests per active player, which must also keep clear of the cliff ramps
        // through arabiaRampConstraint.
        createForest(PlayerForestConstraints, "smallForest", 5 * cNumberNonSpectatorPlayers, AreaTilesToFraction(300),
                        AreaTilesToFraction(300), forestType, placementOdds, 0.0f, 0.0f, 2, 4,
                        5f, 20f, 0.15f, 4, -1f, -1f, false, 0f, true);
        
        SetStatusText("", 0.7f);

        // The first gold and stone sets are placed within 0.5 of the map centre, using columns 5
        // and 7.
        createGoldMine(primaryGoldMineConstraints, "GoldMine", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 5), 0.0f, 0.5f, 0.5f, 0.5f, RMScript.mapMineSizes.eMaxMine);
        createStoneMine(primaryStoneMineConstraints, "StoneMine", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 7), 0.0f, 0.5f, 0.5f, 0.5f, RMScript.mapMineSizes.eMaxMine);
        
        SetStatusText("", 0.8f);

        //Second set of Mines
        secondaryGoldMineConstraints.Add(mInsideCanyon);
        secondaryStoneMineConstraints.Add(mInsideCanyon);
        createGoldMine(secondaryGoldMineConstraints, "GoldMine2", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 6), 0.0f, 0.5f, 0.5f, 0.5f, RMScript.mapMineSizes.eMaxMine);
        createStoneMine(secondaryStoneMineConstraints, "StoneMine2", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 8), 0.0f, 0.5f, 0.5f, 0.5f, RMScript.mapMineSizes.eMaxMine);
                
        // Herds, predators and straggler trees also get mInsideCanyon. Dangerous animals do not,
        // and they use mDeerPlayerGroupingConstraint where the other maps use
        // mFarPlayerConstraint.
        huntableConstraints.Add(mInsideCanyon);
        PlaceResourceInQuadrants(GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 2),
            (float xDir, float zDir, int index, int count) =>
            {
                createSkirmishHuntables(huntableConstraints, "Huntables Quad: " + index, count, suggestedHuntableNum, suggestedHuntableNum + 2, .24f, 0.5f + 0.25f * xDir, 0.5f + 0.25f * zDir);
            });
        predatorConstraints.Add(mInsideCanyon);
        createPredators(predatorConstraints, "predator", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 3), 1, suggestedPredatorNum);
        createDangerousOrHerdables(dangerousHerdableConstraints, "dangerous", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 4));
        mediumTreeConstraints.Add(mInsideCanyon);
        createStragglerTrees(mediumTreeConstraints, "straggler tree", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 0));
        

        // Berry bushes are placed in clumps of 5 here, against 4 on the Equal Footing and Black
        // Forest maps.
        createBerryTrees(berryConstraints, "BerryBush", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 1), 5);
        // Shore fish come from column 9. The oasis water is the only water this method creates.
        createShoreFish(fishConstraints, "shore fish", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 9));

        // Nuggets: Easy Medium Hard Moose
        GenerateNuggets("Standard", mClassPlayer, mQuestTargetClass, mClassCliff, true);

        Info("Finished generating Arabia Map");
    }
    #endregion

    #region SHELTERED PASS

    /// <summary>
    /// Same inline scaling as Arabia: maxTeam outside 1 to 4 keeps a scale of 1, and each product
    /// is truncated to an int.
    /// </summary>
    void setShelteredPassMapSizeArray(int maxTeam)
    {
        float teamScale = 1f;
        switch (maxTeam)
        {
            case 1:
                teamScale = shelteredPassMapSizeScaleTeamOfOne;
                break;
            case 2:
                teamScale = shelteredPassMapSizeScaleTeamOfTwo;
                break;
            case 3:
                teamScale = shelteredPassMapSizeScaleTeamOfThree;
                break;
            case 4:
                teamScale = shelteredPassMapSizeScaleTeamOfFour;
                break;
        }

        mapSizeArray = new int[] { 
            (int)(shelteredPassMapSizeBaseSmall*teamScale), (int)(shelteredPassMapSizeBaseMedium*teamScale), 
            (int)(shelteredPassMapSizeBaseLarge*teamScale), (int)(shelteredPassMapSizeBaseHuge*teamScale) };
    }

    /// <summary>
    /// In PvP each team gets an arc of the same circle of radius 0.35. Team 0 uses section 0.075 to
    /// 0.25 and team 1 uses 0.575 to 0.75, exactly half a turn later, so the teams face each other.
    /// Other modes use the north-to-south formation.
    /// </summary>
    void placeMapPlayersShelteredPass(int settingFormation, int settingMapSize, RMScript.mapLoaderGameModeTypes gameMode)
    {
        if (gameMode == RMScript.mapLoaderGameModeTypes.eUnrankedPvP || gameMode == RMScript.mapLoaderGameModeTypes.eRankedPvP)
        {
            SetTeamSpacingModifier(0.7f);
            SetPlacementTeam(0);
            SetPlacementSection(0.075f, 0.25f);
            PlacePlayersCircular(0.35f, 0.35f, 0);
            SetPlacementTeam(1);
            SetPlacementSection(0.575f, 0.75f);
            PlacePlayersCircular(0.35f, 0.35f, 0);
        }
        else
        {
            PlacePlayersInFormation(RMScript.ePlayerFormations.eKingsVassalsNorthToSouth, settingMapSize);
        }
        
        // Groupings and starting-resource constraints are set up here, after placement, so the
        // create method only calls placeStartingResources.
        placeStartingGroupings();
        createStartingResourceConstraints(cStartingResourcesAvoidAll, cStartingResourcesGoldVsStone);
    }

    void createShelteredPassMapShort(RMScript.mapLoaderMapTypes settingMapType, int[,] mapResourcesTable,
        int settingStartingResources, int settingMapResources, int settingFormation, int settingMapSize, RMScript.mapLoaderGameModeTypes gameMode)
    {
        ////////////////////////////////////
        // define classes, constraints, areas
        createRandomMapClasses();

        //Make the constraints
        createMapConstraints(5f, cAvoidHillDist, 10f,
                                cBigForestVsBigForestDist, 70f, 60f, 10f, 30f, 40f,
                                60f, cFishVsFishDist, 0.0f, 30f,
                                cForestVsForestDist, 75f, 30f, 10f,
                                cPredatorVsPredatorDist, 5f, 5f, 75f, settingMapSize);

        // Unlike the Equal Footing forests, these forests also keep clear of cliffs through
        // mForestAvoidCliff.
        List<Constraint> forestConstraints = new List<Constraint>
            {mAvoidAll, mForestAvoidCliff, mForestVsForest, mForestVsResources, mForestPlayerGroupingConstraint};

        ////////////////////////////////////
        SetStatusText("", 0.3f);
        placeMapPlayersShelteredPass(settingFormation, settingMapSize, gameMode);
        placeStartingResources(settingMapResources);

        SetStatusText("", 0.4f);
        // Cliffs run in from the west and east edges across the middle, between the northern and
        // southern teams, and shelter the pass that stays open in the centre
        createCliffAlongSegment("west cliff", 0.0f, 0.5f, 0.35f, 0.5f, 0.025f, 8f);
        createCliffAlongSegment("east cliff", 0.65f, 0.5f, 1.0f, 0.5f, 0.025f, 8f);

        // Three forests per active player, declared after the cliffs and built together with
        // everything else by BuildAllAreas.
        createForest(forestConstraints, "forest", 3 * cNumberNonSpectatorPlayers, AreaTilesToFraction(250), AreaTilesToFraction(400),
                        forestType, 0.6f, 0.0f, 0.0f, 1, 3, 5f, 20f, 0.3f, 4, -1f, -1f, false, 0f, false);
        BuildAllAreas();

        SetStatusText("", 0.7f);
        // Gold, stone, animals and trees are all placed by placeQuadrantResources from the chosen
        // table row.
        placeQuadrantResources(mapResourcesTable, settingMapResources);

        // Nuggets: Easy Medium Hard Moose
        GenerateNuggets("Standard", mClassPlayer, mQuestTargetClass, mClassCliff, true);

        Info("Finished generating Sheltered Pass Map");
    }

    void setShelteredPassMapTerrain()
    {
        // Draws from all terrains (true, no list) on rolling hills with a base-mix value of 5. The
        // Equal Footing and Black Forest maps use this method as their terrain too.
        GetRandomTerrain(true, null);

        SetMapElevationParameters(ElevationType.ELEVATION_HILLS, 0.01f, 7, 0.5f, 8.0f);
        InitializeAsLandWithMix(baseMix, 5f, 0.0f);

        // Force tree types in the terrain build to avoid seeing snow if not desired
        SetMapType("grass");
        SetMapType("land");
    }

    #endregion

    #region MOUNTAIN CROSSING

    /// <summary>
    /// Same delegation as the baseline map, using the Mountain Crossing base sizes and scales.
    /// </summary>
    void setXMountainMapSizeArray(int maxTeam)
    {
        setMapSizeArray(maxTeam, xMountainMapSizeBaseSmall, xMountainMapSizeBaseMedium, xMountainMapSizeBaseLarge, xMountainMapSizeBaseHuge,
            xMountainMapSizeScaleTeamOfOne, xMountainMapSizeScaleTeamOfTwo, xMountainMapSizeScaleTeamOfThree, xMountainMapSizeScaleTeamOfFour);
    }

    /// <summary>
    /// Identical to the Sheltered Pass terrain except that InitializeAsLandWithMix gets 6 instead
    /// of 5.
    /// </summary>
    void setXMountainMapTerrain()
    {
        GetRandomTerrain(true, null);

        SetMapElevationParameters(ElevationType.ELEVATION_HILLS, 0.01f, 7, 0.5f, 8.0f);
        InitializeAsLandWithMix(baseMix, 6f, 0.0f);

        // Force tree types in the terrain build to avoid seeing snow if not desired
        SetMapType("grass");
        SetMapType("land");
    }

    /// <summary>
    /// Adds four diagonal mountain arms and per-player ponds to a circular player layout, then
    /// fills quadrant resources and shore fish.
    /// </summary>
    void createXMountainMap(RMScript.mapLoaderMapTypes settingMapType, int[,] mapResourcesTable,
        int settingStartingResources, int settingMapResources, int settingFormation, int settingMapSize, RMScript.mapLoaderGameModeTypes gameMode)
    {
        ////////////////////////////////////
        // define classes, constraints, areas
        createRandomMapClasses();

        //Make the constraints
        createMapConstraints(5f, cAvoidHillDist, 10f,
                                cBigForestVsBigForestDist, 70f, 60f, 10f, 30f, 40f,
                                60f, cFishVsFishDist, 0.0f, 30f,
                                cForestVsForestDist, 75f, 30f, 10f,
                                cPredatorVsPredatorDist, 5f, 5f, 75f, settingMapSize);

        List<Constraint> forestConstraints = new List<Constraint>
            {mAvoidAll, mAvoidCliff, mForestAvoidWater, mForestVsForest, mForestVsResources, mForestPlayerGroupingConstraint};
        // Ponds must avoid cliffs, other lakes and towns.
        List<Constraint> pondConstraints = new List<Constraint>
            {mAvoidCliff, mLakeVsLake, mPlayerConstraint};
        List<Constraint> fishConstraints = new List<Constraint>
            {mFishVsFish, mFishNearShore, mAvoidLand};

        ////////////////////////////////////
        SetStatusText("", 0.3f);
        PlacePlayersInFormation(RMScript.ePlayerFormations.eDefaultCircleSpawn, settingMapSize);
        placeStartingGroupings();
        createStartingResourceConstraints(cStartingResourcesAvoidAll, cStartingResourcesGoldVsStone);
        placeStartingResources(settingMapResources);

        SetStatusText("", 0.4f);
        // Mountains cross the middle of the map in an X, inside the players' ring; each arm stops short
        // of the centre and of the ring, so the centre and the ends are the passes
        for (int arm = 0; arm < 4; arm++)
        {
            // The arm index sets the diagonal: arm 0 gives (-1, -1), arm 1 gives (1, -1), arm 2
            // gives (-1, 1) and arm 3 gives (1, 1).
            float xDir = arm % 2 == 0 ? -1f : 1f;
            float zDir = arm < 2 ? -1f : 1f;
            // Each arm runs from 0.07 to 0.21 out from the centre on both axes. For example, arm 0
            // goes from (0.43, 0.43) to (0.29, 0.29).
            createCliffAlongSegment("mountain" + arm, 0.5f + 0.07f * xDir, 0.5f + 0.07f * zDir, 0.5f + 0.21f * xDir, 0.5f + 0.21f * zDir, 0.015f, 10f);
        }

        // Column 10 of the table: the ponds, per player, that hold the fish
        createWaterType(pondConstraints, "pond", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 10), AreaTilesToFraction(150),
                            AreaTilesToFraction(250), waterType, 0.0f, 1, 2, 5.0f, 10.0f, 0.5f, 10);

        // Forests are declared after the mountains and ponds, and this list includes mAvoidCliff
        // and mForestAvoidWater.
        createForest(forestConstraints, "forest", 3 * cNumberNonSpectatorPlayers, AreaTilesToFraction(250), AreaTilesToFraction(350),
                        forestType, 0.6f, 0.0f, 0.0f, 1, 3, 5f, 20f, 0.3f, 4, -1f, -1f, false, 0f, false);
        BuildAllAreas();

        SetStatusText("", 0.7f);
        placeQuadrantResources(mapResourcesTable, settingMapResources);
        // The fish rules need water near shore, and the only water this method creates is the
        // ponds, so the fish are placed after BuildAllAreas.
        createShoreFish(fishConstraints, "shore fish", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 9));

        // Nuggets: Easy Medium Hard Moose
        GenerateNuggets("Standard", mClassPlayer, mQuestTargetClass, mClassCliff, true);

        Info("Finished generating Mountain Crossing Map");
    }
    #endregion

}
