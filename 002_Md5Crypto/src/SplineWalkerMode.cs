// Game type missing from the shipped scripts, written from its callers (SplineWalker,
// SplineWalker1): how a walker goes along its spline; PingPong is the "else" branch.
public enum SplineWalkerMode
{
    Once,
    Loop,
    PingPong
}
