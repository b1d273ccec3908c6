using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// One placement of a level: a ground block, hole, human group, vehicle, bomb row, moving car,
/// coin group or bonus. MapX is a column of the height map and MapY a height level (1.2 map units
/// each); SizeX/SizeY are in map units. Count depends on the type: humans and bombs in the group,
/// the VehicleType of a vehicle (a skin id once loaded), the percent chance of a bonus.
/// </summary>
[Serializable]
public class PlacementObjectInfo
{
    public ObjectType ObjectType;
    public int Count;
    public int MapX;
    public int MapY;
    public float SizeX;
    public float SizeY;
    [NonSerialized]
    public bool hasPlacedOnMap;
}

/// <summary>
/// A zone: one character per map column, the digit is the ground height level plus 3, so '3' is
/// the base ground level 0, '4' one level up and '2' a hole (-1).
/// </summary>
[Serializable]
public class LevelConfig
{
    public const int HEIGHT_OFFSET = 3;

    public string HeightMap = string.Empty;
    public List<PlacementObjectInfo> PlacementObjects = new List<PlacementObjectInfo>();

    public void Clear()
    {
        // A new list, so a list handed over from a loaded level is left untouched.
        HeightMap = string.Empty;
        PlacementObjects = new List<PlacementObjectInfo>();
    }

    public List<int> GetHeightMap()
    {
        List<int> heights = new List<int>();
        if (HeightMap == null)
            return heights;
        foreach (char c in HeightMap)
        {
            if (c >= '0' && c <= '9')
                heights.Add(c - '0' - HEIGHT_OFFSET);
        }
        return heights;
    }

    public void SetHeightMap(List<int> heights)
    {
        StringBuilder sb = new StringBuilder(heights.Count);
        foreach (int h in heights)
        {
            int digit = Math.Min(9, Math.Max(0, h + HEIGHT_OFFSET));
            sb.Append((char) ('0' + digit));
        }
        HeightMap = sb.ToString();
    }
}
