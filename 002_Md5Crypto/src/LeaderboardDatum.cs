// Game class missing from the shipped scripts, written from its callers: one entry of
// LeaderboardData.data (the server's leaderboard reply); nothing reads its fields.
[System.Serializable]
public class LeaderboardDatum
{
}
