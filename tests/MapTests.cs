using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The engine stand-in keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MapTests
{
    // Seeds whose first draw picks each variant of Main(): Equal Footing, Black Forest, Arabia, Sheltered Pass, Mountain Crossing.
    static readonly int[] variantSeeds = { 14, 1, 9, 2, 4 };

    /// <summary>Starts a game as the example does and runs Main().</summary>
    static void run(int variant, int players, int level = 20, int civ = 0, bool repeatable = true, string questArea = "Player1", int spectator = 0)
    {
        // Teams alternate by (p - 1) % 2, so players 1 and 3 are on team 0 and players 2 and 4 on
        // team 1. Only player 1 is human and takes the civ and level arguments; the others stay at
        // civ 0, level 20. The default spectator of 0 matches no one, because players are numbered
        // from 1 after Mother Nature.
        RandomMap.StartGame(variantSeeds[variant], Enumerable.Range(1, players).Select(p => new Player
        {
            Team = (p - 1) % 2, Human = p == 1, Civ = p == 1 ? civ : 0, Level = p == 1 ? level : 20, Spectator = p == spectator
        }));
        // The questID 42 and the objective name "armory" come back as the arguments of the armory
        // trigger's effect checked below.
        RandomMap.VariableSet("questID", 42);
        RandomMap.VariableSet("secondaryObjectiveName", "armory");
        RandomMap.VariableSet("isRepeatable", repeatable);
        // Both objects name the same area, so a questArea that no area has makes both placements
        // fail to find their area.
        RandomMap.ExternalObjects.Add(new ExternalObject { Area = questArea, Team = 1, Type = "proto", Name = "QuestGiver", Data = "Quest Giver" });
        RandomMap.ExternalObjects.Add(new ExternalObject { Area = questArea, Team = 1, Type = "group", Name = "EnemyCamp", Data = "Camp" });
        new RMScript().Main();
    }

    /// <summary>
    /// Sums the Count of every placement whose definition name starts with the prefix. One
    /// placement of 4 and four placements of 1 both give 4.
    /// </summary>
    static int placed(string name) => RandomMap.Placements.Where(p => p.What.Name.StartsWith(name)).Sum(p => p.Count);

    /// <summary>
    /// Kind ranks player over cliff over water over forest, so an area set as a player's area
    /// counts only as "player" whatever else it carries.
    /// </summary>
    static List<Area> built(string kind) => RandomMap.Areas.Where(a => a.Built && a.Kind == kind).ToList();

    /// <summary>
    /// Works in map fractions, like RandomMap.VectorDistance.
    /// </summary>
    static float distance(float x1, float z1, float x2, float z2) => (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (z1 - z2) * (z1 - z2));

    static void assertPlayersAndNuggets(int players)
    {
        // A player the script never placed keeps X = -1 and fails here; only X is checked.
        Assert.All(RandomMap.Players.Skip(1), p => Assert.InRange(p.X, 0f, 1f));
        // A spectator is not placed, so this count is of active players.
        Assert.Equal(players, built("player").Count);
        // Each difficulty must appear at the end of at least one placed definition's name.
        Assert.All(new[] { "Easy", "Medium", "Hard", "Moose" }, d => Assert.Contains(RandomMap.Placements, p => p.What.Name.EndsWith(d)));
    }

    [Fact]
    public void BlackForestKeepsForestsApartAndPlacesTheTableTimesPlayers()
    {
        run(1, 4);

        // Both sides are truncated to int, so 325 * 1.1f gives 357 however the float product
        // rounds.
        Assert.Equal((int)(325 * 1.1f), (int)RandomMap.MapSizeX);
        assertPlayersAndNuggets(4);
        List<Area> forests = built("forest");
        Assert.NotEmpty(forests);
        // XMetersToFraction divides by MapSizeX, so this must come after run has set the map size.
        float apart = RandomMap.XMetersToFraction(90f);
        // Compares every forest with every other one, using the location Build gave it, and
        // requires a gap strictly larger than 90 m.
        Assert.All(forests, f => Assert.All(forests.Where(o => o != f), o => Assert.True(distance(f.X, f.Z, o.X, o.Z) > apart)));
        Assert.All(forests, f => Assert.All(RandomMap.Players.Skip(1), p => Assert.True(distance(f.X, f.Z, p.X, p.Z) > RandomMap.XMetersToFraction(70f))));
        // Medium row of blackForestMapResourcesTable, times four players
        Assert.Equal(4 * 4, placed("GoldMine Quad"));
        Assert.Equal(4 * 4, placed("StoneMine Quad"));
        Assert.Equal(5 * 4, placed("Huntables Quad"));
        Assert.Equal(2 * 4, placed("predator"));
        Assert.Equal(3 * 4, placed("dangerous"));
        Assert.Equal(3 * 4, placed("BerryBush"));
        Assert.Equal(15, placed("straggler tree"));
        // Counts placement records rather than summing units, so four records are expected.
        Assert.Equal(4, RandomMap.Placements.Count(p => p.What.Name.StartsWith("playerhuntables")));
        Assert.Contains("Finished generating Black Forest Map", RandomMap.InfoLines);
    }

    [Fact]
    public void ArabiaBuildsItsCliffOasesWithWaterInsideAndFish()
    {
        run(2, 2);

        Assert.Equal(340, (int)RandomMap.MapSizeX);
        assertPlayersAndNuggets(2);
        Assert.Single(built("cliff"), a => a.Name == "big cliff");
        List<Area> water = built("water");
        Assert.NotEmpty(water);
        // Each water area must be held within a built area whose name swaps "Oasis" for
        // "OasisForest" and keeps the rest, so "Oasis3" pairs with "OasisForest3".
        Assert.All(water, w => Assert.Contains(w.Constraints, c => c is AreaMaxDistanceConstraint inside
            && inside.Area.Name == "OasisForest" + w.Name.Substring("Oasis".Length) && inside.Area.Built));
        Assert.Contains(built("forest"), f => f.Name.StartsWith("smallForest"));
        Assert.Equal(2 * 2, placed("GoldMine2"));
        Assert.Equal(2 * 2, placed("shore fish"));
        Assert.Contains("Finished generating Arabia Map", RandomMap.InfoLines);
    }

    [Fact]
    public void QuadrantsShareTheRemainderFromTheFirst()
    {
        // Arabia's huntables for one player: 5 over four quadrants
        run(2, 1);

        // The placements are taken in the order they were recorded, which is the quadrant order
        // checked below.
        List<Placement> quads = RandomMap.Placements.Where(p => p.What.Name.StartsWith("Huntables Quad")).ToList();
        // 5 / 4 gives 1 for each quadrant, and the remainder of 1 goes to the first quadrant,
        // giving 2, 1, 1, 1.
        Assert.Equal(new[] { 2, 1, 1, 1 }, quads.Select(p => p.Count));
        Assert.Equal(new[] { (0.25f, 0.25f), (0.75f, 0.25f), (0.25f, 0.75f), (0.75f, 0.75f) }, quads.Select(p => (p.X, p.Z)));
    }

    [Fact]
    public void QuestObjectsGoToPlayer1AndTheTierSetsTheGuardians()
    {
        run(1, 2, level: 32);

        // AtAreaLocation is set only by PlaceAtAreaLoc, so both objects must be placed at
        // Player1's location and also tagged with the "quest target" class.
        Assert.All(new[] { "QuestGiver", "EnemyCamp" }, name => Assert.Contains(RandomMap.Placements,
            p => p.What.Name == name && p.Area.Name == "Player1" && p.AtAreaLocation && p.What.Classes.Contains("quest target")));
        Assert.Equal(2, RandomMap.Variables["GT_PlayerTier"]);
        Trigger tier = Assert.Single(RandomMap.Triggers, t => t.Name.StartsWith("GT_"));
        // Level 32 maps to tier 2; the tier trigger must carry exactly one effect with these three
        // arguments.
        Assert.Equal(new object[] { 225f, 0.27f, 0.27f }, tier.Effects.Single().Args);
    }

    [Fact]
    public void PlayerAreasKeepThePlayersNumberPastASpectator()
    {
        run(1, 3, spectator: 2);

        // The spectator at number 2 is skipped, and the remaining areas keep numbers 1 and 3
        // rather than being renumbered.
        Assert.Equal(new[] { ("Player1", 1), ("Player3", 3) }, built("player").Select(a => (a.Name, a.Player)));
        Assert.Contains(RandomMap.Placements, p => p.What.Name == "Player3 starting units" && p.Area.Name == "Player3");
        Assert.Contains("Finished generating Black Forest Map", RandomMap.InfoLines);
    }

    [Fact]
    public void AQuestObjectWithoutItsAreaIsSkipped()
    {
        run(1, 2, questArea: "Nowhere");

        Assert.DoesNotContain(RandomMap.Placements, p => p.What.Name == "QuestGiver" || p.What.Name == "EnemyCamp");
        Assert.Contains("Finished generating Black Forest Map", RandomMap.InfoLines);
    }

    [Theory]
    [InlineData(10, 0)]
    [InlineData(24, 0)]
    [InlineData(25, 1)]
    [InlineData(45, 4)]
    public void TheTierStaysWithinItsBounds(int level, int tier)
    {
        run(1, 1, level: level);

        Assert.Equal(tier, RandomMap.Variables["GT_PlayerTier"]);
    }

    [Fact]
    public void TheArmoryObjectiveWaitsForEachArmoryTechOfTheCiv()
    {
        run(2, 2, civ: 2);
        // The second run replaces Triggers, but civ2 still holds the first run's trigger by
        // reference.
        Trigger civ2 = Assert.Single(RandomMap.Triggers, t => t.Name == "armoryObjectiveCompletePlayer1");
        run(2, 2, civ: 3);
        Trigger civ3 = Assert.Single(RandomMap.Triggers, t => t.Name == "armoryObjectiveCompletePlayer1");

        Assert.NotEmpty(civ2.Conditions);
        // Every condition waits for player 1 with status 2; only the tech id in Args[1] differs
        // between the two civs.
        Assert.All(civ2.Conditions, c => Assert.Equal(("TechStatusEquals", 1, 2), (c.Type, (int)c.Args[0], (int)c.Args[2])));
        Assert.NotEqual(civ2.Conditions.Select(c => c.Args[1]), civ3.Conditions.Select(c => c.Args[1]));
        Assert.Equal("QuestObjectiveComplete", civ2.Effects.Single().Type);
        Assert.Equal(new object[] { 42, "armory" }, civ2.Effects.Single().Args);
    }

    [Theory]
    [InlineData(99, true)]
    [InlineData(0, false)]
    public void NoArmoryTriggerForAnUnknownCivOrAQuestThatIsNotRepeatable(int civ, bool repeatable)
    {
        run(3, 2, civ: civ, repeatable: repeatable);

        Assert.DoesNotContain(RandomMap.Triggers, t => t.Name.StartsWith("armory"));
        // With civ 99 the failure line must appear; with a quest that is not repeatable, no lookup
        // line is logged at all.
        Assert.Equal(repeatable, RandomMap.InfoLines.Any(l => l.StartsWith("Failed to fetch the list of armory techs")));
        Assert.Contains("Finished generating Sheltered Pass Map", RandomMap.InfoLines);
    }

    [Fact]
    public void EqualFootingGivesEachPlayerTheSameResources()
    {
        run(0, 4);

        // 315 * 1.2f truncates to 378.
        Assert.Equal((int)(315 * 1.2f), (int)RandomMap.MapSizeX);
        assertPlayersAndNuggets(4);
        Assert.Equal(4 * 4, built("forest").Count);
        for (int p = 1; p <= 4; p++)
        {
            Placement gold = RandomMap.Placements.Single(g => g.What.Name == "GoldMine Player: " + p);
            // The exact float tuple requires each player's gold placement to have count 4 at that
            // player's own location.
            Assert.Equal((4, RandomMap.Players[p].X, RandomMap.Players[p].Z), (gold.Count, gold.X, gold.Z));
            Assert.Equal(4, placed("StoneMine Player: " + p));
            Assert.Equal(5, placed("Huntables Player: " + p));
        }
        Assert.Equal(9 * 4, placed("straggler tree"));
        Assert.Contains("Finished generating Equal Footing Map", RandomMap.InfoLines);
    }

    [Fact]
    public void ShelteredPassPutsTheTeamsNorthAndSouthOfThePass()
    {
        run(3, 4);

        Assert.Equal((int)(375 * 1.175f), (int)RandomMap.MapSizeX);
        assertPlayersAndNuggets(4);
        // The team 0 players (1 and 3) must lie north of centre and the team 1 players (2 and 4)
        // south of it.
        Assert.All(new[] { 1, 3 }, p => Assert.True(RandomMap.Players[p].Z > 0.5f));
        Assert.All(new[] { 2, 4 }, p => Assert.True(RandomMap.Players[p].Z < 0.5f));
        // Two players a team: the T's stem 40 m from the front line, towards the centre
        Assert.Equal(RandomMap.XMetersToFraction(40f), RandomMap.Players[3].Z - RandomMap.Players[1].Z, 4);
        // The order matters: the west cliff must be built before the east cliff.
        Assert.Equal(new[] { "west cliff", "east cliff" }, built("cliff").Select(c => c.Name));
        Assert.Equal(4 * 4, placed("GoldMine Quad"));
        Assert.Equal(9 * 4, placed("straggler tree"));
        Assert.Contains("Finished generating Sheltered Pass Map", RandomMap.InfoLines);
    }

    [Fact]
    public void MountainCrossingCrossesTheMapAndFillsItsPondsWithFish()
    {
        run(4, 4);

        // 350 * 1.25f is 437.5, which truncates to 437.
        Assert.Equal((int)(350 * 1.25f), (int)RandomMap.MapSizeX);
        assertPlayersAndNuggets(4);
        Assert.Equal(4, built("cliff").Count(c => c.Name.StartsWith("mountain")));
        Assert.Equal(3 * 4, built("water").Count);
        Assert.Equal(5 * 4, placed("shore fish"));
        Assert.Equal(4 * 4, placed("StoneMine Quad"));
        Assert.Equal(3 * 4, placed("straggler tree"));
        Assert.Contains("Finished generating Mountain Crossing Map", RandomMap.InfoLines);
    }
}
