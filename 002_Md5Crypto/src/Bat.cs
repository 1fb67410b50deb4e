/*
 * Resolves bat hits on enemies. A trigger contact counts only when this object is tagged "bat",
 * the other object is not the player and carries EnemyFire, and the player's isCowRotating flag is
 * set; the weapon's damage is then added to the enemy's hit count. An Enemy-tagged target dies at
 * 10 accumulated hits and is removed from the mission manager's list, while a Boss-tagged target
 * dies when penMode's boss health reaches zero. Every counted hit except a boss's killing blow
 * ends with a knockback impulse.
 */
using UnityEngine;

public class Bat : MonoBehaviour {

    GameObject Blood;
    // Use this for initialization
    void Start () {
		
	}

    private void OnEnable()
    {
        Blood = Resources.Load<GameObject>("Prefabs/HitEffect");
    }

    /// <summary>
    /// Places the effect at the hit object's x with the bat's y and z, and removes it after 0.1 s.
    /// </summary>
    void Blood_Spawn(GameObject hit)
    {
        GameObject blood = Instantiate(Blood, new Vector3(hit.transform.position.x, transform.position.y, transform.position.z), hit.transform.rotation);
        blood.GetComponent<ParticleSystem>().Play();
        Destroy(blood, 0.1f);
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (!collider.gameObject.CompareTag("Player"))
        {
            if (this.gameObject.CompareTag("bat"))
            {
                PrineRiaLog.Log("Hitttt");
                if (collider.gameObject.GetComponent<EnemyFire>() != null)
                {
                    if (PlayerMissionMode.instance.isCowRotating)
                    {
                        // Damage accumulates on the enemy: with Damage 3 the count runs 3, 6, 9,
                        // 12, so a normal enemy dies on the fourth hit.
                        collider.gameObject.GetComponent<EnemyFire>().Bullet_Hit_Count = collider.gameObject.GetComponent<EnemyFire>().Bullet_Hit_Count + WeaponControllerMissionMode.instance.Damage;
                        // EnemyDie lets the death run once; later hits fall through to the hit
                        // sound and animation.
                        if (collider.gameObject.GetComponent<EnemyFire>().Bullet_Hit_Count >= 10 && collider.gameObject.CompareTag("Enemy") && !collider.gameObject.GetComponent<EnemyFire>().EnemyDie)
                        {
                            collider.gameObject.GetComponent<EnemyFire>().EnemyDie = true;
                            // The EnemyMission is matched by the collider's parent transform.
                            EnemyMission enemyTemp = EnemyMissionManager.instance.enemies.Find(em1 => em1.transform == collider.transform.parent);
                            EnemyMissionManager.instance.enemies.Remove(enemyTemp);
                            enemyTemp.PlayAnimation("Die");
                            // Only the scene named Pen_Mission20 treats this death as the boss
                            // death, and only while the player is alive.
                            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Pen_Mission20") && !PlayerMissionMode.instance.die)
                            {
                                collider.gameObject.GetComponent<EnemyFire>().Boss_Die();
                            }
                        }
                        else
                        {
                            Vector3 _force = collider.gameObject.transform.position - transform.position;
                            AudioController.instance.playSingleAudio(AudioController.instance.Gunfire, 1.0f);
                            collider.gameObject.GetComponent<Animation>().Play("bathit");
                        }
                        // Bosses lose health through penMode on every counted hit, apart from
                        // Bullet_Hit_Count.
                        if (collider.gameObject.CompareTag("Boss"))
                        {
                            penMode.instance.enemyHealthDecrease();
                        }
                        // BossDie keeps this branch to one run; returning skips the knockback for
                        // the killing hit.
                        if (penMode.instance.cur_healthB <= 0 && collider.gameObject.CompareTag("Boss") && !collider.gameObject.GetComponent<EnemyFire>().BossDie)
                        {
                            collider.gameObject.GetComponent<EnemyFire>().BossDie = true;
                            EnemyMission enemyTemp = EnemyMissionManager.instance.enemies.Find(em1 => em1.transform == collider.transform.parent);
                            EnemyMissionManager.instance.enemies.Remove(enemyTemp);
                            enemyTemp.PlayAnimation("Die");
                            if (!PlayerMissionMode.instance.die)
                            {
                                collider.gameObject.GetComponent<EnemyFire>().Boss_Die();
                            }
                            return;
                        }
                        else
                        {
                            Vector3 _force = collider.gameObject.transform.position - transform.position;
                            // Impulse of 500 along the bat-to-target direction, in world space.
                            // Dead normal enemies get it too.
                            collider.gameObject.GetComponent<Rigidbody>().AddForce(_force.normalized * 500f, ForceMode.Impulse);
                        }
                    }
                }
            }
        }
    }
}
