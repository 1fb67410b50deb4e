// Game type missing from the shipped scripts, written from its callers: the cow's power-up.

/// <summary>
/// notPoweredUp is another name for NoPowerup.
/// </summary>
public enum PowerupState
{
    NoPowerup,
    notPoweredUp = NoPowerup,
    Jetpack,
    Skateboard
}
