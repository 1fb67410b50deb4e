/*
 * Shows progress on three objectives (coins, head hits, broken items) by comparing each target
 * with a counter in PlayerData.instance.currentData, and turns on the matching tick when a target
 * is met. Index 0, 1 and 2 of both serialized arrays must refer to the same objective.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
class ObjectiveUI
{
	[SerializeField]
	private GameObject[] tick;

	[SerializeField]
	private Text[] objectiveText;

	public void SetText(int coins, int enemyHits, int objectHits)
	{
		// A remainder of zero or less marks completion and is shown as 0. For example, a target of
		// 10 with 12 collected gives -2, ticks slot 0 and shows "0 left".
		int remaining = coins - PlayerData.instance.currentData["CoinObjectives"];
		if (remaining <= 0) {
			OnCompletion (0);
			remaining = 0;
		}
		objectiveText [0].text = "Collect " + coins + " coins. " + remaining + " left.";
		remaining = enemyHits - PlayerData.instance.currentData["EnemyHitsObjectives"];
		if (remaining <= 0) {
			OnCompletion (1);
			remaining = 0;
		}
		objectiveText [1].text = "Get " + enemyHits + " head hits. " + remaining + " left.";
		remaining = objectHits - PlayerData.instance.currentData["ObjectHitsObjectives"];
		if (remaining <= 0) {
			OnCompletion (2);
			remaining = 0;
		}
		objectiveText [2].text = "Break " + objectHits + " items. " + remaining + " left.";
	}

	/// <summary>
	/// Ticks all three objectives and shows 0 left for each, without reading PlayerData.
	/// </summary>
	public void SetCompletedText(int coins, int enemyHits, int objectHits)
	{
		int remaining = 0;
			OnCompletion (0);
			remaining = 0;
		objectiveText [0].text = "Collect " + coins + " coins. " + remaining + " left.";
		remaining = 0;
			OnCompletion (1);
			remaining = 0;
		objectiveText [1].text = "Get " + enemyHits + " head hits. " + remaining + " left.";
		remaining = 0;
			OnCompletion (2);
			remaining = 0;
		objectiveText [2].text = "Break " + objectHits + " items. " + remaining + " left.";
	}

	private void OnCompletion(int index)
	{
		tick [index].SetActive (true);
	}
}
