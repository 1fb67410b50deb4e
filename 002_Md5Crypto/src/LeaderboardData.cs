/*
 * Serializable holder for two integer fields and a list of entries.
 */
using UnityEngine;

[System.Serializable]
public class LeaderboardData
{

	public int success;
	public int error;
	/// <summary>
	/// Starts as an empty list instead of null.
	/// </summary>
	public System.Collections.Generic.List<LeaderboardDatum> data = new System.Collections.Generic.List<LeaderboardDatum>();
}
