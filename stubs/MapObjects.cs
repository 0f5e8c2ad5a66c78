// Stand-in for the game engine's random-map types: classes, constraints, areas, object
// definitions and groupings. They keep what the script sets on them and record each
// build and placement in RandomMap; constraints are kept, not evaluated.
using System.Collections.Generic;

public class Class
{
    public string Name;

    public Class(string name)
    {
        Name = name;
    }
}

public class Constraint
{
    public string Name;
    public float Distance;
    public float BufferDistance;

    public Constraint(string name, float distance)
    {
        Name = name;
        Distance = distance;
    }

    public void SetBufferDistance(float distance) => BufferDistance = distance;
}

/// <summary>Keeps at least the distance from anything of the class.</summary>
public class ClassDistanceConstraint : Constraint
{
    public Class Class;
    public ClassDistanceConstraint(string name, Class cls, float distance) : base(name, distance) => Class = cls;
}

/// <summary>Keeps at least the distance from objects of the type ("all" for any object).</summary>
public class TypeDistanceConstraint : Constraint
{
    public string Type;
    public TypeDistanceConstraint(string name, string type, float distance) : base(name, distance) => Type = type;
}

/// <summary>Keeps at least the distance from the terrain ("Water" or "Land").</summary>
public class TerrainDistanceConstraint : Constraint
{
    public string Terrain;
    public TerrainDistanceConstraint(string name, string terrain, float distance) : base(name, distance) => Terrain = terrain;
}

/// <summary>Keeps within the distance of the terrain ("Water" or "Land").</summary>
public class TerrainMaxDistanceConstraint : Constraint
{
    public string Terrain;
    public TerrainMaxDistanceConstraint(string name, string terrain, float distance) : base(name, distance) => Terrain = terrain;
}

/// <summary>Keeps within the distance of the area.</summary>
public class AreaMaxDistanceConstraint : Constraint
{
    public Area Area;
    public AreaMaxDistanceConstraint(string name, Area area, float distance) : base(name, distance) => Area = area;
}

public class CliffEdgeDistanceConstraint : Constraint
{
    public Area Area;
    public CliffEdgeDistanceConstraint(string name, Area area, float distance) : base(name, distance) => Area = area;
}

public class CliffRampDistanceConstraint : Constraint
{
    public Area Area;
    public CliffRampDistanceConstraint(string name, Area area, float distance) : base(name, distance) => Area = area;
}

public class Vector<T>
{
    public T X;
    public T Z;
}

public class InfluenceSegment
{
    public float X1, Z1, X2, Z2;

    public InfluenceSegment(float x1, float z1, float x2, float z2)
    {
        X1 = x1;
        Z1 = z1;
        X2 = x2;
        Z2 = z2;
    }
}

public class Area
{
    public string Name;
    public List<string> Classes = new List<string>();
    public List<Constraint> Constraints = new List<Constraint>();
    public List<InfluenceSegment> Segments = new List<InfluenceSegment>();
    public Dictionary<string, object> Settings = new Dictionary<string, object>();
    public float X = -1f, Z = -1f, MinSize, MaxSize;
    public int Player = -1;
    public string ForestType, CliffType, WaterType, TerrainType;
    public bool Built;

    /// <summary>The area is defined now and built by Build or BuildAllAreas.</summary>
    public Area(string name)
    {
        Name = name;
        RandomMap.Areas.Add(this);
    }

    public string Kind => Player >= 0 ? "player" : CliffType != null ? "cliff" : WaterType != null ? "water"
        : ForestType != null ? "forest" : "land";

    public void SetSize(float min, float max)
    {
        MinSize = min;
        MaxSize = max;
    }

    public void SetLocation(float x, float z)
    {
        X = x;
        Z = z;
    }

    public void SetToPlayerLoc(int player) => SetLocation(RandomMap.PlayerLocXFraction(player), RandomMap.PlayerLocZFraction(player));
    public void SetAsPlayersArea(int player) => Player = player;
    public void AddToClass(Class cls) => Classes.Add(cls.Name);
    public void AddConstraint(Constraint constraint) => Constraints.Add(constraint);
    public void AddInfluenceSegment(float x1, float z1, float x2, float z2) => Segments.Add(new InfluenceSegment(x1, z1, x2, z2));
    public void SetForestType(string type) => ForestType = type;
    public void SetCliffType(string type) => CliffType = type;
    public void SetWaterType(string type) => WaterType = type;
    public void SetTerrainType(string type) => TerrainType = type;
    public void SetForestDensity(float density) => Settings["ForestDensity"] = density;
    public void SetForestClumpiness(float clumpiness) => Settings["ForestClumpiness"] = clumpiness;
    public void SetBaseHeight(float height) => Settings["BaseHeight"] = height;
    public void SetCliffEdge(int count, float size, float variance, float spacing, int mapEdge) => Settings["CliffEdge"] = count;
    public void SetCliffHeight(float height, float variance, float ramp, bool inside) => Settings["CliffHeight"] = height;
    public void SetMinBlobs(int count) => Settings["MinBlobs"] = count;
    public void SetMaxBlobs(int count) => Settings["MaxBlobs"] = count;
    public void SetMinBlobDistance(float distance) => Settings["MinBlobDistance"] = distance;
    public void SetMaxBlobDistance(float distance) => Settings["MaxBlobDistance"] = distance;
    public void SetCoherence(float coherence) => Settings["Coherence"] = coherence;
    public void SetSmoothDistance(int distance) => Settings["SmoothDistance"] = distance;
    public void SetQuest(bool quest) => Settings["Quest"] = quest;
    public void SetWarnFailure(bool warn) => Settings["WarnFailure"] = warn;

    /// <summary>Builds the area; one with no location set lands where the engine's dice put it.</summary>
    public void Build()
    {
        if (X < 0f)
        {
            SetLocation(RandomMap.RandFloat(0f, 1f), RandomMap.RandFloat(0f, 1f));
        }
        Built = true;
    }
}

/// <summary>A record of one placement: what, for whom, how many, and where.</summary>
public class Placement
{
    public Placeable What;
    public int Player;
    public int Count;
    public Area Area;
    public bool AtAreaLocation;
    public float X = -1f, Z = -1f, MinDistance, MaxDistance;
}

/// <summary>What an object definition and a grouping share: classes, constraints, placing in an area.</summary>
public class Placeable
{
    public string Name;
    public List<string> Classes = new List<string>();
    public List<Constraint> Constraints = new List<Constraint>();

    public Placeable(string name)
    {
        Name = name;
    }

    public void AddToClass(Class cls) => Classes.Add(cls.Name);
    public void AddConstraint(Constraint constraint) => Constraints.Add(constraint);

    protected void record(Placement placement)
    {
        placement.What = this;
        RandomMap.Placements.Add(placement);
    }

    public void PlaceInArea(int player, Area area, int count) => record(new Placement { Player = player, Count = count, Area = area });

    public void PlaceAtAreaLoc(int player, Area area, int count) =>
        record(new Placement { Player = player, Count = count, Area = area, AtAreaLocation = true, X = area.X, Z = area.Z });
}

public class ObjectDef : Placeable
{
    public List<(string Item, int Count, float ClusterDistance)> Items = new List<(string, int, float)>();
    public string QuestTargetIndicator;

    public ObjectDef(string name) : base(name)
    {
    }

    /// <summary>Adds count of the item to each placement; false for an item with no name.</summary>
    public bool AddItem(string item, int count, float clusterDistance)
    {
        if (string.IsNullOrEmpty(item))
        {
            return false;
        }
        Items.Add((item, count, clusterDistance));
        return true;
    }

    public void SetQuestTargetIndicator(string effect) => QuestTargetIndicator = effect;

    /// <summary>Places count of the definition between minDistance and maxDistance (map fractions) of the location.</summary>
    public void PlaceAtLoc(int player, float x, float z, int count, float minDistance, float maxDistance) =>
        record(new Placement { Player = player, Count = count, X = x, Z = z, MinDistance = minDistance, MaxDistance = maxDistance });

    /// <summary>Places count of the definition anywhere on the map that its constraints allow.</summary>
    public void PlaceAnywhere(int player, int count) => record(new Placement { Player = player, Count = count });
}

public class Grouping : Placeable
{
    public string Data;
    public bool PlaceOffMapOK;
    public GroupingRotationType RotationType;
    public bool RotateUnitOrientations;

    public Grouping(string name, string data) : base(name)
    {
        Data = data;
    }

    public void SetGroupingPlaceOffMapOK(bool ok) => PlaceOffMapOK = ok;
    public void SetRotationType(GroupingRotationType type) => RotationType = type;
    public void SetRotateUnitOrientations(bool rotate) => RotateUnitOrientations = rotate;
}
