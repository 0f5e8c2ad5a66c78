// Plays the host: starts a game on the engine stand-in, runs the script's Main() and prints the map.
// Usage: dotnet run --project example -- SEED PLAYERS [PLAYER1_LEVEL] [PLAYER1_CIV]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

// Reads the seed, the player count and player 1's level and civ, and starts a game with the quest
// variables and two external objects in player 1's area. It then runs the script and prints the
// map size, players, built areas by kind, placements, variables and triggers. The invariant
// culture keeps a printed number such as 0.25 from becoming 0,25. Too few arguments print the
// usage and return 1, and a completed run returns 0.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
if (args.Length < 2)
{
    Console.WriteLine("usage: SEED PLAYERS [PLAYER1_LEVEL] [PLAYER1_CIV]");
    return 1;
}
// int.Parse throws on a non-numeric argument, so a bad value ends the run with an exception rather
// than the usage text.
int seed = int.Parse(args[0]);
int playerCount = int.Parse(args[1]);
int level = args.Length > 2 ? int.Parse(args[2]) : 20;
int civ = args.Length > 3 ? int.Parse(args[3]) : 0;

// Player 1 human on team 0, the others AI on alternating teams.
List<Player> players = Enumerable.Range(1, playerCount).Select(p => new Player
{
    Team = (p - 1) % 2, Human = p == 1, Civ = p == 1 ? civ : (p - 1) % 8, Level = p == 1 ? level : 20
}).ToList();
// Teams come from (p - 1) % 2 and AI civs from (p - 1) % 8. With 4 players the teams are 0, 1, 0,
// 1, and players 2 to 4 get civs 1, 2 and 3.
RandomMap.StartGame(seed, players);
RandomMap.VariableSet("questID", 7061);
RandomMap.VariableSet("secondaryObjectiveName", "armoryObjective");
RandomMap.VariableSet("isRepeatable", true);
RandomMap.ExternalObjects.Add(new ExternalObject { Area = "Player1", Team = 1, Type = "proto", Name = "QuestGiver", Data = "Quest Giver", UseQuestTargetIndicator = true });
RandomMap.ExternalObjects.Add(new ExternalObject { Area = "Player1", Team = 1, Type = "group", Name = "EnemyCamp", Data = "Enemy Stomp Camp" });

new RMScript().Main();

string at(float x, float z) => $"({x:0.00}, {z:0.00})";
string list(object[] values) => string.Join(", ", values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));

Console.WriteLine($"map size: {RandomMap.MapSizeX} x {RandomMap.MapSizeZ}, base mix {RandomMap.BaseMix}");
for (int p = 1; p < RandomMap.Players.Count; p++)
{
    Player player = RandomMap.Players[p];
    Console.WriteLine($"player {p}: team {player.Team}, {(player.Human ? "human" : "AI")}, civ {player.Civ}, level {player.Level}, at {at(player.X, player.Z)}");
}
// Only built areas are listed, so forests made with buildNow false do not appear.
foreach (IGrouping<string, Area> kind in RandomMap.Areas.Where(a => a.Built).GroupBy(a => a.Kind))
{
    Console.WriteLine($"{kind.Key} areas: {kind.Count()}");
    foreach (Area area in kind)
    {
        Console.WriteLine($"  {area.Name} [{string.Join(", ", area.Classes)}] at {at(area.X, area.Z)} size {area.MaxSize:0.0000} {area.ForestType ?? area.CliffType ?? area.WaterType}"
            + string.Concat(area.Constraints.OfType<AreaMaxDistanceConstraint>().Select(c => ", inside " + c.Area.Name)));
    }
}
Console.WriteLine("placed:");
foreach (Placement placed in RandomMap.Placements)
{
    // Anything that is not an ObjectDef is cast to Grouping, so any other placed type throws here.
    string what = placed.What is ObjectDef od ? string.Join(" + ", od.Items.Select(i => $"{i.Count} {i.Item}")) : "grouping " + ((Grouping)placed.What).Data;
    // An area placement wins. Otherwise a non-negative X means a point with its distance ring, and
    // a negative X means anywhere.
    string where = placed.Area != null ? (placed.AtAreaLocation ? "at centre of " : "in ") + placed.Area.Name
        : placed.X >= 0f ? $"near {at(placed.X, placed.Z)} within {placed.MinDistance:0.00}-{placed.MaxDistance:0.00}" : "anywhere";
    Console.WriteLine($"  {placed.What.Name}: {placed.Count} x {what}, player {placed.Player}, {where}");
}
Console.WriteLine("variables: " + string.Join(", ", RandomMap.Variables.Select(v => $"{v.Key}={v.Value}")));
foreach (Trigger trigger in RandomMap.Triggers)
{
    Console.WriteLine($"trigger {trigger.Name}:");
    trigger.Conditions.ForEach(c => Console.WriteLine($"  condition {c.Type}({list(c.Args)})"));
    trigger.Effects.ForEach(e => Console.WriteLine($"  effect {e.Type}({list(e.Args)})"));
}
return 0;
