// Game type missing from the shipped scripts, written from its caller: the riding state, compared
// with FarmModeManager.State.

/// <summary>
/// RIDING is compared with a GameState, so it is the running GameState under another name.
/// </summary>
public static class GameplayState
{
    public const GameState RIDING = GameState.Running;
}
