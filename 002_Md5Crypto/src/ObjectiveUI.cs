using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slots 0–2 hold coins, head hits and broken items.
/// </summary>
[System.Serializable]
class ObjectiveUI
{
	[SerializeField]
	private GameObject[] tick;

	[SerializeField]
	private Text[] objectiveText;

	public void SetText(int coins, int enemyHits, int objectHits)
	{
		// Remaining is target minus progress, floored at 0 with a tick. With target 50, progress
		// 30 shows 20 left, and progress 60 shows 0.
		int temp = coins - PlayerData.instance.currentData["CoinObjectives"];
		if (temp <= 0) {
			OnCompletion (0);
			temp = 0;
		}
		objectiveText [0].text = "Collect " + coins + " coins. " + temp + " left.";
		temp = enemyHits - PlayerData.instance.currentData["EnemyHitsObjectives"];
		if (temp <= 0) {
			OnCompletion (1);
			temp = 0;
		}
		objectiveText [1].text = "Get " + enemyHits + " head hits. " + temp + " left.";
		temp = objectHits - PlayerData.instance.currentData["ObjectHitsObjectives"];
		if (temp <= 0) {
			OnCompletion (2);
			temp = 0;
		}
		objectiveText [2].text = "Break " + objectHits + " items. " + temp + " left.";
	}

	/// <summary>
	/// This ticks all three objectives and shows 0 left whatever the stored progress.
	/// </summary>
	public void SetCompletedText(int coins, int enemyHits, int objectHits)
	{
		int temp = 0;
			OnCompletion (0);
			temp = 0;
		objectiveText [0].text = "Collect " + coins + " coins. " + temp + " left.";
		temp = 0;
			OnCompletion (1);
			temp = 0;
		objectiveText [1].text = "Get " + enemyHits + " head hits. " + temp + " left.";
		temp = 0;
			OnCompletion (2);
			temp = 0;
		objectiveText [2].text = "Break " + objectHits + " items. " + temp + " left.";
	}

	private void OnCompletion(int index)
	{
		tick [index].SetActive (true);
	}
}
