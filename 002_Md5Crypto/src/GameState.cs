// Game type missing from the shipped scripts, written from its callers: the farm game's state.

/// <summary>
/// Nothing assigns the state at the start of normal play, so it starts on Running (member 0).
/// OnGoing is another name for Running: Resume, the tutorial and the objectives tour set OnGoing,
/// while input, movement and collisions test for Running.
/// </summary>
public enum GameState
{
    Running,
    OnGoing = Running,
    Paused,
    Over
}
