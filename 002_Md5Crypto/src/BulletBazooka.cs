/*
 * Handles a projectile that explodes after half a second or on trigger contact, applying damage
 * through penMode health values and EnemyFire flags. Enemy bullets hurt the player or friendly
 * Humanroid units. Player bullets add to an enemy's hit count or reduce boss health, and remove
 * dead enemies from EnemyMissionManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletBazooka : MonoBehaviour {

	/// <summary>
	/// Timer started in OnEnable: if the bullet still exists after 0.5 s, it stops, spawns the
	/// explosion and destroys itself.
	/// </summary>
	IEnumerator DestroyBullet()
    {
        yield return new WaitForSeconds(0.5f);
        transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Blood_Spawn(gameObject);
        Destroy(gameObject);
    }

    GameObject Blood;
    GameObject BazookaExplosion;
    void OnEnable()
    {
        Blood = Resources.Load<GameObject>("Prefabs/HitEffect");
        BazookaExplosion = Resources.Load<GameObject>("Prefabs/ExplosionNovaFire");
        StartCoroutine(DestroyBullet());
    }
    /// <summary>
    /// Stopping coroutines here keeps a bullet that was deactivated by a hit from exploding later
    /// through the timer.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    void Blood_Spawn(GameObject hit)
    {
        // Uses the hit object's x position and rotation but the bullet's own y and z; the effect
        // is removed after 0.5 s.
        GameObject explosion = Instantiate(BazookaExplosion, new Vector3(hit.transform.position.x, transform.position.y, transform.position.z), hit.transform.rotation);
        explosion.GetComponent<ParticleSystem>().Play();
        Destroy(explosion, 0.5f);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (!collider.gameObject.CompareTag("Enemy"))
        {
            if (gameObject.CompareTag("BulletEnemy"))
            {
                if (collider.gameObject.CompareTag("Player") || collider.gameObject.CompareTag("Enemy"))
                {
                    Blood_Spawn(collider.gameObject);
                }
                // Destroy takes effect at the end of the frame, so the damage checks below still
                // run for this bullet.
                Destroy(gameObject);
                if (collider.gameObject.GetComponent<EnemyFire>() != null)
                {
                    // A living Humanroid loses friendly health and dies once that health reaches
                    // zero; any other EnemyFire holder counts as a hit on the player.
                    if (collider.gameObject.CompareTag("Humanroid") &&
                        !collider.gameObject.GetComponent<EnemyFire>().HumanroidDie)
                    {
                        Blood_Spawn(collider.gameObject);
                        penMode.instance.FriendlyHealthDecrease();
                        if (penMode.instance.cur_healthF <= 0)
                        {
                            collider.gameObject.GetComponent<EnemyFire>().Humanroid_Die();
                        }
                    }
                    else
                    {
                        penMode.instance.playerHealthDecrease();
                        if (penMode.instance.cur_healthC <= 0 && collider.gameObject.CompareTag("Player"))
                        {
                            PlayerMissionMode.instance.die = true;
                            PlayerMissionMode.instance.CowDie();
                        }

                        // While the player lives, the target is knocked with a 500 impulse along
                        // the bullet's up axis.
                        if (!PlayerMissionMode.instance.die)
                        {
                            collider.gameObject.GetComponent<Rigidbody>()
                                .AddRelativeForce(transform.up * 500f, ForceMode.Impulse);
                            
                        }
                    }
                }
            }
        }

        if (!collider.gameObject.CompareTag("Player"))
        {
            if (gameObject.CompareTag("BulletPlayer"))
            {
                if (collider.gameObject.CompareTag("Player") || collider.gameObject.CompareTag("Enemy"))
                {
                    Blood_Spawn(collider.gameObject);
                }
                // Deactivating triggers OnDisable, which cancels the timed explosion.
                gameObject.SetActive(false);
                if (collider.gameObject.GetComponent<EnemyFire>() != null)
                {
                    // Weapon damage accumulates: with Damage 3 the hits give 3, 6, 9 and 12, so
                    // the fourth hit reaches the threshold of 10.
                    collider.gameObject.GetComponent<EnemyFire>().Bullet_Hit_Count += WeaponControllerMissionMode.instance.Damage;
                    if (collider.gameObject.GetComponent<EnemyFire>().Bullet_Hit_Count >= 10)
                    {
                        // EnemyDie keeps the death steps from running twice; the matching
                        // EnemyMission is the one whose transform is the collider's parent.
                        if (collider.gameObject.CompareTag("Enemy") &&
                            !collider.gameObject.GetComponent<EnemyFire>().EnemyDie)
                        {
                            collider.gameObject.GetComponent<EnemyFire>().EnemyDie = true;
                            EnemyMission enemy = EnemyMissionManager.instance.enemies.Find(em1 => em1.transform == collider.transform.parent);
                            EnemyMissionManager.instance.enemies.Remove(enemy);
                            enemy.PlayAnimation("Die");
                            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Pen_Mission20"))
                            {
                                collider.gameObject.GetComponent<EnemyFire>().Boss_Die();
                            }
                        }
                    }
                    // Boss health drops on every hit, separate from the hit count; the BossDie
                    // flag makes the death sequence run only once, at zero or below.
                    if (collider.gameObject.CompareTag("Boss"))
                    {
                        penMode.instance.enemyHealthDecrease();
                    }

                    if (penMode.instance.cur_healthB <= 0 && collider.gameObject.CompareTag("Boss") && !collider.gameObject.GetComponent<EnemyFire>().BossDie)
                    {
                        collider.gameObject.GetComponent<EnemyFire>().BossDie = true;
                        EnemyMission enemy = EnemyMissionManager.instance.enemies.Find(em1 => em1.transform == collider.transform.parent);
                        EnemyMissionManager.instance.enemies.Remove(enemy);
                        enemy.PlayAnimation("Die");
                        collider.gameObject.GetComponent<EnemyFire>().Boss_Die();
                    }
                }
            }
        }
    }
}
