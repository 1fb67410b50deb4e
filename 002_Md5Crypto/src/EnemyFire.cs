/*
 * Weapon and life logic shared by the player, enemies, bosses and a helper in mission mode, with
 * behaviour chosen by the object's tag. Enemies and bosses run an auto-aim loop that offers them
 * as the weapon controller's target while the player is within 15 units. FireBullet takes a
 * bazooka path for weapon index 21 and up, and otherwise a regular path with onFire, flash
 * particles and sound. Enemy_Die and Boss_Die update EnemyMissionManager's kill count, start the
 * boss when it reaches zero, and hide the object 2.5 s later. A boss death shows the win UI.
 * instance holds the EnemyFire whose Start ran last.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

public class EnemyFire : MonoBehaviour {
    public static EnemyFire instance;

    public System.Action onFire;

    public Transform spawnpoint1;

    public Transform spawnpoint2;

    /// <summary>
    /// Raised by player particle hits in CollisionManagerMission, which kills a regular enemy at 5.
    /// </summary>
    public int Bullet_Hit_Count;

    public bool EnemyDie;

    public bool BossDie;

    public bool HumanroidDie;

    public bool fire;

    public bool AutoAimEnabled = true;

    public bool isAIEnabled = true;

    public ParticleSystem Fire;

    public ParticleSystem Fire1;

    public GameObject BigBullet;

    public GameObject HumanroidBullet;

    public GameObject Humanroid;

    public GameObject BigBulletP;

    public AudioSource playerSource;

    public GameObject SignBoard;

    private GameObject Player;

    private void Start() {
        instance = this;
        this.EnemyDie = false;
        this.BossDie = false;
        this.HumanroidDie = false;
        this.fire = true;

        if(gameObject.GetComponent<AudioSource>() != null)
            this.playerSource = this.gameObject.GetComponent<AudioSource>();

        this.Player = GameObject.FindGameObjectWithTag("Player");

        // START AUTO AIM
        if(this.gameObject.CompareTag("Enemy") || this.gameObject.CompareTag("Boss")){
            StartCoroutine(this.AutoAimAI());
        }
    }

    private void OnDisable() {
        // Disabling the weapon's target clears the target and auto-aim.
        if (WeaponControllerMissionMode.instance.TargetEnemy != gameObject)
            return;
        WeaponControllerMissionMode.instance.AutoAim = false;
        WeaponControllerMissionMode.instance.TargetEnemy = null;
    }

    private IEnumerator AutoAimAI() {
        // Each check runs one fixed step after the last, then starts a fresh copy of this
        // coroutine. The loop ends when the object is disabled.
        yield return new WaitForFixedUpdate();
        if(Vector3.Distance(this.Player.transform.position, this.gameObject.transform.position) < 15 
											&& !PlayerMissionMode.instance.die 
											&& WeaponControllerMissionMode.instance.canUpdateEnemy
											&& !EnemyDie){
			WeaponControllerMissionMode.instance.UpdateTarget(this.gameObject);
        }
        StartCoroutine(this.AutoAimAI());
    }

    public void FireBullet(){
        // The bazooka path fires only for the Player tag. The fire flag is reset by ActiveFire
        // after a zero-second wait, and the flash particles play only when onFire has a listener.
        if(WeaponControllerMissionMode.instance.ActiveWeapon >= 21 && this.gameObject.CompareTag("Player")){
            if(this.fire){
                this.fire = false;
                if(this.onFire != null){
                    if(this.Fire != null)
                        this.Fire.Play();

                    if(this.Fire1 != null)
                        this.Fire1.Play();
                }
                StartCoroutine(this.ActiveFire());
            }
            this.BazookaShoot();
        }
        else{
            if(this.onFire != null){
                this.onFire();
                if(this.Fire != null)
                    this.Fire.Play();

                if(this.Fire1 != null)
                    this.Fire1.Play();
            }

            // Sound plays only when the Sound preference is exactly 1, and an unset key reads as 0
            // here. AmmoUpdate(true) must also report ammo.
            if(this.playerSource != null && this.playerSource.clip != null && PlayerPrefs.GetInt("Sound") == 1 
											&& WeaponControllerMissionMode.instance.AmmoUpdate(true))
               this.playerSource.Play();
        }
    }

    public void Enemy_Die(){
        this.EnemyDie = true;
        // KillEnemies counts the kills still needed; only an exact zero starts CreateBoss.
        EnemyMissionManager.instance.KillEnemies = EnemyMissionManager.instance.KillEnemies - 1;
		penMode.instance.enemyDecrease();

        StartCoroutine(this.DeActive_Enemy());
        PrineRiaLog.Log("EnemyCount" + EnemyMissionManager.instance.enemies.Count, null);
        PrineRiaLog.Log("Kill enemies " + EnemyMissionManager.instance.KillEnemies, null);
        if(EnemyMissionManager.instance.KillEnemies == 0){
			StartCoroutine(EnemyMissionManager.instance.CreateBoss());
        }
        // The catch swallows any exception, including one from a parent without
        // EnemyInteractionAudio.
        try{
            this.transform.parent.GetComponent<EnemyInteractionAudio>().CancelInvoke();
        }
        catch (System.Exception){
        }
    }

    public void Boss_Die(){
        PrineRiaLog.Log("enter die", null);

        if(AudioController.instance != null)
            AudioController.instance.playSingleAudio(AudioController.instance.BossDie, 1);

        // In Pen_Mission20, a non-Boss object calling this counts as a regular kill instead of a
        // boss death. When the count hits zero, it stops CreateEnemy and starts CreateBoss.
        if (SceneManager.GetActiveScene().name.Equals("Pen_Mission20") 
						&& !this.gameObject.CompareTag("Boss"))
        {
            this.EnemyDie = true;
            penMode.instance.enemyDecrease();
            EnemyMissionManager.instance.KillEnemies = EnemyMissionManager.instance.KillEnemies - 1;
            PrineRiaLog.Log("Kill enemies " + EnemyMissionManager.instance.KillEnemies, null);
            PrineRiaLog.Log("cond1", null);
            StartCoroutine(this.DeActive_Enemy());
            if (EnemyMissionManager.instance.KillEnemies == 0)
            {
                EnemyMissionManager.instance.StopCoroutine("CreateEnemy");
                PrineRiaLog.Log("cond2", null);
                StartCoroutine(EnemyMissionManager.instance.CreateBoss());
            }
        }
        else
        {
            this.BossDie = true;
            StartCoroutine(this.DeActive_Enemy());
            // Untagging the player makes later CompareTag("Player") and
            // FindGameObjectWithTag("Player") checks miss it.
            GameObject.FindGameObjectWithTag("Player").tag = "Untagged";
            StartCoroutine(this.Activate_UI());
        }
    }

    private IEnumerator Activate_UI(){
        yield return new WaitForSeconds(1);
        penMode.instance.ShowWinUI();
    }

    private IEnumerator ActiveFire(){
        yield return new WaitForSeconds(0);
        this.fire = true;
    }

    /// <summary>
    /// The object is hidden 2.5 s after death. Hiding it also stops its coroutines, including
    /// AutoAimAI.
    /// </summary>
    private IEnumerator DeActive_Enemy(){
        yield return new WaitForSeconds(2.5f);
        this.gameObject.SetActive(false);
    }

    public void NavmeshAgent(){
        this.gameObject.GetComponent<NavMeshAgent>().enabled = true;
    }

    public void BossShoot(){
        if(!PlayerMissionMode.instance.die){
            // BigBullet is spawned at spawnpoint1 with no force applied here.
            GameObject bullet = Instantiate(this.BigBullet, this.spawnpoint1.transform.position, Quaternion.identity);
            bullet.transform.position = this.spawnpoint1.position;
        }
    }

    public void BazookaShoot(){
        // AmmoUpdate(false) spends the round that gates the shot; the sound check only checks.
        if(!PlayerMissionMode.instance.die && WeaponControllerMissionMode.instance.AmmoUpdate(false)){
            PrineRiaLog.Log("rocket", null);
            GameObject rocket = Instantiate(this.BigBulletP, this.spawnpoint1.transform.position, Quaternion.identity);
            rocket.transform.position = this.spawnpoint1.position;
            rocket.transform.GetComponent<Rigidbody>().AddForce(this.transform.forward * 20, ForceMode.Impulse);
            if(this.playerSource != null && this.playerSource.clip != null && PlayerPrefs.GetInt("Sound") == 1 
											&& WeaponControllerMissionMode.instance.AmmoUpdate(true))
               this.playerSource.Play();
        }
    }

    public void HumanroidShoot(){
        if(!PlayerMissionMode.instance.die){
            GameObject bullet1 = Instantiate(this.HumanroidBullet, this.spawnpoint1.transform.position, Quaternion.identity);
            // Both bullets start at spawnpoint1; the second is then moved to spawnpoint2 and
            // pushed harder, with an impulse of 24 against 20, along this object's forward.
            GameObject bullet2 = Instantiate(this.HumanroidBullet, this.spawnpoint1.transform.position, Quaternion.identity);
            bullet1.transform.position = this.spawnpoint1.position;
            bullet1.transform.GetComponent<Rigidbody>().AddForce(this.transform.forward * 20, ForceMode.Impulse);
            bullet2.transform.position = this.spawnpoint2.position;
            bullet2.transform.GetComponent<Rigidbody>().AddForce(this.transform.forward * 24, ForceMode.Impulse);
        }
    }
	public void Humanroid_Die(){
        // The helper's AI runs on the manager, started by name, so it is stopped there by name.
        EnemyMissionManager.instance.StopCoroutine("Humanroid_AI");
		EnemyMissionManager.instance.StopCoroutine("H_AI");
        // The manager's AI and DeactivateHumanroid coroutines are started from this component, not
        // from the manager.
        StartCoroutine(EnemyMissionManager.instance.AI());
        StartCoroutine(EnemyMissionManager.instance.DeactivateHumanroid());
        EnemyMissionManager.instance.navmesh_H.Stop();
        this.HumanroidDie = true;
    }

    public void Deactive_Humanroid(){
    }

    public void DeactiveDive(){
    }

    public void CowHitOff(){
        PlayerMissionMode.instance.hit = false;
    }
}
