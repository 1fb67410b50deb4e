// Game type missing from the shipped scripts, written from its callers: how a chasing intruder
// moves.
public enum EnemyMovementState
{
    Far,
    Near,
    Shoot
}
