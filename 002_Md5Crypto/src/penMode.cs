/*
 * Runs one pen mission scene. It tracks boss, player and companion health bars, the count of
 * enemies left, a per-second timer score, pause and revive, and the win and lose end screens.
 * Awake maps the scene name to LevelNo and applies the music setting. Start resets health,
 * activates the companion stored under "humanroidvalue", and may open the companion purchase
 * popup, depending on the mission. Other scripts reach it through the static instance: hits come
 * in through enemyHealthDecrease and playerHealthDecrease, kills through enemyDecrease, and the
 * ending through ShowWinUI or GameOverUI_Lose. Time.timeScale is shared state: pause, popups and
 * revive set it to 0, and the matching resume or close sets it back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections.Generic;
using Facebook.Unity;

public class penMode : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake and read by other scripts and by showWinUI. If several exist, the last
	/// Awake wins.
	/// </summary>
	public static penMode instance;
	public Image leftTop;
	public Image rightTop;
	public Image DodgeImage;
	/// <summary>
	/// Kept equal to 100, because leftCountMinus normalizes the boss health with the literal 100f
	/// instead of this field.
	/// </summary>
	private float max_healthB = 100;
	/// <summary>
	/// Starts at 100 in Start and only goes down. It may go below zero; only the displayed fraction
	/// is clamped.
	/// </summary>
	public float cur_healthB;
    public float BossHealthDecrease;
	private float max_healthC = 100;
	/// <summary>
	/// Player health. It drops by 1 or 2 per hit and is set to 50 by revivePlayer.
	/// </summary>
	public float cur_healthC;
	private float max_healthF = 100;
	/// <summary>
	/// Companion health, lowered by FDecrease for the selected companion on each hit.
	/// </summary>
	public float cur_healthF;
	/// <summary>
	/// Both colours feed Colorx.Slerp, weighted by the clamped health fraction of each bar.
	/// </summary>
	public Color MaxHealthColor;
	public Color MinHealthColor;
	public GameObject fireButton;
	/// <summary>
	/// Enemies still alive. Start sets it from EnemyMissionManager.maxEnemies outside tutorials.
	/// enemyDecrease stops at 0 and enemyIncrease stops at 20.
	/// </summary>
	public int totalEnemy;
	public GameObject boss;
	public GameObject comic;
	public GameObject player;
	/// <summary>
	/// Start replaces this with the Friend entry that was activated. FriendlyHit scales it.
	/// </summary>
	public GameObject friendly;
	public GameObject Roll;
	public Text leftEnemy;
	public Text TotalEnemy;
	public Text penText;
	public GameObject pauseMenu;
	public GameObject PopUI;
	public GameObject ControllerUI;
	public GameObject GameOverPanel;
	public GameObject HumanroidPanel;
	/// <summary>
	/// Friend, FriendImg and FDecrease are parallel arrays indexed by "humanroidvalue" minus 1, so
	/// a stored value must be 1 to 4 to index them.
	/// </summary>
	public GameObject[] Friend = new GameObject[4];
	public Image[] FriendImg = new Image[4];
	public float[] FDecrease = new float[4];
	public GameObject WinImage;
	public GameObject LoseImage;
	public GameObject BgSound;
	public Text Coins;
	public Text Items;
	public Text CoinStat;
	public Text ScoreTxt;
	public GameObject WarningPopUp;
	public Text WarningPopUPText;
	/// <summary>
	/// Start makes the first one to four of these interactable, depending on the mission tier.
	/// </summary>
	public Button[] HCButton = new Button[4];
	/// <summary>
	/// Reward computed by PickReward and shown on the win screen.
	/// </summary>
	private int coins;
	private int items;
	/// <summary>
	/// Gate that limits RollEnter to one pulse per second.
	/// </summary>
	public bool DiveEffect = true;
	/// <summary>
	/// Stays true until revivePlayer runs, so checkRevive offers the revive panel at most once per
	/// scene load.
	/// </summary>
	public bool CanRevive = true;
	/// <summary>
	/// Set to 1 to 20 from the scene name and left at 0 for other scenes. LevelNo - 1 is the pen
	/// index passed to PenUnlockingManager.
	/// </summary>
	int LevelNo;
	/// <summary>
	/// Seconds counted by ScoreOn. It doubles as the completion time stored by UpdateBestScore.
	/// </summary>
	int Score;
	public GameObject right;
	public GameObject left;
	public GameObject SplineCam;
	public GameObject DoorCanvas;
	public GameObject MainCanvas;

	public bool dive;
	/// <summary>
	/// Set by OnPause and cleared by OnResume. Update reads it so that escape toggles between the
	/// two.
	/// </summary>
	public bool PauseStat;

	/// <summary>
	/// Fade tween. Start resolves it if it is unset, and its duration sets the timing of the win
	/// sequence.
	/// </summary>
	public DOTweenAnimation Overlay;

    /// <summary>
    /// One-shot flags, so each of the two kill popups in enemyDecrease appears at most once.
    /// </summary>
    bool firstEnemyKilled;
    bool allKilled;

	public bool isGameOver;
	public Image cageOpen;

	/// <summary>
	/// Runs before Start. Pen_Mission20 starts the timer here. Other missions start it only when
	/// OnScore is called.
	/// </summary>
	void Awake()
	{
		instance = this;
		// Any scene name not listed leaves LevelNo at 0. Both tutorial names start DeActiveStrip
		// instead.
		switch (SceneManager.GetActiveScene().name) {
		case "Pen_Mission1":
			LevelNo = 1;
			break;
		case "Pen_Mission2":
			LevelNo = 2;
			break;
		case "Pen_Mission3":
			LevelNo = 3;
			break;
		case "Pen_Mission4":
			LevelNo = 4;
			break;
		case "Pen_Mission5":
			LevelNo = 5;
			break;
		case "Pen_Mission6":
			LevelNo = 6;
			break;
		case "Pen_Mission7":
			LevelNo = 7;
			break;
		case "Pen_Mission8":
			LevelNo = 8;
			break;
		case "Pen_Mission9":
			LevelNo = 9;
			break;
		case "Pen_Mission10":
			LevelNo = 10;
			break;
		case "Pen_Mission11":
			LevelNo = 11;
			break;
		case "Pen_Mission12":
			LevelNo = 12;
			break;
		case "Pen_Mission13":
			LevelNo = 13;
			break;
		case "Pen_Mission14":
			LevelNo = 14;
			break;
		case "Pen_Mission15":
			LevelNo = 15;
			break;
		case "Pen_Mission16":
			LevelNo = 16;
			break;
		case "Pen_Mission17":
			LevelNo = 17;
			break;
		case "Pen_Mission18":
			LevelNo = 18;
			break;
		case "Pen_Mission19":
			LevelNo = 19;
			break;
		case "Pen_Mission20":
			LevelNo = 20;
			break;


		case "Pen_Mission_Tutorial 1":
			StartCoroutine(DeActiveStrip());
			break;
		case "Pen_Mission_Tutorial":
			StartCoroutine(DeActiveStrip());
			break;
		}
		// Runs in Awake, so the background music already follows the "Music" preference on the
		// first frame.
		CheckMusicOnStart();
		if (SceneManager.GetActiveScene().name == "Pen_Mission20") {
			// Calls ScoreOn after 1 second and then every second, until CancelInvoke in StopScore.
			InvokeRepeating ("ScoreOn", 1f, 1f);
		} 
	}

	void Start()
	{
		// All three health values start at 100.
		cur_healthB = max_healthB;
		cur_healthC = max_healthC;
		cur_healthF = max_healthF;

        // Name lookups replace any inspector references. Each becomes null if no object has that
        // name.
        right = GameObject.Find("right");
        left = GameObject.Find("left");


		// Missions 1 to 4 never activate a companion. Every other scene activates the one stored
		// as a 1-based value, and a stored 0 means none.
		if (SceneManager.GetActiveScene().name.Equals("Pen_Mission1") 
			|| SceneManager.GetActiveScene().name.Equals("Pen_Mission2") 
			|| SceneManager.GetActiveScene().name.Equals ("Pen_Mission3") 
			|| SceneManager.GetActiveScene().name.Equals("Pen_Mission4"))
		{
		} 
		else 
		{
			if (PlayerPrefs.GetInt ("humanroidvalue") != 0) 
			{
                Friend[PlayerPrefs.GetInt("humanroidvalue") - 1].SetActive(true);
                friendly = Friend[PlayerPrefs.GetInt("humanroidvalue") - 1];
			}
		}

        // Depth 1 makes the popup camera render after cameras at the default depth 0.
        if (PopUI != null)
        {
            PopUI.GetComponentInChildren<Camera>().depth = 1;
        }
        else
        {
            PrineRiaLog.LogError("PopUI is null. If tutorial then ignore otherwise please check..", null);
        }

        // Lookup order: the inspector reference, then a scene object named "Overlay", then a new
        // instance loaded from Resources and parented under this object.
        if (Overlay == null && GameObject.Find("Overlay") != null)
        {
            Overlay = GameObject.Find("Overlay").GetComponent<DOTweenAnimation>();
        }

        if (Overlay == null)
        {
            GameObject go = Instantiate((GameObject)Resources.Load("Overlay"));
            go.transform.parent = transform;
            Overlay = go.GetComponent<DOTweenAnimation>();
        }

        pauseMenu.SetActive(false);

		if (!SceneManager.GetActiveScene().name.Contains("Pen_Mission_Tutorial"))
		{
			// Tutorial scenes skip this, so totalEnemy and ScoreTxt keep their inspector values.
			totalEnemy = EnemyMissionManager.instance.maxEnemies;
			ScoreTxt.text = "0s";
		}

		penText.text = "" + SceneManager.GetActiveScene().name;
		// A value of 0 lets the popup open. CloseHumanroidPopUp2 sets it to 1 just before the
		// scene reloads after a purchase, so the reload skips the popup once and the else branch
		// puts it back to 0.
		if (PlayerPrefs.GetInt("OpenPopUp") == 0) 
		{
			if (!SceneManager.GetActiveScene().name.Contains ("Pen_Mission_Tutorial")) {
				if (SceneManager.GetActiveScene ().name.Equals ("Pen_Mission5")
				   || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission6")
				   || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission7")
				   || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission8")) {
					// Tiers: missions 5–8 enable one button, 9–12 two, 13–16 three and 17–20 all
					// four. Each tier also opens the popup, which sets timeScale to 0. Any other
					// non-tutorial scene disables all four buttons and opens nothing.
					OpenHumanroidPopUp ();
					for (int i = 0; i < 1; i++) {
						HCButton [i].interactable = true;
					}
				} else if (SceneManager.GetActiveScene ().name.Equals ("Pen_Mission9")
				          || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission10")
				          || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission11")
				          || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission12")) {
					OpenHumanroidPopUp ();
					for (int i = 0; i < 2; i++) {
						HCButton [i].interactable = true;
					}
				} else if (SceneManager.GetActiveScene ().name.Equals ("Pen_Mission13")
				          || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission14")
				          || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission15")
				          || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission16")) {
					OpenHumanroidPopUp ();
					for (int i = 0; i < 3; i++) {
						HCButton [i].interactable = true;
					}
				} else if (SceneManager.GetActiveScene ().name.Equals ("Pen_Mission17")
				          || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission18")
				          || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission19")
				          || SceneManager.GetActiveScene ().name.Equals ("Pen_Mission20")) {
					OpenHumanroidPopUp ();
					for (int i = 0; i < 4; i++) {
						HCButton [i].interactable = true;
					}
				} else {
					for (int i = 0; i < 4; i++) {
						HCButton [i].interactable = false;
					}
				}
			}
		}
		else
		{
			PlayerPrefs.SetInt ("OpenPopUp", 0);
		}
        // Both offsets are added to the current local positions, so they move the weapon button
        // group by (94.3, 25) and the ammo text 3 units left of wherever the scene placed them.
        WeaponControllerMissionMode.instance.WeaponButtonNew.transform.parent.localPosition = WeaponControllerMissionMode.instance.WeaponButtonNew.transform.parent.localPosition + new Vector3(94.3f, 25f, 0f);
        WeaponControllerMissionMode.instance.WeaponAmmoText.transform.localPosition = WeaponControllerMissionMode.instance.WeaponAmmoText.transform.localPosition - new Vector3(3f, 0f, 0f);
    }

	/// <summary>
	/// Each call adds one second. After 45 calls the label reads "45s".
	/// </summary>
	private void ScoreOn()
    {
        Score++;
        ScoreTxt.text = "" + Score + "s";
    }
    /// <summary>
    /// CancelInvoke with no arguments cancels every pending Invoke on this behaviour. In this class
    /// that is only ScoreOn.
    /// </summary>
    public void StopScore()
    {
        CancelInvoke();
    }
    public void OnScore()
	{
		if (SceneManager.GetActiveScene ().name.Contains ("Pen_Mission_Tutorial"))
		{
		} 
		else 
		{
			InvokeRepeating ("ScoreOn", 1f, 1f);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Escape does nothing in tutorials. When the game over panel is showing it leaves through
		// OnEnd; otherwise it toggles pause.
		if (Input.GetKeyDown ("escape"))
		{
			if (!SceneManager.GetActiveScene().name.Contains("Pen_Mission_Tutorial"))
			{
				if (GameOverPanel.activeInHierarchy)
				{
					OnEnd();
				}
				else
				{
					if (PauseStat)
					{
						OnResume();
					}
					else
					{
						OnPause();
					}
				}
			}
		}
	}

    /// <summary>
    /// Deletes the saved "ShieldStatus" key unless the loaded level name contains "tutorial",
    /// compared in lower case.
    /// </summary>
    void OnDisable() 
    {
        PrineRiaLog.Log("Hui", null);
        if (!Application.loadedLevelName.ToLower().Contains("tutorial"))
        {
            PlayerPrefs.DeleteKey("ShieldStatus");
        }
    }
	public void FinishTutorial()
	{
		SceneLoader.instance.LoadScene ("Pen_Mission1", false);
	}

	/// <summary>
	/// fillAmount takes a fraction from 0 to 1, so callers pass health divided by its maximum.
	/// </summary>
	void setHealthL(float myhealth)
	{
		leftTop.fillAmount = myhealth;
	}

	void setHealthR(float myhealth)
	{
		rightTop.fillAmount = myhealth;
	}

	/// <summary>
	/// Damage per hit is (100 / BulletHitBoss) × Damage. For example, BulletHitBoss 20 with Damage
	/// 1 removes 5 per hit and empties the bar in 20 hits, while Damage 2 needs 10.
	/// </summary>
	public void leftCountMinus()
	{
		cur_healthB = cur_healthB -  ((100f / StatController.Instance.BulletHitBoss) * WeaponControllerMissionMode.instance.Damage);
		PrineRiaLog.Log("?" + cur_healthB, null);
		// The fraction is clamped at 0 only for display. cur_healthB itself can stay negative.
		float calc_health = cur_healthB / 100f;
		if (calc_health < 0)
			calc_health = 0;
		
		setHealthL (calc_health);

		leftTop.color = Colorx.Slerp (MinHealthColor, MaxHealthColor, calc_health);
	}

	/// <summary>
	/// Each hit removes 1 with a shield equipped and 2 without. From 100 that is 100 or 50 hits to
	/// an empty bar. Death is not decided here.
	/// </summary>
	public void rightCountMinus()
	{
		if (ShieldStatus.Instance.isSheildEquipped) {
			cur_healthC--;
		} else {
			cur_healthC -= 2;
		}
		
		float calc_health = cur_healthC / max_healthC;
		if (calc_health < 0)
			calc_health = 0;
		
		setHealthR (calc_health);

		rightTop.color = Colorx.Slerp (MinHealthColor, MaxHealthColor, calc_health);
	}

	/// <summary>
	/// For example, an FDecrease of 10 empties the companion bar in 10 hits. The fill fraction is
	/// not clamped here.
	/// </summary>
	public void FriendlyHealthDecrease()
	{
        FriendlyHit();
        cur_healthF = cur_healthF - FDecrease[PlayerPrefs.GetInt("humanroidvalue")-1];
        FriendImg[PlayerPrefs.GetInt("humanroidvalue") - 1].fillAmount = cur_healthF / max_healthF;
	}

	public void enemyHealthIncrease()
	{		
	}

	/// <summary>
	/// Updates the boss bar first, then pulses the boss sprite.
	/// </summary>
	public void enemyHealthDecrease()
	{
		leftCountMinus ();
		bossHit ();
	}

	public void playerHealthIncrease()
	{	
	}

	/// <summary>
	/// Updates the player bar, then pulses the player.
	/// </summary>
	public void playerHealthDecrease()
	{
		rightCountMinus ();
		playerHit ();
	}

	/// <summary>
	/// Restores the player to half health, which shows a 0.5 bar. It also spends the single revive
	/// by clearing CanRevive.
	/// </summary>
	public void revivePlayer()
	{
		cur_healthC = 50;
		
		float calc_health = cur_healthC / max_healthC;
		if (calc_health < 0)
			calc_health = 0;
		
		setHealthR (calc_health);

		rightTop.color = Colorx.Slerp (MinHealthColor, MaxHealthColor, calc_health);

		CanRevive = false;
	}

	/// <summary>
	/// Shrinks the fire button to 0.7 while held. depressed restores scale 1.
	/// </summary>
	public void pressed()
	{
		fireButton.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
	}

	public void depressed()
	{
		fireButton.transform.localScale = new Vector3(1,1,1);
	}

    //Calculation related to the Pause Menu. 
	public void OnPause()
	{
		PauseStat = true;

		if (!SceneManager.GetActiveScene ().name.Equals ("Pen_Mission20")) {
			transform.Find ("ShootButton").GetComponent<RectTransform> ().SetSiblingIndex (pauseMenu.GetComponent<RectTransform> ().GetSiblingIndex () - 1);
		} else {
			transform.GetChild (1).Find ("ShootButton").GetComponent<RectTransform> ().SetSiblingIndex (pauseMenu.GetComponent<RectTransform> ().GetSiblingIndex () - 1);
		}

		pauseMenu.SetActive (true);	

		Time.timeScale = 0;
	}

	public void OnResume()
	{
		PauseStat = false;

		pauseMenu.SetActive(false);

		Time.timeScale = 1;
	}

	/// <summary>
	/// GameOverUI_Win writes "Continue" into this WinImage label, so the check picks the win path.
	/// That path runs UIManager.WaitForOverlayFcn once Farm is loaded. The other path restores
	/// timeScale first.
	/// </summary>
	public void OnEnd()
	{		
		if (WinImage.transform.GetChild(5).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text == "Continue")
		{
			PlayerMissionMode.instance.isAmmoFinished = false;
			SceneLoader.instance.LoadScene("Farm", () =>
				{
					UIManager.instance.WaitForOverlayFcn();
				});
		}
		else
		{
			Time.timeScale = 1;
			PlayerMissionMode.instance.isAmmoFinished = false;
			SceneLoader.instance.LoadScene("Farm", false);
		}
	}

	/// <summary>
	/// A 0.2 s pulse to 1.2 scale. iTween then sends the "resetBoss" message to this object, which
	/// scales back to 1 in 0.1 s. The callback is found by its string name, so a rename breaks it
	/// without a compile error.
	/// </summary>
	void bossHit()
	{
		iTween.ScaleTo (boss.gameObject, iTween.Hash (
			"x", 1.2f, "y", 1.2f, "time", 0.2f, 
			"OnComplete", "resetBoss", "onCompleteTarget", this.gameObject));
	}

	void resetBoss()
	{
		iTween.ScaleTo (boss.gameObject, iTween.Hash ("x", 1f, "y", 1f, "time", 0.1f));
	}

	/// <summary>
	/// Same pulse-and-reset pattern for the player, using "resetPlayer".
	/// </summary>
	void playerHit()
	{
		iTween.ScaleTo (player.gameObject, iTween.Hash (
			"x", 1.2f, "y", 1.2f, "time", 0.2f, 
			"OnComplete", "resetPlayer", "onCompleteTarget", this.gameObject));
	}

	void resetPlayer()
	{
		iTween.ScaleTo (player.gameObject, iTween.Hash ("x", 1f, "y", 1f, "time", 0.1f));
	}

	/// <summary>
	/// Same pattern for the active companion. It depends on Start having assigned friendly.
	/// </summary>
	void FriendlyHit()
	{
		iTween.ScaleTo (friendly.gameObject, iTween.Hash (
			"x", 1.2f, "y", 1.2f, "time", 0.2f, 
			"OnComplete", "resetFriendly", "onCompleteTarget", this.gameObject));
	}

	void resetFriendly()
	{
		iTween.ScaleTo (friendly.gameObject, iTween.Hash ("x", 1f, "y", 1f, "time", 0.1f));
	}

	/// <summary>
	/// Pulses Roll only when DiveEffect is true. Activate_DEffect turns it back on after 1 second
	/// of scaled time, so calls inside that second are ignored.
	/// </summary>
	public void RollEnter()
	{
		if (DiveEffect) 
		{
			
			iTween.ScaleTo (Roll.gameObject, iTween.Hash (
				"x", 1.2f, "y", 1.2f, "time", 0.2f, 
				"OnComplete", "resetRoll", "onCompleteTarget", this.gameObject));
			DiveEffect = false;
			StartCoroutine (Activate_DEffect ());
		}
	}

	void resetRoll()
	{
		iTween.ScaleTo (Roll.gameObject, iTween.Hash ("x", 1f, "y", 1f, "time", 0.1f));
	}
	/// <summary>
	/// Moves WarningPopUp to (10, 51) in 0.2 s, then PopOut moves it to (10, -54) in 0.1 s.
	/// </summary>
	void PopIn()
	{
		iTween.MoveTo (WarningPopUp.gameObject, iTween.Hash (
			"x", 10f, "y", 51f, "time", 0.2f, 
			"OnComplete", "PopOut", "onCompleteTarget", this.gameObject));
	}
	void PopOut()
	{
		iTween.MoveTo (WarningPopUp.gameObject, iTween.Hash ("x", 10f, "y", -54f, "time", 0.1f));
	}

	public void GotoFarm()
	{
		SceneLoader.instance.LoadScene("Farm", false);
	}

	public void GotoHome()
	{
		SceneLoader.instance.LoadScene ("Splash", false);
	}

	/// <summary>
	/// The credits panel opens in the load callback, after the Splash scene and its HomeUIManager
	/// exist.
	/// </summary>
	public void GotoHomewithCredit()
	{
		SceneLoader.instance.LoadScene ("Splash", () => {
			HomeUIManager.instance.OpenCreditsPanel();
		});
	}

	IEnumerator Activate_DEffect()
	{
		yield return new WaitForSeconds (1);
		DiveEffect = true;
	}

	/// <summary>
	/// Does nothing at 0. Otherwise it counts down, updates and pulses the label, and when
	/// currentPen is 0 it shows popups. The first kill always takes the first branch, so in a
	/// one-enemy mission the boss popup does not appear.
	/// </summary>
	public void enemyDecrease()
	{
		if (totalEnemy > 0)
		{
			totalEnemy--;
			leftEnemy.text = totalEnemy.ToString();

			tweenLeft ();

			if (PenUnlockingManager.instance.currentPen == 0)
            {
                if (!firstEnemyKilled)
                {
                    firstEnemyKilled = true;
                    SceneLoader.instance.ShowPopupWithSingleOption("Congrats! You have killed 1 enemy. 4 are still left");
                }
                else if (totalEnemy == 0 && !allKilled)
                {
                    allKilled = true;
                    StartCoroutine(BoosNow());
                }
            }
		}
	}
    /// <summary>
    /// Waits 1 second of scaled time before showing the boss popup.
    /// </summary>
    IEnumerator BoosNow()
    {
        yield return new WaitForSeconds(1);
        SceneLoader.instance.ShowPopupWithSingleOption("Congrats! You have killed all the enemies. Encounter with the Boss now.");
    }
	/// <summary>
	/// Caps the count at 20.
	/// </summary>
	public void enemyIncrease()
	{
		if (totalEnemy < 20)
		{
			totalEnemy++;
			leftEnemy.text = totalEnemy.ToString();
		}
	}

	/// <summary>
	/// Doubles the label's scale in 0.2 s, then "resetTweenLeft" returns it to 1 in 0.2 s.
	/// </summary>
	void tweenLeft()
	{
		iTween.ScaleTo (leftEnemy.gameObject, iTween.Hash (
			"x", 2f, "y", 2f, "time", 0.2f, 
			"OnComplete", "resetTweenLeft", "onCompleteTarget", this.gameObject));

	}

	void resetTweenLeft()
	{
		iTween.ScaleTo (leftEnemy.gameObject, iTween.Hash ("x", 1f, "y", 1f, "time", 0.2f));

	}

	/// <summary>
	/// Price by value: 1 costs 5000, 2 costs 10000, 3 costs 20000 and any other value 40000. On
	/// success the scene reloads so Start activates the chosen companion. On failure a warning
	/// shows for 2 real seconds.
	/// </summary>
	public void SelectHumanroid(int value)
	{
		if (value == 1)
		{
			if (PlayerData.instance.currentData["Coin"] >= 5000)
			{
				// The compound assignment returns the updated total, so the dictionary and "Coin"
				// both receive it. For example, 12000 coins minus 5000 stores 7000 in both.
				PlayerPrefs.SetInt ("Coin", PlayerData.instance.currentData["Coin"] -= 5000);
				CoinStat.text = "" + PlayerPrefs.GetInt ("Coin");

				PlayerPrefs.SetInt ("humanroidvalue", value);
				CloseHumanroidPopUp2 ();
				Time.timeScale = 1;
				Scene scene = SceneManager.GetActiveScene ();
				SceneManager.LoadScene (scene.name);
			} else
			{
				WarningPopUp.SetActive (true);
				StartCoroutine (DeactivePopUp());
				WarningPopUPText.text = "Sorry you don't have enough coins !!!";
			}
			
		} else if (value == 2)
		{
			if (PlayerData.instance.currentData["Coin"] >= 10000)
			{
				PlayerPrefs.SetInt ("Coin", PlayerData.instance.currentData["Coin"] -= 10000);
				CoinStat.text = "" + PlayerPrefs.GetInt ("Coin");

				PlayerPrefs.SetInt ("humanroidvalue", value);
				CloseHumanroidPopUp2 ();
				Time.timeScale = 1;
				Scene scene = SceneManager.GetActiveScene ();
				SceneManager.LoadScene (scene.name);
			} else
			{
				PrineRiaLog.Log ("Coins" + PlayerData.instance.currentData["Coin"], null);
				WarningPopUp.SetActive (true);
				StartCoroutine (DeactivePopUp());
				WarningPopUPText.text = "Sorry you don't have enough coins !!!";
			}
		} else if (value == 3)
		{
			if (PlayerData.instance.currentData["Coin"] >= 20000)
			{
				PlayerPrefs.SetInt ("Coin", PlayerData.instance.currentData["Coin"] -= 20000);
				CoinStat.text = "" + PlayerPrefs.GetInt ("Coin");

				PlayerPrefs.SetInt ("humanroidvalue", value);
				CloseHumanroidPopUp2 ();
				Time.timeScale = 1;
				Scene scene = SceneManager.GetActiveScene ();
				SceneManager.LoadScene (scene.name);
			} else
			{
				WarningPopUp.SetActive (true);
				StartCoroutine (DeactivePopUp());
				WarningPopUPText.text = "Sorry you don't have enough coins !!!";
			}
		} else
		{
			if (PlayerData.instance.currentData["Coin"] >= 40000)
			{
				PlayerPrefs.SetInt ("Coin",  PlayerData.instance.currentData["Coin"] -= 40000);
				CoinStat.text = "" + PlayerPrefs.GetInt ("Coin");

				PlayerPrefs.SetInt ("humanroidvalue", value);
				CloseHumanroidPopUp2 ();
				Time.timeScale = 1;
				SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
			} else
			{
				WarningPopUp.SetActive (true);
				StartCoroutine (DeactivePopUp());
				WarningPopUPText.text = "Sorry you don't have enough coins !!!";
			}
		}
	}

	/// <summary>
	/// Uses real time because the warning appears while timeScale is 0, where a scaled wait would
	/// never end.
	/// </summary>
	IEnumerator DeactivePopUp()
	{
		yield return new WaitForSecondsRealtime (2);
		WarningPopUp.SetActive (false);
	}

	/// <summary>
	/// Shows the popup canvas, hides the controller canvas and freezes the game until one of the
	/// close methods runs.
	/// </summary>
	public void OpenHumanroidPopUp()
	{
		CoinStat.text = "" + PlayerPrefs.GetInt ("Coin");
		PopUI.GetComponent<Canvas> ().enabled = true;
		ControllerUI.GetComponent<Canvas> ().enabled = false;
		Time.timeScale = 0;
	}

	/// <summary>
	/// Close path after a purchase. Setting "OpenPopUp" to 1 makes the coming reload skip the popup
	/// once.
	/// </summary>
	public void CloseHumanroidPopUp2()
	{
		PlayerPrefs.SetInt ("OpenPopUp", 1);
		PopUI.GetComponent<Canvas> ().enabled = false;
		ControllerUI.GetComponent<Canvas> ().enabled = true;
		if (SplineCam != null)
		{
			SplineCam.SetActive (true);
		}
		Time.timeScale = 1;
	}

	/// <summary>
	/// Decline path. It resets "OpenPopUp" and "humanroidvalue" to 0, so the next Start activates
	/// no companion, and tells the weapon controller to deactivate the companion.
	/// </summary>
	public void CloseHumanroidPopUp()
	{
		PlayerPrefs.SetInt ("OpenPopUp", 0);
		PlayerPrefs.SetInt ("humanroidvalue", 0);
		WeaponControllerMissionMode.instance.DeactivateHumanroid ();
		PopUI.GetComponent<Canvas> ().enabled = false;
		ControllerUI.GetComponent<Canvas> ().enabled = true;
		if (SplineCam != null)
		{
			SplineCam.SetActive (true);
		}
		Time.timeScale = 1;
	}

    /// <summary>
    /// When a revive is still available and a video ad can load, it spawns RevivePanel under this
    /// object at half scale and pauses. Otherwise the player dies and an interstitial is shown. Any
    /// exception in the first branch, such as a null ad manager instance, falls through to the same
    /// death path.
    /// </summary>
    public void checkRevive() 
	{
        try
        {
            if (CanRevive && AdManagerPrineRia.instance.canLoadVideoAd()) {
                GameObject Revive = Instantiate(Resources.Load("RevivePanel") as GameObject, transform);
                Revive.transform.localScale *= .5f;
                Time.timeScale = 0;
            } else {
                PlayerMissionMode.instance.die = true;
                PlayerMissionMode.instance.CowDie();

                if (AdManagerPrineRia.instance != null) {
                    AdManagerPrineRia.instance.ShowInterstitialAd();
                } else {
                    PrineRiaLog.Log("Ad instance destroyed...", null);
                }
            }
        }catch(System.Exception)
        {
            PlayerMissionMode.instance.die = true;
            PlayerMissionMode.instance.CowDie();

            if (AdManagerPrineRia.instance != null) {
                AdManagerPrineRia.instance.ShowInterstitialAd();
            } else {
                PrineRiaLog.Log("Ad instance destroyed...", null);
            }
        }
    }

    public void DiscardRevive()
    {
        PlayerMissionMode.instance.die = true;
        PlayerMissionMode.instance.CowDie();
    }

    /// <summary>
    /// The ad callback revives when the video completes and kills the player otherwise.
    /// </summary>
    public void OnRevivePressed()
    {
        AdManagerPrineRia.instance.PlayVideoAd((bool successfullyCompleted) =>
        {
            if(successfullyCompleted)
            {
                revivePlayer();
            }
            else
            {
                OnReviveTimerComplete();
            }
        });
    }

    public void OnReviveTimerComplete()
    {
        PlayerMissionMode.instance.die = true;
        PlayerMissionMode.instance.CowDie();
    }
    //Function related to the WinImage at the end of the level....
    public void ShowWinUI()
    {

        StartCoroutine(showWinUI());
    }

	/// <summary>
	/// Sequence: fade in, confetti at PenDoorView, mark game over, wait one overlay duration, aim
	/// the freed camera at CageGate, wait 0.5 s, fade out and open the gate, wait one duration,
	/// hide this canvas, wait 2.5 s minus the duration. With a 0.5 s duration, GameOverUI_Win runs
	/// about 3.5 s after the start. Pen_Mission20 skips the confetti, camera, gate and canvas
	/// steps.
	/// </summary>
	IEnumerator showWinUI()
	{
        Overlay.DOPlayForward();

        GameObject door = GameObject.Find("PenDoorView");
        if(Application.loadedLevelName != "Pen_Mission20")
        {
            GameObject go = Instantiate(Resources.Load("Confetti") as GameObject, door.transform);
        }

        isGameOver = true;
        yield return new WaitForSeconds(instance.Overlay.duration);
        GameObject m_Gate = GameObject.FindGameObjectWithTag("CageGate");
        if (Application.loadedLevelName != "Pen_Mission20")
        {

            //Enable camera to move freely
            Camera.main.GetComponent<FollowCamera>().enabled = false;

            Camera.main.transform.position = door.transform.position;
          
            try
            {
                // Any exception from clearing isStatic is swallowed so the sequence continues.
                m_Gate.isStatic = false;
            }
            catch (System.Exception)
            {

            }
            PrineRiaLog.Log("Gate found", null);
            Camera.main.transform.LookAt(m_Gate.transform);
            PrineRiaLog.Log("looking found" + Time.timeScale, null);
        }
        yield return new WaitForSeconds(.5f);
		
		Overlay.DOPlayBackwards();


        PrineRiaLog.Log("showing found", null);
        if(Application.loadedLevelName != "Pen_Mission20")
        {
            m_Gate.GetComponent<DOTweenAnimation>().DOPlayForward();
        }
        yield return new WaitForSeconds(Overlay.duration);
        if(Application.loadedLevelName != "Pen_Mission20")
        {
            GetComponent<Canvas>().enabled = false;
        }
        PrineRiaLog.Log("Animation found", null);

        yield return new WaitForSeconds(2.5f - Overlay.duration);
		GameOverUI_Win();
	}
		
	/// <summary>
	/// Order matters here. The "Continue" label is what OnEnd checks. StopScore freezes Score
	/// before UpdateBestScore reads it. PickReward and OnPenCompletion use LevelNo before
	/// currentPen is incremented, and the best time is then stored under the incremented
	/// currentPen.
	/// </summary>
	public void GameOverUI_Win()
	{
        cageOpen.DOFillAmount(0, 2f);
        WinImage.transform.GetChild(5).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Continue";
        WeaponsStatus.getInstance().AmmoUpdated(WeaponControllerMissionMode.instance.ActiveWeapon, WeaponControllerMissionMode.instance.ammoleft);

        StopScore();

        PickReward();

        PenUnlockingManager.instance.OnPenCompletion(LevelNo - 1);
        PenUnlockingManager.instance.currentPen++;
        PrineRiaLog.LogError("unlocked pen " + PenUnlockingManager.instance.currentPen, null);

		PopUI.GetComponent<Canvas> ().enabled = true;
		ControllerUI.GetComponent<Canvas> ().enabled = false;
		HumanroidPanel.SetActive (false);
		GameOverPanel.SetActive(true);
        WinImage.SetActive(true);
        LoseImage.SetActive(false);

        // In Pen_Mission20 this shows PenReward from StatController instead of the coins
        // PickReward granted.
        Coins.text = SceneManager.GetActiveScene().name == "Pen_Mission20" ? "" + StatController.Instance.PenReward : "" + coins;	//Number of Credits to be rewarded on Win
        Items.text = "" + ScoreTxt.text;	// Number of Items to be rewarded or TIME or SCORE-----
        UpdateBestScore();

		if (PlayerPrefsManager.instance != null)
		{
			PlayerPrefsManager.instance.SavePlayerPrefs ();
		}
        /* Backend call for Weapons Credits */
        WeaponsStatus wepStats = WeaponsStatus.getInstance();
        // Snapshot sent to the server: weapons, coin total, accessories, power-up levels with the
        // third slot fixed at 0, and the unlocked pen level as a one-element list.
        GameData gd = new GameData();
        gd.weaponsPurchased = wepStats.weaponsBought;
        gd.weaponsEquipped = wepStats.weaponsEquipped;
        gd.currentAmmo = wepStats.currentAmmo;
        gd.totalCoins = PlayerPrefs.GetInt("Coin");
        gd.accessories = AccessoryStatusManager.Instance.accessoryStatus;
        gd.powerUpLevel = new int[3] { PlayerPrefs.GetInt("SkateLvl"), PlayerPrefs.GetInt("PlaneLvl"), 0 };
        gd.penUnlock = new List<int>() { PenUnlockingManager.instance.penLevel };
        List<float> penTime = new List<float>();
        // Best times for pens 1–20 are read from int keys and sent as floats. A missing key reads
        // as 0.
        for (int i = 0; i < 20; i++)
        {
            penTime.Add(PlayerPrefs.GetInt("BestScore" + (i + 1)));
        }
        gd.penTime = penTime;

        // Background volume drops to 0.1 while the win clip plays.
        BgSound.GetComponent<AudioSource> ().volume = 0.1f;
		if (AudioController.instance != null)
		{
			AudioController.instance.playSingleAudio (AudioController.instance.PenWin, 1);
		}

        // Posts only while logged in with the Facebook SDK. A reply whose "error" field is
        // "logout" or "logoutnetwork" logs out, clears the friend lists and shows a message.
        // Dismissing it loads Splash on the Home screen and writes the listed tutorial keys.
        if (FB.IsLoggedIn)
        {
            PrineRiaLog.Log("Saving local data to server..", null);
            WebServices.PostServerData(WebServices.instance.currentUserID, WebServices.instance.GetDeviceidentifier(), gd, (string m_Result) =>
            {
                PrineRiaLog.Log(m_Result, null);
                JSONObject jo = new JSONObject(m_Result, -2, false, false);

                if (jo.GetField("error").str == "logout")
                {
                    FbLogin.instance.LogOut();
                    FbLogin.instance.friendID.Clear();
                    FbLogin.instance.friendName.Clear();
                    SceneLoader.instance.ShowPopupWithSingleOption("You have been logged out from facebook!", () =>
                    {
                        HomeViewController.currentEnabledScreen = HomeViewController.HomeViewScreen.Home;
                        SceneLoader.instance.LoadScene("Splash", true);
                        PlayerPrefs.SetInt("TutorialState", 12);
                        PlayerPrefs.SetInt("farmviewtutorial", 1);
                        PlayerPrefs.SetString("WeaponTutorial", "yes");
                        PlayerPrefs.SetInt("PenTutorial", 1);
                        PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                        PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                    });
                }
                if (jo.GetField("error").str == "logoutnetwork")
                {
                    FbLogin.instance.LogOut();
                    FbLogin.instance.friendID.Clear();
                    FbLogin.instance.friendName.Clear();
                    SceneLoader.instance.ShowPopupWithSingleOption("Logged out due to no connectivity", () =>
                    {
                        HomeViewController.currentEnabledScreen = HomeViewController.HomeViewScreen.Home;
                        SceneLoader.instance.LoadScene("Splash", true);
                        PlayerPrefs.SetInt("TutorialState", 12);
                        PlayerPrefs.SetInt("farmviewtutorial", 1);
                        PlayerPrefs.SetString("WeaponTutorial", "yes");
                        PlayerPrefs.SetInt("PenTutorial", 1);
                        PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                        PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                    });
                }
            });
        }
	}

    /// <summary>
    /// Lower is better, and 0 means no record yet. A previous 80 and a Score of 65 store 65; a
    /// previous 0 stores Score as it is.
    /// </summary>
    public void UpdateBestScore()
    {
        int prevHighScore = PlayerPrefs.GetInt("BestScore" + (PenUnlockingManager.instance.currentPen));
        PlayerPrefs.SetInt("BestScore" + (PenUnlockingManager.instance.currentPen), prevHighScore == 0 ? Score : Mathf.Min(prevHighScore, Score));
    }

	/// <summary>
	/// Saves the remaining ammo and freezes the time shown before the lose screen opens.
	/// </summary>
	public void GameOverUI_Lose()
	{
        WeaponsStatus.getInstance().AmmoUpdated(WeaponControllerMissionMode.instance.ActiveWeapon, WeaponControllerMissionMode.instance.ammoleft);
		Items.text = "" + ScoreTxt.text;							// Number of Items to be rewarded or TIME or SCORE
		StopScore();
        StartCoroutine (Activate_UI());
	}

	/// <summary>
	/// Waits 1 second of scaled time before showing the panel. A life is taken only if LoseImage
	/// was not already active, so a repeated call on the same screen costs one life.
	/// </summary>
	IEnumerator Activate_UI()
	{
		LoseImage.transform.GetChild(3).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Continue";
		LoseImage.transform.GetChild(3).gameObject.transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 0.8f);
		yield return new WaitForSeconds(1f);

		PopUI.GetComponent<Canvas> ().enabled = true;
		ControllerUI.GetComponent<Canvas> ().enabled = false;
		HumanroidPanel.SetActive (false);
		GameOverPanel.SetActive(true);
		WinImage.SetActive (false);
		if (!LoseImage.activeInHierarchy)
		{
            PrineRiaLog.Log("Dec life", null);
            LifeManager.instance.DecreaseLife();
        }
		LoseImage.SetActive(true);
		BgSound.GetComponent<AudioSource> ().volume = 0.1f;
		if (AudioController.instance != null) {
			AudioController.instance.playSingleAudio (AudioController.instance.PenLose, 1);
		}
	}

	/// <summary>
	/// Grants PenReward only when CheckPenStatus passes for index LevelNo - 1, and records
	/// currentPen under "PenClear". Otherwise coins is 0 and the total written back stays the same.
	/// </summary>
	void PickReward()
	{
        if (PenUnlockingManager.instance.CheckPenStatus(LevelNo - 1))
        {
            coins = StatController.Instance.PenReward;
            PlayerPrefs.SetInt("PenClear", PenUnlockingManager.instance.currentPen);
        }
        else
        {
            coins = 0;
        }

        PlayerPrefs.SetInt ("Coin", PlayerData.instance.currentData["Coin"] += coins);

		PlayerMissionMode.instance.isAmmoFinished = false;
    }

	/// <summary>
	/// Hides the comic after 4 seconds of scaled time.
	/// </summary>
	IEnumerator DeactiveComic()
	{
		yield return new WaitForSeconds (4);
		comic.SetActive (false);    
	}

	/// <summary>
	/// Left and right flags are kept mutually exclusive. StopRotation clears both.
	/// </summary>
	public void LeftRotation()
	{
		MissionManager.instance.LeftRot = true;
	    MissionManager.instance.RightRot = false;
	}

	public void RightRotation()
	{
		MissionManager.instance.LeftRot = false;
		MissionManager.instance.RightRot = true;
	}

	public void StopRotation()
	{
		MissionManager.instance.LeftRot = false;
		MissionManager.instance.RightRot = false;
	}

	/// <summary>
	/// Clears PlayerMissionMode.hit after 0.5 seconds of scaled time.
	/// </summary>
	public void HitDeactivate()
	{
		StartCoroutine (HitFalse());
	}

	IEnumerator HitFalse()
	{
		yield return new WaitForSeconds (0.5f);
		PlayerMissionMode.instance.hit = false;
	}

	/// <summary>
	/// Started from Awake in tutorials. After 5 seconds it hides DoorCanvas and enables the main
	/// canvas.
	/// </summary>
	IEnumerator DeActiveStrip()
	{
		yield return new WaitForSeconds (5);
		DoorCanvas.SetActive (false);
		MainCanvas.GetComponent<Canvas>().enabled = true;
	}

	public void PauseMusic()
	{
		BgSound.GetComponent<AudioSource>().Pause ();
	}

	/// <summary>
	/// A "Music" value of 0, which is also what a missing key reads as, stops the music. Any other
	/// value plays it.
	/// </summary>
	public void CheckMusicOnStart()
	{
		if (PlayerPrefs.GetInt ("Music") == 0) 
		{
			BgSound.GetComponent<AudioSource> ().Stop ();
		}
		else
		{
			BgSound.GetComponent<AudioSource> ().Play ();
		}
	}
}
