// Game type missing from the shipped scripts, written from its callers: what a farm intruder is
// doing.

/// <summary>
/// Walk is another name for FollowingCow: only chasing intruders can be front-hit, and nothing
/// sets Walk on its own.
/// </summary>
public enum EnemyState
{
    FollowingCow,
    Walk = FollowingCow,
    Distracted,
    HeldByCowDung,
    Dead
}
