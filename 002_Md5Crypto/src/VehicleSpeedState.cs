// Game type missing from the shipped scripts, written from its caller (Vehicle): whether a vehicle
// speeds up, keeps its speed or slows down.
public enum VehicleSpeedState
{
    Constant,
    Increasing,
    Decreasing
}
