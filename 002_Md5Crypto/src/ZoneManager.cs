// Game class missing from the shipped scripts, written from its callers: remembers the zones of the
// farm the cow has entered.
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton. A zone is known by its sibling index under the zones' parent;
/// CollisionManagerFarm calls Init and adds the starting zone on every farm load, then each zone
/// the cow touches.
/// </summary>
public class ZoneManager
{
    private static ZoneManager zoneManager;

    public static ZoneManager instance
    {
        get
        {
            if (zoneManager == null)
                zoneManager = new ZoneManager();
            return zoneManager;
        }
    }

    private List<int> visitedZones = new List<int>();

    private ZoneManager() { }

    public void Init()
    {
        visitedZones.Clear();
    }

    public void Add(int zone)
    {
        if (!visitedZones.Contains(zone))
            visitedZones.Add(zone);
    }
}
