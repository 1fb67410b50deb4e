/*
 * Turns physics and particle hits in mission mode into effects, health changes and deaths.
 * OnCollisionEnter runs its tag checks one after another, so a single contact can pass several of
 * them. An Element touching the player spawns a hit effect and knocks the player back, then spawns
 * blood and takes health unless the "Cow Die" clip is playing. Water ends the round through the
 * GameOver coroutine. OnParticleCollision handles enemy particle bullets hitting the player, with
 * a half-second cooldown, and player particle bullets counting hits on EnemyFire targets. The
 * effect prefabs come from Resources in OnEnable, before any hit can spawn them.
 */
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CollisionManagerMission : CollisionManager
{
    private GameObject Blood;

    private GameObject Effect;

    private GameObject HitEffect;

    private GameObject Ripple;

    /// <summary>
    /// Cleared when an enemy particle bullet damages the player and set again 0.5 s later by the
    /// parameterless OnParticleCollision coroutine, so rapid particle contacts cost at most one
    /// health step per half second.
    /// </summary>
    private bool particlehit = true;

    public override void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.CompareTag("BulletEnemy"))
        {
            collision.gameObject.SetActive(false);
        }
        // A non-player object touching an Element only gets the boom effect, placed 0.5 units
        // below the element and destroyed after 2 s.
        if (collision.gameObject.CompareTag("Element") && !base.gameObject.CompareTag("Player"))
        {
            GameObject effect = Object.Instantiate<GameObject>(this.Effect, new Vector3(collision.gameObject.transform.position.x, collision.gameObject.transform.position.y - 0.5f, collision.gameObject.transform.position.z), this.Effect.transform.rotation);
            effect.GetComponent<ParticleSystem>().Play();
            Object.Destroy(effect, 2f);
        }
        if (collision.gameObject.CompareTag("Element") && base.gameObject.CompareTag("Player"))
        {
            GameObject hitEffect = Object.Instantiate<GameObject>(this.HitEffect, new Vector3(collision.gameObject.transform.position.x, collision.gameObject.transform.position.y - 0.5f, collision.gameObject.transform.position.z), this.Effect.transform.rotation);
            hitEffect.GetComponent<ParticleSystem>().Play();
			// The impulse of 250 along the player's up direction is skipped once the player is
			// dead.
			if(!PlayerMissionMode.instance.die){
            	base.gameObject.GetComponent<Rigidbody>().AddRelativeForce(base.transform.up * 250f, ForceMode.Impulse);
			}
            Object.Destroy(hitEffect, 2f);
        }
        if (collision.gameObject.CompareTag("Element") && base.gameObject.CompareTag("Player") && !PlayerMissionMode.instance.die)
        {
            // While the death clip plays, this return skips blood and health loss, and it also
            // skips the Water check further down for this contact.
            if (PlayerMissionMode.instance.transform.GetComponent<Animation>().IsPlaying("Cow Die"))
            {
                return;
            }
            this.Blood_Spawn(collision.gameObject);
            penMode.instance.playerHealthDecrease();
            // At zero or less, control passes to penMode.checkRevive rather than ending the game
            // here.
            if (penMode.instance.cur_healthC <= 0f)
            {
                penMode.instance.checkRevive();
            }
        }
        if (collision.gameObject.CompareTag("Water"))
        {
            collision.gameObject.SetActive(false);
            // Setting die first stops the Element branches and particle damage from acting during
            // the game-over sequence.
            PlayerMissionMode.instance.die = true;
            base.StartCoroutine(this.GameOver());
        }
    }
	private System.Collections.IEnumerator GameOver()
    {
        Object.Instantiate<GameObject>(this.Ripple, new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y + 0.1f, base.gameObject.transform.position.z), Quaternion.identity);
        // Child index 1 is detached so it no longer follows this body; the order of children in
        // the prefab matters here.
        base.gameObject.transform.GetChild(1).transform.parent = null;
        // The heavier body moves for 0.3 s and is then frozen by making it kinematic, before the
        // lose screen is shown.
        base.gameObject.GetComponent<Rigidbody>().mass = 10f;
        yield return new WaitForSeconds(0.3f);
        base.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        yield return new WaitForSeconds(0f);
        penMode.instance.GameOverUI_Lose();
        yield break;
    }
    public override void OnParticleCollision(GameObject other)
    {
        PrineRiaLog.Log(other.name, null);
        if (other.CompareTag("Player") && base.gameObject.CompareTag("BulletEnemy") && this.particlehit && !PlayerMissionMode.instance.die)
        {
            if (PlayerMissionMode.instance.transform.GetComponent<Animation>().IsPlaying("Cow Die"))
            {
                return;
            }
            this.particlehit = false;
            base.StartCoroutine(this.OnParticleCollision());
            penMode.instance.playerHealthDecrease();
            if (penMode.instance.cur_healthC <= 0f)
            {
                penMode.instance.checkRevive();
            }
        }
        if (!other.CompareTag("Player") && base.gameObject.CompareTag("BulletPlayer"))
        {
            PrineRiaLog.Log(other.name, null);
            PrineRiaLog.Log(other.GetComponent<EnemyFire>(), null);
            if (other.GetComponent<EnemyFire>() != null)
            {
                PrineRiaLog.Log("Particle Player Hit", null);
                other.GetComponent<EnemyFire>().Bullet_Hit_Count++;
                // A regular enemy dies on the fifth particle hit. EnemyDie makes the kill run only
                // once even if more hits land, while Bullet_Hit_Count keeps growing past 5.
                if (other.GetComponent<EnemyFire>().Bullet_Hit_Count >= 5 
						&& other.CompareTag("Enemy") 
						&& !other.GetComponent<EnemyFire>().EnemyDie)
                {
                    other.GetComponent<EnemyFire>().EnemyDie = true;
                    // The matching EnemyMission is the one whose transform is this collider's
                    // parent; if none matches, enemy is null and PlayAnimation throws.
                    EnemyMission enemy = EnemyMissionManager.instance.enemies.Find((EnemyMission em1) => em1.transform == other.transform.parent);
                    EnemyMissionManager.instance.enemies.Remove(enemy);
                    enemy.PlayAnimation("Die");
                }
                // Each particle hit on a Boss lowers the shared boss health. The boss dies once
                // cur_healthB is at or below zero, and BossDie keeps it from dying twice.
                if (other.CompareTag("Boss")) 
				{
					penMode.instance.enemyHealthDecrease();
				}
                if (penMode.instance.cur_healthB <= 0f 
						&& other.CompareTag("Boss")
						&& !other.GetComponent<EnemyFire>().BossDie)
                {
                    other.GetComponent<EnemyFire>().BossDie = true;
                    EnemyMission boss = EnemyMissionManager.instance.enemies.Find((EnemyMission em1) => em1.transform == other.transform.parent);
                    EnemyMissionManager.instance.enemies.Remove(boss);
                    boss.PlayAnimation("Die");
                    // Boss_Die on EnemyFire then plays the audio, hides the object and shows the
                    // win UI, except in one scene where it counts a regular kill.
                    other.GetComponent<EnemyFire>().Boss_Die();
                }
            }
        }
    }
	private System.Collections.IEnumerator OnParticleCollision()
    {
        yield return new WaitForSeconds(0.5f);
        this.particlehit = true;
        yield break;
    }

    public override void Blood_Spawn(GameObject hit)
    {
        // The blood appears at the hit object's x but at this object's y and z, uses the hit
        // object's rotation, and lasts 0.1 s.
        GameObject blood = Object.Instantiate<GameObject>(this.Blood, new Vector3(hit.transform.position.x, base.transform.position.y, base.transform.position.z), hit.transform.rotation);
        blood.GetComponent<ParticleSystem>().Play();
        Object.Destroy(blood, 0.1f);
    }

    /// <summary>
    /// Declared with new, so it hides the base class's OnEnable; the prefabs are loaded again each
    /// time the object is enabled.
    /// </summary>
    private new void OnEnable()
    {
        this.Blood = Resources.Load<GameObject>("Prefabs/HitEffect");
        this.Effect = Resources.Load<GameObject>("Prefabs/BoomEffect");
        this.HitEffect = Resources.Load<GameObject>("Prefabs/HitEffect");
        this.Ripple = Resources.Load<GameObject>("Prefabs/RipplesPlane");
    }
}
