// Stand-in for the game engine's random-map API: the engine is not to be had here.
// It does the engine's part plainly and keeps records (players, areas, placements,
// variables, external objects, triggers) for the host to read back. It does not solve
// placement: constraints are kept, not evaluated. It holds none of the script's logic.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A player as the host sets it up; the engine's placement fills X and Z.</summary>
public class Player
{
    public int Team;
    public bool Human;
    public bool Spectator;
    public int Civ;
    public int Level;
    public float X = -1f;
    public float Z = -1f;
}

/// <summary>One of the quest's external objects, as the host hands it in.</summary>
public class ExternalObject
{
    public string Area;
    public int Team;
    public string Data;
    public string Type;
    public string Name;
    public int Count = 1;
    public bool ForceToCenter;
    public bool UseQuestTargetIndicator;
    public GroupingRotationType RotationType;
    public bool RotateUnitOrientations;
}

/// <summary>A trigger as the script made it, with its conditions and effects.</summary>
public class Trigger
{
    public string Name;
    public bool Active, RunImmediately, Loop, Exclusive, RemoveOnFire;
    public int Priority;
    public List<(string Type, object[] Args)> Conditions = new List<(string, object[])>();
    public List<(string Type, object[] Args)> Effects = new List<(string, object[])>();
}

public enum ElevationType
{
    ELEVATION_HILLS
}

public enum GroupingRotationType
{
    None,
    Random
}

public class RandomMap
{
    public static List<Player> Players = new List<Player>();
    public static List<ExternalObject> ExternalObjects = new List<ExternalObject>();
    public static Dictionary<string, object> Variables = new Dictionary<string, object>();
    public static List<Area> Areas = new List<Area>();
    public static List<Placement> Placements = new List<Placement>();
    public static List<Trigger> Triggers = new List<Trigger>();
    public static List<string> InfoLines = new List<string>();
    public static List<string> MapTypes = new List<string>();
    public static float MapSizeX, MapSizeZ;
    public static string BaseMix;
    public static string StatusText;
    public static float StatusFraction;
    static Random random = new Random(0);
    static int placementTeam = -1;
    static float sectionFrom = 0f, sectionTo = 1f;

    /// <summary>The host's side: a new game from a seed and its players (Mother Nature is added as player 0).</summary>
    public static void StartGame(int seed, IEnumerable<Player> players)
    {
        random = new Random(seed);
        Players = new List<Player> { new Player { Team = -1 } };
        Players.AddRange(players);
        ExternalObjects = new List<ExternalObject>();
        Variables = new Dictionary<string, object>();
        Areas = new List<Area>();
        Placements = new List<Placement>();
        Triggers = new List<Trigger>();
        InfoLines = new List<string>();
        MapTypes = new List<string>();
        MapSizeX = MapSizeZ = 0f;
        placementTeam = -1;
        sectionFrom = 0f;
        sectionTo = 1f;
    }

    public virtual void Main()
    {
    }

    public int cNumberPlayers => Players.Count;
    public int cNumberNonSpectatorPlayers => Players.Skip(1).Count(p => !p.Spectator);
    public int cNumberExternalObjects => ExternalObjects.Count;

    public static int RandInt(int min, int max) => random.Next(min, max + 1);
    public static float RandFloat(float min, float max) => min + (float)random.NextDouble() * (max - min);

    public static void SetMapSize(float x, float z)
    {
        MapSizeX = x;
        MapSizeZ = z;
    }

    public static void SetStatusText(string text, float fraction)
    {
        StatusText = text;
        StatusFraction = fraction;
    }

    public static void Info(string text)
    {
        InfoLines.Add(text);
        Console.WriteLine(text);
    }

    public static T VariableGet<T>(string name, T defaultValue) =>
        Variables.TryGetValue(name, out object value) && value is T typed ? typed : defaultValue;

    public static void VariableSet(string name, object value) => Variables[name] = value;

    // Players
    public static int GetPlayerTeam(int player) => Players[player].Team;
    public static int GetNumberPlayersOnTeam(int team) => Players.Skip(1).Count(p => p.Team == team && !p.Spectator);
    public static int GetFirstPlayerOnTeam(int team) => Players.FindIndex(1, p => p.Team == team && !p.Spectator);
    public static bool IsPlayerSpectator(int player) => Players[player].Spectator;
    public static bool IsPlayerHuman(int player) => Players[player].Human;
    public static int GetPlayerCiv(int player) => Players[player].Civ;
    public static int GetPlayerLevel(int player) => Players[player].Level;
    public static float PlayerLocXFraction(int player) => Players[player].X;
    public static float PlayerLocZFraction(int player) => Players[player].Z;

    public static void PlacePlayer(int player, float x, float z)
    {
        Players[player].X = x;
        Players[player].Z = z;
    }

    /// <summary>The team whose players the next PlacePlayers* call places; -1 for all.</summary>
    public static void SetPlacementTeam(int team) => placementTeam = team;

    /// <summary>The part of the circle, as fractions of a turn, that PlacePlayersCircular uses.</summary>
    public static void SetPlacementSection(float from, float to)
    {
        sectionFrom = from;
        sectionTo = to;
    }

    public static void SetTeamSpacingModifier(float modifier)
    {
    }

    static List<int> playersToPlace() => Enumerable.Range(1, Players.Count - 1)
        .Where(p => !Players[p].Spectator && (placementTeam < 0 || Players[p].Team == placementTeam)).ToList();

    /// <summary>Spreads the placement team's players evenly over the placement section of a circle round the centre.</summary>
    public static void PlacePlayersCircular(float minFraction, float maxFraction, float angleVariation)
    {
        List<int> players = playersToPlace();
        float radius = RandFloat(minFraction, maxFraction);
        for (int i = 0; i < players.Count; i++)
        {
            double turn = sectionFrom + (sectionTo - sectionFrom) * (i + 0.5) / players.Count + RandFloat(-angleVariation, angleVariation);
            PlacePlayer(players[i], 0.5f + radius * (float)Math.Cos(turn * 2 * Math.PI), 0.5f + radius * (float)Math.Sin(turn * 2 * Math.PI));
        }
    }

    /// <summary>Spreads the placement team's players evenly along a line.</summary>
    public static void PlacePlayersLine(float x1, float z1, float x2, float z2, float distanceVariation, float spacingVariation)
    {
        List<int> players = playersToPlace();
        for (int i = 0; i < players.Count; i++)
        {
            float t = players.Count == 1 ? 0.5f : (float)i / (players.Count - 1);
            PlacePlayer(players[i], x1 + (x2 - x1) * t, z1 + (z2 - z1) * t);
        }
    }

    // Units: a tile is two metres; fractions are of the map's side or of its whole area.
    public static float XMetersToFraction(float meters) => meters / MapSizeX;
    public static float XTilesToFraction(int tiles) => tiles * 2f / MapSizeX;
    public static float AreaTilesToFraction(int tiles) => tiles / (MapSizeX / 2f * (MapSizeZ / 2f));
    public static float VectorDistance(Vector<float> a, Vector<float> b) =>
        (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Z - b.Z) * (a.Z - b.Z));

    public static Area FindArea(string name) => Areas.Find(a => a.Name == name);

    public static void BuildAllAreas() => Areas.Where(a => !a.Built).ToList().ForEach(a => a.Build());

    // Terrain
    public static void SetMapElevationParameters(ElevationType type, float frequency, int octaves, float persistence, float variation)
    {
    }

    public static void InitializeAsLandWithMix(string mix, float height, float variation) => BaseMix = mix;

    public static void SetMapType(string type) => MapTypes.Add(type);

    // The quest's external objects
    public static string ExternObjGetArea(int i) => ExternalObjects[i].Area;
    public static int ExternObjGetTeam(int i) => ExternalObjects[i].Team;
    public static string ExternObjGetData(int i) => ExternalObjects[i].Data;
    public static string ExternObjGetType(int i) => ExternalObjects[i].Type;
    public static string ExternObjGetName(int i) => ExternalObjects[i].Name;
    public static int ExternObjGetCount(int i) => ExternalObjects[i].Count;
    public static bool ExternObjGetForceToCenter(int i) => ExternalObjects[i].ForceToCenter;
    public static bool ExternObjGetUseQuestTargetIndicator(int i) => ExternalObjects[i].UseQuestTargetIndicator;
    public static GroupingRotationType ExternObjGetGroupingRotationType(int i) => ExternalObjects[i].RotationType;
    public static bool ExternObjGetGroupingRotateUnitOrientations(int i) => ExternalObjects[i].RotateUnitOrientations;

    // Triggers: a new one, then conditions and effects added to it.
    public static void TriggerCreate(string name, bool active, bool runImmediately, bool loop, int priority, bool exclusive, bool removeOnFire) =>
        Triggers.Add(new Trigger { Name = name, Active = active, RunImmediately = runImmediately, Loop = loop,
            Priority = priority, Exclusive = exclusive, RemoveOnFire = removeOnFire });

    public static void TriggerAddCondition(string type, params object[] args) => Triggers[Triggers.Count - 1].Conditions.Add((type, args));

    public static void TriggerAddEffect(string type, params object[] args) => Triggers[Triggers.Count - 1].Effects.Add((type, args));
}
