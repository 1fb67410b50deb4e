/*
 * A projectile that loads a hit effect and an explosion prefab when enabled, records the
 * Player-tagged object's position once, and sets its own destruction for 1.2 seconds later. Each
 * physics step moves it toward a point one unit above that recorded position, and when it arrives
 * it explodes and destroys itself. Trigger contacts are handled by the bullet's own tag:
 * BulletEnemy hits lower penMode's player health and push the target, while BulletPlayer hits
 * count against EnemyFire and take dying enemies out of EnemyMissionManager's list.
 */
using System;
using System.Collections;
using UnityEngine;

public class BulletFinalBoss : MonoBehaviour
{
    private GameObject Blood;
    private GameObject BazookaExplosion;

    private Vector3 PlayerPosition;

    /// <summary>
    /// Lifetime cap: after 1.2 s the body is stopped and the object destroyed, unless OnDisable has
    /// already stopped the coroutine.
    /// </summary>
    private IEnumerator DestroyBullet()
    {
        yield return new WaitForSeconds(1.2f);
        gameObject.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Destroy(gameObject);
    }

    private void OnEnable()
    {
        Blood = Resources.Load<GameObject>("Prefabs/HitEffect");
        BazookaExplosion = Resources.Load<GameObject>("Prefabs/ExplosionNovaFire");

        StartCoroutine(DestroyBullet());

        try
        {
            // The target is read only here, so the bullet does not follow a player who moves
            // later; if the lookup throws, the error is logged and PlayerPosition keeps its
            // previous value.
            PlayerPosition = GameObject.FindGameObjectWithTag("Player").transform.position;
        }
        catch (Exception)
        {
            PrineRiaLog.LogError("Error reported");
        }
    }

    private void FixedUpdate()
    {
        // The bullet moves at most 0.25 units per fixed step, which is 12.5 units per second at
        // Unity's default 0.02 s step.
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(PlayerPosition.x, PlayerPosition.y + 1, PlayerPosition.z), 0.25f);
        // Arrival is tested on z alone, because the target point is raised one unit in y.
        if (transform.position.z == PlayerPosition.z)
        {
            gameObject.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;

            Blood_Spawn(gameObject);
            Destroy(gameObject);
        }
    }

    private void OnDisable() => StopAllCoroutines();

    private void Blood_Spawn(GameObject hit)
    {
        // The explosion takes the hit object's x but this bullet's y and z, and is removed after
        // 0.5 s.
        var explosion = Instantiate(BazookaExplosion,
            new Vector3(hit.transform.position.x, transform.position.y, transform.position.z),
            hit.transform.rotation);
        explosion.GetComponent<ParticleSystem>().Play();
        Destroy(explosion, 0.5f);
    }

    private void OnTriggerEnter(Collider collider)
    {
        //// Only bullet for enemy detect player collider
        if (!collider.gameObject.CompareTag("Enemy") && gameObject.CompareTag("BulletEnemy"))
        {
            if (collider.gameObject.CompareTag("Player") || collider.gameObject.CompareTag("Enemy"))
                Blood_Spawn(collider.gameObject);
            // Destroy is deferred to the end of the frame, so the rest of this handler still runs.
            Destroy(gameObject);

            if (collider.gameObject.GetComponent<EnemyFire>() != null)
            {
                penMode.instance.playerHealthDecrease();
                if (penMode.instance.cur_healthC <= 0 && collider.gameObject.CompareTag("Player"))
                {
                    PlayerMissionMode.instance.die = true;
                    PlayerMissionMode.instance.CowDie();
                }

                if (!PlayerMissionMode.instance.die)
                {
                    PrineRiaLog.Log("push");
                    // The 500-unit impulse is applied along a vector read in the hit body's local
                    // space.
                    collider.gameObject.GetComponent<Rigidbody>().AddRelativeForce(transform.up * 500,
                        ForceMode.Impulse);
                }
            }
        }

        //// Only bullet for player detect enemy collider
        if (!collider.gameObject.CompareTag("Player") && gameObject.CompareTag("BulletPlayer"))
        {
            if (collider.gameObject.CompareTag("Player") || collider.gameObject.CompareTag("Enemy"))
                Blood_Spawn(collider.gameObject);
            // Deactivating the bullet triggers OnDisable, which stops its lifetime coroutine.
            gameObject.SetActive(false);

            if (collider.gameObject.GetComponent<EnemyFire>() != null)
            {
                collider.gameObject.GetComponent<EnemyFire>().Bullet_Hit_Count += 1;
                // The kill happens on the fifth hit, and the EnemyDie flag keeps a later hit from
                // removing the enemy a second time.
                if (collider.gameObject.GetComponent<EnemyFire>().Bullet_Hit_Count >= 5
                    && collider.gameObject.CompareTag("Enemy")
                    && !collider.gameObject.GetComponent<EnemyFire>().EnemyDie)
                {
                    collider.gameObject.GetComponent<EnemyFire>().EnemyDie = true;
                    // The manager entry is found by matching the collider's parent transform.
                    var enemy = EnemyMissionManager.instance.enemies.Find(em1 => em1.transform == collider.transform.parent);
                    EnemyMissionManager.instance.enemies.Remove(enemy);
                    enemy.PlayAnimation("Die");
                }

                if (collider.gameObject.CompareTag("Boss"))
                {
                    penMode.instance.enemyHealthDecrease();
                }

                // Boss death reads the shared penMode health, and the BossDie flag makes this
                // block run only once.
                if (penMode.instance.cur_healthB <= 0 && collider.gameObject.CompareTag("Boss")
                    && !collider.gameObject.GetComponent<EnemyFire>().BossDie)
                {
                    collider.gameObject.GetComponent<EnemyFire>().BossDie = true;
                    var enemy = EnemyMissionManager.instance.enemies.Find(em1 => em1.transform == collider.transform.parent);
                    EnemyMissionManager.instance.enemies.Remove(enemy);
                    enemy.PlayAnimation("Die");
                    collider.gameObject.GetComponent<EnemyFire>().Boss_Die();
                }
            }
        }
    }
}
