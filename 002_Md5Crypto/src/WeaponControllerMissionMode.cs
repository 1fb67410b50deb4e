/*
 * Runs the player's loadout of equipped weapon slots in mission mode. It reads the equipped weapon
 * ids from WeaponsStatus, shows their sprites and ammo on the slot buttons, and turns on the
 * matching gun models, spawn points and particle effects on the player's EnemyFire component.
 * ammoleft holds the active weapon's live ammo and is written back to WeaponsStatus only when a
 * weapon is activated, the component is disabled or the app pauses. AmmoUpdate spends one round
 * per shot and, when the active weapon is empty, cycles to the next slot and briefly clears
 * ControlON. Update turns the player's rigidbody toward TargetEnemy, which UpdateTarget sets and a
 * one-second coroutine may clear; a slot value of -1 marks an empty slot throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WeaponControllerMissionMode : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; RecordingAudio reads ActiveWeapon through it.
    /// </summary>
    public static WeaponControllerMissionMode instance;
    public GameObject TargetEnemy;
    public GameObject MainPlayer;
    public int Damage;
    /// <summary>
    /// Gun model objects, indexed in step with SpawnPoint and ParticleEffect; ActivateWeapon maps
    /// each weapon id to one or two consecutive indices here (for example id 1 uses 2 and 3, id 8
    /// uses 16).
    /// </summary>
    public GameObject[] weapon = new GameObject[35];
    public bool AutoAim;
    public GameObject Player;
    private Vector3 hideOutFinalRotation;
    /// <summary>
    /// Cleared by UpdateTarget and set again one second later by ChangeEnemyTargetUpdateStatus.
    /// </summary>
    [HideInInspector] public bool canUpdateEnemy = true;
    /// <summary>
    /// Cleared for half a second by AmmoUpdate after an automatic slot change and restored by
    /// ControlBack.
    /// </summary>
    public bool ControlON;
    private Vector3 hideOutRotationDirection;
    private Rigidbody rigid;
    private float rotationSpeedHideout = 1f;
    /// <summary>
    /// Live round count of ActiveWeapon; the stored copy in WeaponsStatus is refreshed only through
    /// the AmmoUpdated calls in ActivateWeapon, OnDisable and OnApplicationPause.
    /// </summary>
    public int ammoleft;
    /// <summary>
    /// Weapon id (an index into WeaponSprite and the ActivateWeapon table), not a slot index.
    /// </summary>
    public int ActiveWeapon;
    public int ActiveCat;
    public GameObject[] SpawnPoint = new GameObject[35];
    public ParticleSystem[] ParticleEffect = new ParticleSystem[35];
    /// <summary>
    /// Slot index into SelectedWeapon; it wraps after 4 and also picks the fallback fire sound in
    /// RecordingAudio.
    /// </summary>
    public int WeaponCat;
    /// <summary>
    /// Maximum auto-aim turn rate in radians per second, passed to Vector3.RotateTowards.
    /// </summary>
    private float speed = 10.0f;
    /// <summary>
    /// Weapon id per slot, with -1 for an empty slot; Awake replaces it with
    /// WeaponsStatus.Instance.weaponsEquipped.
    /// </summary>
    public int[] SelectedWeapon = new int[5];
    public Sprite[] WeaponSprite = new Sprite[25];
    public Button[] WeaponButton = new Button[5];
    public Text[] AmmoText = new Text[5];
    public AudioClip FireAudio;
    public GameObject[] Humanroid = new GameObject[4];
    /// <summary>
    /// Slot index used by the weapon button; ActivateWeapon keeps it equal to WeaponCat.
    /// </summary>
    private int currentActivatedWeapon;
    public Image WeaponButtonNew;
    public Text WeaponAmmoText;
    private Texture2D tex;
    private float EnemyTargetUpdateTime;

    public List<int> filteredSelectedWeapons = new List<int>();
    
    private void Awake()
    {
        instance = this;
        Player = GameObject.Find("Cow");
        ControlON = true;
        // WeaponsStatus must exist before the equipped weapons and ammo are read below.
        if (WeaponsStatus.Instance == null)
            WeaponsStatus.initWeaponStatusClass();
        SelectedWeapon = WeaponsStatus.Instance.weaponsEquipped;
        // Reuses the saved shield status if there is one, otherwise starts from a new
        // ShieldStatus. GameObject.Find only returns active objects, so Helmet must be active in
        // the scene when this runs.
        if (ShieldStatus.Instance.GetShieldStatus() == null)
            ShieldStatus.Instance.shieldStatus = new ShieldStatus();
        else
            ShieldStatus.Instance.shieldStatus = ShieldStatus.Instance.GetShieldStatus();
        if (ShieldStatus.Instance.shieldStatus.ShieldEquipped)
            GameObject.Find("Helmet").SetActive(true);
        else
            GameObject.Find("Helmet").SetActive(false);
        // Loads ActiveWeapon and ammoleft for slot 0 first because ActivateWeapon begins by saving
        // ammoleft under ActiveWeapon. With these preloaded, that first save writes the stored
        // value back unchanged instead of storing 0 for weapon id 0.
        ammoleft = WeaponsStatus.Instance.GetAmmo(ActiveWeapon = SelectedWeapon[0]);
        ActivateWeapon(0);
        currentActivatedWeapon = 0;
        RecordingAudio();
        tex = Resources.Load("guns png", typeof(Texture2D)) as Texture2D;
        // Weapon id i uses the texture named i+1 under Resources/guns png, so ids 0 to 24 map to
        // files 1 to 25. A missing texture makes Resources.Load return null, and tex.width then
        // throws.
        for (int i = 0; i < 25; i++)
        {
            tex = Resources.Load("guns png/" + (i + 1), typeof(Texture2D)) as Texture2D;
            WeaponSprite[i] = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        MainPlayer = Player;
        rigid = MainPlayer.GetComponent<Rigidbody>();
        // SelectedWeapon is indexed with the button count, so the loadout needs at least as many
        // slots as WeaponButton. Each empty slot gets a hidden, non-clickable button.
        for (int i = 0; i < WeaponButton.Length; i++)
        {
            if (SelectedWeapon[i] != -1)
                WeaponButton[i].GetComponent<Image>().sprite = WeaponSprite[SelectedWeapon[i]];
            else
            {
                WeaponButton[i].GetComponent<Image>().enabled = false;
                WeaponButton[i].interactable = false;
            }
        }

        // Empty slots get an empty ammo label.
        for (int i = 0; i < AmmoText.Length; i++)
        {
            if (SelectedWeapon[i] != -1)
                AmmoText[i].text = string.Empty + WeaponsStatus.Instance.GetCurrentAmmo(SelectedWeapon[i]);
            else
                AmmoText[i].text = string.Empty;
        }

        StatController.Instance.SetStats();
        // Assumes slot 0 holds a weapon; -1 here would index WeaponSprite out of range.
        WeaponButtonNew.sprite = WeaponSprite[SelectedWeapon[0]];
        WeaponAmmoText.text = WeaponsStatus.Instance.GetCurrentAmmo(SelectedWeapon[0]).ToString();
    }

    /// <summary>
    /// A PlayerPrefs humanroidvalue of 0 means none is owned and returns null. A value n from 1 to
    /// 4 activates Humanroid[n-1] with its NavMeshAgent and returns it.
    /// </summary>
    public GameObject BuyHumanroid()
    {
        if (PlayerPrefs.GetInt("humanroidvalue") == 0)
        {
            return null;
        }

        Humanroid[PlayerPrefs.GetInt("humanroidvalue") - 1].SetActive(true);
        Humanroid[PlayerPrefs.GetInt("humanroidvalue") - 1].GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        return Humanroid[PlayerPrefs.GetInt("humanroidvalue") - 1];
    }

    public void DeactivateHumanroid()
    {
        // The fixed bound covers the four Humanroid entries; penMode.instance.Friend also needs at
        // least four.
        for (int i = 0; i <= 3; i++)
        {
            Humanroid[i].SetActive(false);
            penMode.instance.Friend[i].SetActive(false);
        }
    }

    public void UpdateTarget(GameObject enemy)
    {
        TargetEnemy = enemy;
        // canUpdateEnemy stays false until the coroutine below resets it one second later.
        canUpdateEnemy = false;
        StartCoroutine(ChangeEnemyTargetUpdateStatus());
    }
    
    IEnumerator ChangeEnemyTargetUpdateStatus()
    {
        yield return new WaitForSeconds(1.0f);
        canUpdateEnemy = true;
        // Once the lock ends, a target farther than 11 units from Player is dropped, which stops
        // the auto-aim turn in Update.
        if (TargetEnemy != null && Vector3.Distance(Player.transform.position, TargetEnemy.transform.position) > 11)
            TargetEnemy = null;
    }

    void Update()
    {
        if (TargetEnemy != null)
        {

            // Turns at most speed * deltaTime radians per frame toward the target, about 0.17 rad
            // at 60 fps with speed 10. relativePos keeps its vertical part, so the player can also
            // pitch. The rotation goes through Rigidbody.MoveRotation.
            Vector3 relativePos = TargetEnemy.transform.position - MainPlayer.transform.position;
            var rotationSpeed = speed * Time.deltaTime;
            var newDir = Vector3.RotateTowards(MainPlayer.transform.forward, relativePos, rotationSpeed, 0.0f);
            MainPlayer.GetComponent<Rigidbody>().MoveRotation(Quaternion.LookRotation(newDir));
            AutoAim = true;
        }
        else
        {
            AutoAim = false;
        }
    }
    
    /// <summary>
    /// Returns true when a shot may fire; with isForSound set, it only checks for ammo and spends
    /// no round.
    /// </summary>
    public bool AmmoUpdate(bool isForSound = false)
    {
        // The tutorial mission never spends ammo.
        if (SceneManager.GetActiveScene().name.Equals("Pen_Mission_Tutorial"))
        {
            return true;
        }
        // Example: ammoleft 1 becomes 0 and this call still returns true; the next call falls
        // through to the slot check below.
        if (ammoleft >= 1)
        {
            if (!isForSound)
                ammoleft--;
            PrineRiaLog.Log(ammoleft, null);
            WeaponAmmoText.text = ammoleft.ToString();
            return true;
        }

        // Counts slots that are empty or whose stored ammo in WeaponsStatus is below 1; it reads
        // the stored value here, not ammoleft.
        int unusableSlots = 0;
        for (int i = 0; i < SelectedWeapon.Length; i++)
        {
            if (SelectedWeapon[i] == -1 || WeaponsStatus.Instance.GetAmmo(SelectedWeapon[i]) < 1)
            {
                unusableSlots++;
            }
        }
        // When every slot is unusable, PlayerMissionMode is told ammo is finished and no switch
        // happens.
        if (unusableSlots == SelectedWeapon.Length)
        {
            PlayerMissionMode.instance.isAmmoFinished = true;
            return false;
        }
        
        // Advances to the next slot and wraps after 4. If that slot is empty, the recursive call
        // advances again and activates the next filled slot; the ActivateWeapon below then repeats
        // that slot, because the recursion left WeaponCat on it. Example: slots [3,-1,5,-1,-1]
        // from WeaponCat 0 end on slot 2, weapon 5. The new weapon's ammo is not checked here.
        if (WeaponCat < 4)
        {
            WeaponCat++;
            if (SelectedWeapon[WeaponCat] == -1)
                AmmoUpdate(false);
            ActivateWeapon(WeaponCat);
        }
        else
        {
            WeaponCat = 0;
            if (SelectedWeapon[WeaponCat] == -1)
                AmmoUpdate(false);
            ActivateWeapon(WeaponCat);
        }

        // Blocks control for 0.5 s after an automatic switch; returning false means the triggering
        // shot does not fire.
        ControlON = false;
        StartCoroutine(ControlBack());
        return false;
    }

    /// <summary>
    /// Hides every gun model, including the active one; in this class only ActivateWeapon turns
    /// them back on.
    /// </summary>
    public void DisableGuns()
    {
        for (int i = 0; i < weapon.Length; i++)
        {
            weapon[i].SetActive(false);
        }
    }

    IEnumerator ControlBack()
    {
        yield return new WaitForSeconds(.5f);
        ControlON = true;
    }

    /// <summary>
    /// Uses the same cyclic advance as AmmoUpdate and recurses past empty slots, so at least one
    /// slot must be filled for the recursion to end. The inner call and this level both activate
    /// the slot it ends on.
    /// </summary>
    public void SwitchWeapon()
    {
        if (WeaponCat < 4)
        {
            WeaponCat++;
            if (SelectedWeapon[WeaponCat] == -1)
                SwitchWeapon();
            ActivateWeapon(WeaponCat);
        }
        else
        {
            WeaponCat = 0;
            if (SelectedWeapon[WeaponCat] == -1)
                SwitchWeapon();
            ActivateWeapon(WeaponCat);
        }
    }

    /// <summary>
    /// Started by name so that the parameterless StopCoroutine below can cancel it; a coroutine
    /// started with a string can only be stopped with that string.
    /// </summary>
    public void StopAutoAim()
    {
        StartCoroutine("StopAutoAimOnMove");
    }

    /// <summary>
    /// This overload takes no arguments; the call inside passes a string and so resolves to
    /// MonoBehaviour.StopCoroutine(string).
    /// </summary>
    public void StopCoroutine()
    {
        StopCoroutine("StopAutoAimOnMove");
    }

    /// <summary>
    /// After two seconds, clears AutoAim and the MissionManager flag; Update sets AutoAim back to
    /// true on the next frame if TargetEnemy is still set.
    /// </summary>
    IEnumerator StopAutoAimOnMove()
    {
        yield return new WaitForSeconds(2);
        AutoAim = false;
        MissionManager.instance.AutoAimTrig = false;
    }

    private void OnDisable()
    {
        // Writes the live ammo count back so it is kept after the component is disabled.
        WeaponsStatus.Instance.AmmoUpdated(ActiveWeapon, ammoleft);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when pausing (pauseStatus true), not on resume.
        if (pauseStatus)
            WeaponsStatus.Instance.AmmoUpdated(ActiveWeapon, ammoleft);
    }
    
    /// <summary>
    /// Picks the fire clip for ActiveWeapon. It uses a recorded clip when weaponClips maps the
    /// weapon id to an audioClips index other than -1, otherwise the AudioController clip for the
    /// slot WeaponCat (0 to 4). Nothing changes if Player has no AudioSource, or in the fallback if
    /// there is no AudioController.
    /// </summary>
    private void RecordingAudio()
    {               
        if (Player.GetComponent<AudioSource>() != null)
        {
            if (RecordedClips.Instance == null)
                RecordedClips.Instance = new RecordedClips();
            // weaponClips is indexed by weapon id, so once it is non-empty it needs an entry for
            // ActiveWeapon.
            if (RecordedClips.Instance.weaponClips != null &&
                RecordedClips.Instance.weaponClips.Count > 0 &&
                RecordedClips.Instance.weaponClips[instance.ActiveWeapon] != -1)
                Player.GetComponent<AudioSource>().clip =
                    RecordedClips.Instance.audioClips[RecordedClips.Instance.weaponClips[instance.ActiveWeapon]];
            else
            {
                if(AudioController.instance == null)
                    return;
                switch (WeaponCat)
                {
                    case 0:
                        Player.GetComponent<AudioSource>().clip = AudioController.instance.Cat1Gun;
                        break;
                    case 1:
                        Player.GetComponent<AudioSource>().clip = AudioController.instance.Cat2Gun;
                        break;
                    case 2:
                        Player.GetComponent<AudioSource>().clip = AudioController.instance.Cat3Gun;
                        break;
                    case 3:
                        Player.GetComponent<AudioSource>().clip = AudioController.instance.Cat4Gun;
                        break;
                    case 4:
                        Player.GetComponent<AudioSource>().clip = AudioController.instance.Cat5Gun;
                        break;
                } 
            }

        }

    }

    public void OnWeaponButtonpressed()
    {
        PrineRiaLog.LogError("Switching weapon from " + currentActivatedWeapon, null);
        // Ignored once ammo is marked finished.
        if (!PlayerMissionMode.instance.isAmmoFinished)
        {
            currentActivatedWeapon++;
            if (currentActivatedWeapon == SelectedWeapon.Length)
                currentActivatedWeapon = 0;
            // Skips empty slots with wrap-around; at least one slot must be filled for the loop to
            // end. Example: slots [4,-1,7,-1,-1] from slot 2 move to 3, then 4, then wrap to 0 and
            // select weapon 4.
            while (SelectedWeapon[currentActivatedWeapon] == -1)
            {
                currentActivatedWeapon++;
                if (currentActivatedWeapon == SelectedWeapon.Length)
                    currentActivatedWeapon = 0;
            }

        PrineRiaLog.Log(currentActivatedWeapon, null);
        WeaponButtonNew.sprite = WeaponSprite[SelectedWeapon[currentActivatedWeapon]];
        WeaponAmmoText.text = WeaponsStatus.Instance.GetCurrentAmmo(SelectedWeapon[currentActivatedWeapon]).ToString();
        ActivateWeapon(currentActivatedWeapon);
        }
    }
    
    /// <summary>
    /// Switches to the weapon in the given slot. The slot must hold a weapon id from 0 to 24: -1
    /// throws at WeaponSprite, and other ids leave every gun hidden with Damage unchanged.
    /// </summary>
    public void ActivateWeapon(int slot)
    {
        Debug.Log("value = " + slot);
        // Must run before ActiveWeapon is replaced; otherwise the old weapon's rounds would be
        // stored under the new id or lost.
        WeaponsStatus.Instance.AmmoUpdated(ActiveWeapon ,ammoleft);

        // Hides all gun models first, so only the new weapon's models end up active below.
        for (int i = 0; i < weapon.Length; i++)
        {
            weapon[i].SetActive(false);
        }
        currentActivatedWeapon = slot;
        
        PrineRiaLog.LogError("Switched weapon to " + currentActivatedWeapon, null);
        WeaponCat = slot;
        ActiveWeapon = SelectedWeapon[slot];
        Debug.Log("value = " + SelectedWeapon[slot]);
        WeaponButtonNew.sprite = WeaponSprite[SelectedWeapon[slot]];
        WeaponAmmoText.text = WeaponsStatus.Instance.GetCurrentAmmo(SelectedWeapon[slot]).ToString();
        ActiveCat = WeaponsStatus.Instance.GetAnimationCategory(ActiveWeapon);
        // Reloads ammoleft for the new weapon with GetAmmo; the label above uses GetCurrentAmmo
        // instead.
        ammoleft = WeaponsStatus.Instance.GetAmmo(ActiveWeapon);
        PrineRiaLog.Log("??" + ActiveCat, null);
        // Called after ActiveWeapon and WeaponCat change, so the fire clip matches the new weapon.
        RecordingAudio();

        if (AudioController.instance != null)
            AudioController.instance.playSingleAudio(AudioController.instance.WeaponChange, 1f);

        // Maps weapon id to gun models, spawn points, muzzle particles and damage. Ids 0 to 7, 15
        // and 19 are paired guns that use two consecutive indices and both EnemyFire spawn points;
        // the rest use one index. Damage rises from 1 for ids 0 to 2 up to 10 for ids 23 and 24.
        if (ActiveWeapon == 0)
        {
            weapon[0].SetActive(true);
            weapon[1].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[0].transform;
            Player.GetComponent<EnemyFire>().spawnpoint2 = SpawnPoint[1].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[0];
            Player.GetComponent<EnemyFire>().Fire1 = ParticleEffect[1];
            Damage = 1;
        }

        if (ActiveWeapon == 1)
        {
            weapon[2].SetActive(true);
            weapon[3].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[2].transform;
            Player.GetComponent<EnemyFire>().spawnpoint2 = SpawnPoint[3].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[2];
            Player.GetComponent<EnemyFire>().Fire1 = ParticleEffect[3];
            Damage = 1;
        }

        if (ActiveWeapon == 2)
        {
            weapon[4].SetActive(true);
            weapon[5].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[4].transform;
            Player.GetComponent<EnemyFire>().spawnpoint2 = SpawnPoint[5].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[4];
            Player.GetComponent<EnemyFire>().Fire1 = ParticleEffect[5];
            Damage = 1;
        }

        if (ActiveWeapon == 3)
        {
            weapon[6].SetActive(true);
            weapon[7].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[6].transform;
            Player.GetComponent<EnemyFire>().spawnpoint2 = SpawnPoint[7].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[6];
            Player.GetComponent<EnemyFire>().Fire1 = ParticleEffect[7];
            Damage = 2;
        }

        if (ActiveWeapon == 4)
        {
            weapon[8].SetActive(true);
            weapon[9].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[8].transform;
            Player.GetComponent<EnemyFire>().spawnpoint2 = SpawnPoint[9].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[8];
            Player.GetComponent<EnemyFire>().Fire1 = ParticleEffect[9];
            Damage = 2;
        }

        if (ActiveWeapon == 5)
        {
            weapon[10].SetActive(true);
            weapon[11].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[10].transform;
            Player.GetComponent<EnemyFire>().spawnpoint2 = SpawnPoint[11].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[10];
            Player.GetComponent<EnemyFire>().Fire1 = ParticleEffect[11];
            Damage = 3;
        }

        if (ActiveWeapon == 6)
        {
            weapon[12].SetActive(true);
            weapon[13].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[12].transform;
            Player.GetComponent<EnemyFire>().spawnpoint2 = SpawnPoint[13].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[12];
            Player.GetComponent<EnemyFire>().Fire1 = ParticleEffect[13];
            Damage = 3;
        }

        if (ActiveWeapon == 7)
        {
            weapon[14].SetActive(true);
            weapon[15].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[14].transform;
            Player.GetComponent<EnemyFire>().spawnpoint2 = SpawnPoint[15].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[14];
            Player.GetComponent<EnemyFire>().Fire1 = ParticleEffect[15];
            Damage = 3;
        }

        // First single-gun id: spawnpoint2 and Fire1 are set to null, so the second muzzle of a
        // previously active paired gun is not left assigned.
        if (ActiveWeapon == 8)
        {
            weapon[16].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[16].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[16];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 4;
        }

        if (ActiveWeapon == 9)
        {
            weapon[17].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[17].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[17];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 4;
        }

        if (ActiveWeapon == 10)
        {
            weapon[18].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[18].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[18];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 5;
        }

        if (ActiveWeapon == 11)
        {
            weapon[19].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[19].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[19];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 5;
        }

        if (ActiveWeapon == 12)
        {
            weapon[20].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[20].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[20];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 5;
        }

        if (ActiveWeapon == 13)
        {
            weapon[21].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[21].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[21];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 6;
        }

        if (ActiveWeapon == 14)
        {
            weapon[22].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[22].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[22];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 6;
        }

        // Id 15 goes back to the paired layout and uses indices 23 and 24.
        if (ActiveWeapon == 15)
        {
            weapon[23].SetActive(true);
            weapon[24].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[23].transform;
            Player.GetComponent<EnemyFire>().spawnpoint2 = SpawnPoint[24].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[23];
            Player.GetComponent<EnemyFire>().Fire1 = ParticleEffect[24];
            Damage = 7;
        }

        if (ActiveWeapon == 16)
        {
            weapon[25].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[25].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[25];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 7;
        }

        if (ActiveWeapon == 17)
        {
            weapon[26].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[26].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[26];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 7;
        }

        if (ActiveWeapon == 18)
        {
            weapon[27].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[27].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[27];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 8;
        }

        // Id 19 is the last paired gun and uses indices 28 and 29.
        if (ActiveWeapon == 19)
        {
            weapon[28].SetActive(true);
            weapon[29].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[28].transform;
            Player.GetComponent<EnemyFire>().spawnpoint2 = SpawnPoint[29].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[28];
            Player.GetComponent<EnemyFire>().Fire1 = ParticleEffect[29];
            Damage = 8;
        }

        if (ActiveWeapon == 20)
        {
            weapon[30].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[30].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[30];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 9;
        }

        if (ActiveWeapon == 21)
        {
            weapon[31].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[31].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[31];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 9;
        }

        if (ActiveWeapon == 22)
        {
            weapon[32].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[32].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[32];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 9;
        }

        if (ActiveWeapon == 23)
        {
            weapon[33].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[33].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[33];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 10;
        }

        // Id 24 uses index 34, so weapon, SpawnPoint and ParticleEffect each need 35 entries.
        if (ActiveWeapon == 24)
        {
            weapon[34].SetActive(true);
            Player.GetComponent<EnemyFire>().spawnpoint1 = SpawnPoint[34].transform;
            Player.GetComponent<EnemyFire>().Fire = ParticleEffect[34];
            Player.GetComponent<EnemyFire>().spawnpoint2 = null;
            Player.GetComponent<EnemyFire>().Fire1 = null;
            Damage = 10;
        }
    }
}
