// Game type missing from the shipped scripts, written from its callers: where the cow is in a
// hideout.

/// <summary>
/// hideOutState is never initialised, so play starts on NoHideOut (member 0), which the first
/// hideout needs. None, NotInHideout, Outside and OPEN are the same "not in a hideout" value.
/// </summary>
public enum HideOutState
{
    NoHideOut,
    None = NoHideOut,
    NotInHideout = NoHideOut,
    Outside = NoHideOut,
    OPEN = NoHideOut,
    OnGoingCowGoingToHideOutPosition,
    OnGoingCowIdle,
    OnGoingCowMoving
}
