/*
 * Kills Enemy- or Boss-tagged objects that touch this one: it flags their EnemyFire, removes their
 * EnemyMission from the manager's list and plays Die.
 */
using UnityEngine;

public class WaterEnemyCollision : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	void OnCollisionEnter(Collision other){

		if (other.gameObject.CompareTag ("Enemy")) {
			
			other.gameObject.GetComponent<EnemyFire> ().EnemyDie = true;
			// The mission entry is matched by the collider's parent transform, so the tagged
			// collider must be a direct child of the EnemyMission object.
			EnemyMission enemy = EnemyMissionManager.instance.enemies.Find(em1 => em1.transform == other.transform.parent);
			EnemyMissionManager.instance.enemies.Remove (enemy);
			enemy.PlayAnimation ("Die");
		}

		if (other.gameObject.CompareTag ("Boss")) {

			other.gameObject.GetComponent<EnemyFire> ().BossDie = true;
			EnemyMission enemy = EnemyMissionManager.instance.enemies.Find(em1 => em1.transform == other.transform.parent);
			EnemyMissionManager.instance.enemies.Remove (enemy);
			enemy.PlayAnimation ("Die");
			other.gameObject.GetComponent<EnemyFire> ().Boss_Die ();
		}
	}
}
