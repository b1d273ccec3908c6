using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// The random zone that Gameplay plays when no level file exists. A zone is a height map, one
/// entry per map column (ground level 0..MAX_HEIGHT, -1 a hole), and placements on its flat runs.
/// minBombWidth is the run speed in map units per second: it bounds the holes (a jump covers about
/// a second) and is the free run left after every obstacle so the horde can land and take off.
/// </summary>
public static class ZoneSpawnHelper
{
    public const int MAX_HEIGHT = 2;

    // Skin ids of each VehicleType, as Gameplay picks them.
    private static readonly int[][] VEHICLE_SKINS = { new[] { 0, 1 }, new[] { 2, 3 }, new[] { 4 }, new[] { 5, 6, 7 }, new[] { 5, 6, 7 } };

    /// <summary>
    /// Starts with a flat run at level start and ends with one at level 0, where the next tunnel
    /// joins. In between: flat runs split by holes and by steps of one level. The zone (an id and
    /// a name) does not shape the ground.
    /// </summary>
    public static List<int> RandomZoneMap(ZoneParam zone, int start, int minBombWidth)
    {
        minBombWidth = Math.Max(1, minBombWidth);
        int length = 60 + 4 * minBombWidth;
        int maxHole = Math.Max(1, minBombWidth - 1);
        int h = Math.Min(MAX_HEIGHT, Math.Max(0, start));

        List<int> heights = new List<int>();
        AddRun(heights, h, Random.Range(minBombWidth + 2, minBombWidth + 6));
        while (heights.Count < length)
        {
            int roll = Random.Range(0, 100);
            if (roll < 45)
            {
                AddRun(heights, -1, Random.Range(1, maxHole + 1));
                if (h > 0 && Random.Range(0, 2) == 0)
                    h--;
            }
            else if (roll < 75)
            {
                h = h < MAX_HEIGHT ? h + 1 : h - 1;
            }
            else
            {
                h = h > 0 ? h - 1 : h + 1;
            }
            AddRun(heights, h, Random.Range(minBombWidth + 2, 2 * minBombWidth + 7));
        }
        while (h > 0)
            AddRun(heights, --h, minBombWidth + 2);
        AddRun(heights, 0, minBombWidth + 2);
        return heights;
    }

    /// <summary>
    /// Fills each flat run left to right with people, coins, vehicles, bombs, moving cars and at
    /// most one bonus; obstacles get commoner and bigger with the tunnel index. Vehicles keep
    /// their VehicleType in Count and bonuses their percent chance, as in level files.
    /// </summary>
    public static List<PlacementObjectInfo> RandomObjects(List<int> heightMap, int tunnelIdx)
    {
        List<PlacementObjectInfo> placements = new List<PlacementObjectInfo>();
        int level = Math.Min(Math.Max(0, tunnelIdx), 6);
        int speed = (int) Gameplay.Instance.GetNextMoveXSpeed();
        bool hasBonus = false;

        for (int s = 0; s < heightMap.Count;)
        {
            int e = s + 1;
            while (e < heightMap.Count && heightMap[e] == heightMap[s])
                e++;
            int h = heightMap[s];
            // One free column after a hole or a step, to land on.
            int x = s == 0 ? s : s + 1;
            while (h >= 0 && x < e)
            {
                PlacementObjectInfo info = new PlacementObjectInfo();
                info.MapX = x;
                info.MapY = h;
                info.SizeY = 1;
                int gap = speed;
                int roll = Random.Range(0, 100);
                if (roll < 30)
                {
                    info.ObjectType = ObjectType.Human;
                    info.Count = Random.Range(1, 4);
                    info.SizeX = info.Count;
                    gap = 1;
                }
                else if (roll < 45)
                {
                    info.ObjectType = ObjectType.Diamond;
                    info.Count = 1;
                    info.SizeX = 4;
                    gap = 1;
                }
                else if (roll < 65)
                {
                    VehicleType vType = RandomVehicleType(level);
                    info.ObjectType = ObjectType.Vehicle;
                    info.Count = (int) vType;
                    info.SizeX = VehicleWidth(vType);
                    info.SizeY = GameDefines.VEHICLE_ZONES[VEHICLE_SKINS[(int) vType][0]].y;
                }
                else if (roll < 80 + 2 * level)
                {
                    info.ObjectType = ObjectType.Bomb;
                    info.Count = Random.Range(1, 2 + Math.Min(2, level / 2));
                    info.SizeX = info.Count;
                }
                else if (roll < 92 && level >= 1)
                {
                    // The car waits at the right end of its area and drives in once the horde
                    // enters it; a helicopter flies one unit higher.
                    info.ObjectType = level >= 2 && Random.Range(0, 3) == 0 ? ObjectType.PlaneRace : ObjectType.CarRace;
                    info.Count = 1;
                    info.SizeX = 6 + speed;
                }
                else if (!hasBonus)
                {
                    info.ObjectType = ObjectType.Bonus;
                    info.Count = Math.Min(60, 30 + 5 * level);
                    info.SizeX = 1;
                    gap = 1;
                }
                else
                {
                    x += 2;
                    continue;
                }

                int width = (int) Math.Ceiling(info.SizeX);
                if (x + width + gap > e)
                {
                    x++;
                    continue;
                }
                hasBonus |= info.ObjectType == ObjectType.Bonus;
                placements.Add(info);
                x += width + gap + Random.Range(0, 2);
            }
            s = e;
        }
        return placements;
    }

    private static void AddRun(List<int> heights, int h, int width)
    {
        for (int i = 0; i < width; i++)
            heights.Add(h);
    }

    private static VehicleType RandomVehicleType(int level)
    {
        int roll = Random.Range(0, 100);
        if (level >= 2 && roll < 15)
            return VehicleType.TANK;
        if (level >= 1 && roll < 35)
            return VehicleType.BUS;
        return roll < 70 ? VehicleType.CAR : VehicleType.DUST_BIN;
    }

    // The widest skin of the type, since the skin is picked only when the zone is loaded.
    private static float VehicleWidth(VehicleType vType)
    {
        float width = 1f;
        foreach (int id in VEHICLE_SKINS[(int) vType])
            width = Math.Max(width, GameDefines.VEHICLE_ZONES[id].x);
        return width;
    }
}
