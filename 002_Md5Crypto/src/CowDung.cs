/*
 * A dropped cow dung disappears after cowDungTime unless an enemy steps in first. The first enemy
 * to trigger it hides the mesh, records that enemy, and destroys the dung after intruderHoldTime.
 */
using System.Collections;
using UnityEngine;

public class CowDung : MonoBehaviour {
    private EnemyFarmMode heldEnemy;
    private Utility utility;

    // Use this for initialization
    private void Start() {
        utility = Utility.instance;
        StartCoroutine(DestroyCowDung());
    }

    private IEnumerator DestroyCowDung() {
        // The wait uses realtime, so it still ends when timeScale is zero; ReleaseEnemy uses
        // scaled time.
        yield return new WaitForSecondsRealtime(utility.cowDungTime);
        if (heldEnemy == null) Object.Destroy(gameObject);
    }

    private void OnTriggerEnter(Collider collisionObject) {
        if (heldEnemy == null && collisionObject.tag == "Enemy") {
            GetComponent<MeshRenderer>().enabled = false;
            heldEnemy = EnemyManagerFarmMode.instance.enemies.Find(enemy => enemy.transform == collisionObject.transform.parent);
            StartCoroutine(ReleaseEnemy());
        }
    }

    private IEnumerator ReleaseEnemy() {
        yield return new WaitForSeconds(utility.intruderHoldTime);
        Object.Destroy(gameObject);
    }
}
