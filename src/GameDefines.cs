using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fixed game values. Sizes are in map units (1 unit = 120 px); seat positions and collider
/// offsets are local pixels from a vehicle's bottom-left pivot.
/// </summary>
public static class GameDefines
{
    // Resources folder of level files, named <zone id>_<tunnel>_<a|b...>.
    public const string LEVEL_WORKING_DIR = "Levels/";

    // By car id: 0-1 dust bins, 2-3 cars, 4 bus, 5-7 tanks (and planes), 8 the biggest tank.
    public static readonly Vector2[] VEHICLE_ZONES =
    {
        new Vector2(1, 1), new Vector2(1, 1),
        new Vector2(2, 1), new Vector2(2, 1),
        new Vector2(3, 1),
        new Vector2(3, 2), new Vector2(3, 2), new Vector2(3, 2),
        new Vector2(4, 2),
    };

    // The collider's centre: half the zone size up and right of the pivot.
    public static readonly Vector2[] VEHICLE_BOX_COLLIDER_OFFSET =
    {
        new Vector2(60, 60), new Vector2(60, 60),
        new Vector2(120, 60), new Vector2(120, 60),
        new Vector2(180, 60),
        new Vector2(180, 120), new Vector2(180, 120), new Vector2(180, 120),
        new Vector2(240, 120),
    };

    // Hits that flip a vehicle, by VehicleType: DUST_BIN, CAR, BUS, TANK, AIR_PLANE.
    public static readonly int[] VEHICLE_MAXS = { 2, 4, 8, 16, 16 };

    // Humans riding in each car id, as local positions; dust bins carry none.
    public static readonly List<Vector2>[] VEHICLE_PEOPLE_SIT_MAP =
    {
        new List<Vector2>(), new List<Vector2>(),
        new List<Vector2> { new Vector2(70, 40) },
        new List<Vector2> { new Vector2(70, 40), new Vector2(170, 40) },
        new List<Vector2> { new Vector2(60, 50), new Vector2(150, 50), new Vector2(240, 50) },
        new List<Vector2> { new Vector2(120, 150) },
        new List<Vector2> { new Vector2(120, 150) },
        new List<Vector2> { new Vector2(120, 150), new Vector2(220, 150) },
        new List<Vector2> { new Vector2(140, 150), new Vector2(260, 150) },
    };
}
