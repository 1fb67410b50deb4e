/*
 * Fills a level-select panel and starts the chosen level, with an optional Facebook login. Awake
 * caches the two play buttons, publishes the instance, starts the Facebook SDK if needed and sets
 * which buttons show. calc(level) loads the friend and enemy portraits, shows the level's stats
 * and records the level in pen. Play() later passes pen on and loads the scene. A successful login
 * requests the player's first name and app scores, then swaps the buttons to the logged-in layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Level-select panel; calc(level) fills the panel for that level and Play() starts the level chosen last.
/// </summary>
public class MapScenePanel : MonoBehaviour
	{
	public int i;
	/// <summary>
	/// Resource paths for portraits; calc indexes this list and Enemy with the same index, so both
	/// must keep 20 entries in matching order.
	/// </summary>
	List<string> Friend=new List<string>
		{
				"Panel/Friend/friend1",
			"Panel/Friend/friend2",
			"Panel/Friend/friend3",
			"Panel/Friend/friend4",
			"Panel/Friend/friend5",
			"Panel/Friend/friend6",
			"Panel/Friend/friend7",
			"Panel/Friend/friend8",
			"Panel/Friend/friend9",
			"Panel/Friend/friend10",
			"Panel/Friend/friend11",
			"Panel/Friend/friend12",
			"Panel/Friend/friend13",
			"Panel/Friend/friend14",
			"Panel/Friend/friend15",
			"Panel/Friend/friend16",
			"Panel/Friend/friend17",
			"Panel/Friend/friend18",
			"Panel/Friend/friend19",
			"Panel/Friend/friend20"


		};
	List<string> Enemy = new List<string>
		{
			"Panel/Enemy/enemy1",
			"Panel/Enemy/enemy2",
			"Panel/Enemy/enemy3",
			"Panel/Enemy/enemy4",
			"Panel/Enemy/enemy5",
			"Panel/Enemy/enemy6",
			"Panel/Enemy/enemy7",
			"Panel/Enemy/enemy8",
			"Panel/Enemy/enemy9",
			"Panel/Enemy/enemy10",
			"Panel/Enemy/enemy11",
			"Panel/Enemy/enemy12",
			"Panel/Enemy/enemy13",
			"Panel/Enemy/enemy14",
			"Panel/Enemy/enemy15",
			"Panel/Enemy/enemy16",
			"Panel/Enemy/enemy17",
			"Panel/Enemy/enemy18",
			"Panel/Enemy/enemy19",
			"Panel/Enemy/enemy20"

		};
	List<string> Reward = new List<string>
	{
			"100", "200", "300", "400", "500", "600", "700", "800", "900", "1000",
		"1100", "1200", "1300", "1400", "1500", "1600", "1700", "1800", "2000", "5000",
		"6000", "10000","20000", "30000",
		 "40000", "50000","60000", "70000", "80000", "90000", "100000", "110000",
		 "120000", "130000","140000", "150000", "160000", "170000", "180000", "200000","500000"
	};

	public Image friendly, enemyly;
	public Text  reward, FbName, BestTime, PenName, EnemyCount;

		/// <summary>
		/// Set in Awake; the last panel to wake is the one other code reaches through it.
		/// </summary>
		public static MapScenePanel inst;
		public GameObject FB_Butt, Play_Butt, Play_Butt_2;
    Button playButton;
    Button playButton2;

    void Awake()
		{
      // Both buttons are cached here because calc toggles them before any click can reach Play.
      playButton = Play_Butt.GetComponent<UnityEngine.UI.Button>();
      playButton2 = Play_Butt_2.GetComponent<UnityEngine.UI.Button>();
      inst = this;
			if (!FB.IsInitialized)
			{
				// Init completes asynchronously, so the Fbcheck below sees the login state as it
				// is at this moment.
				FB.Init(InitCallBack);
			}
			else
			{
			PrineRiaLog.Log("ALREADY CONNECTED.....");
			}

			// Runs on every Awake, whether or not Init was just started, so the buttons match the
			// current login state from the first frame.
			Fbcheck();
		}
		void InitCallBack()
		{
		PrineRiaLog.Log("Fb Inialized");
		}
	


		public void Login()
		{
			//if fb not logined then log the fb
			if (!FB.IsLoggedIn)
			{
				//permisions list!!
				List<string> permList = new List<string>();
				// Only this one read permission is requested.
				permList.Add("user_friends");

				FB.LogInWithReadPermissions(permList, LoginCallBack);

				

			}
			else
			{
				 PrineRiaLog.Log("Already fb");
			}
		}
		void LoginCallBack(ILoginResult result)
		{

			if (result.Error == null)
			{
				PrineRiaLog.Log("Logged in sucessfully...");
				// Show issues the Graph requests; Fbcheck then hides the login button and shows
				// the logged-in play button.
				Show();

            Fbcheck();
			
			}
			else
			{
				PrineRiaLog.Log("Error @ : " + result.Error);
			}
		}
		void Show()
		{

			if (FB.IsLoggedIn)
			{
				// Both requests run independently, and each reply goes to its own callback.
				FB.API("me?fields=first_name", HttpMethod.GET, NameCallBack);
			FB.API("/app/scores?fields=score,user.limit=(30)", HttpMethod.GET, getScoreCallBack);
		}
		else
			{
			PrineRiaLog.Log("ERROR LOGGING IN");
			}

		}
		void invite()
		{
		FB.Mobile.AppInvite(new System.Uri("https://www.youtube.com/watch?v=28ANaG8syFc"),new System.Uri("https://www.youtube.com/watch?v=28ANaG8syFc"), inviteCallback);
		}
		void inviteCallback(IAppInviteResult res)
		{
		// A cancelled invite is reported before any error is checked.
		if(res.Cancelled)
			{
			PrineRiaLog.Log("Cancelled");
			}
		else if(!string.IsNullOrEmpty(res.Error))
			{
			PrineRiaLog.Log("ERROR.... " + res.Error);
			}
		else
			{
			PrineRiaLog.Log("Invite Sucess " + res.RawResult);
			}
		}

		void InviteCallback(IResult response)
		{
			PrineRiaLog.Log(response + " <<<<<<");
			 PrineRiaLog.Log("facebook invitation from Unity3D sent");
		}
	
		void getScoreCallBack(IResult result)
		{

		IDictionary<string, object> dict = result.ResultDictionary;

		// Expects every entry in data to hold a user object with a name and a score; each pair is
		// only logged.
		var data = (List<object>)dict["data"];

		foreach(var item in data)
			{
		var _item = (Dictionary<string, object>)item;
		var _user = (Dictionary<string, object>)_item["user"];
		string friendName = _user["name"].ToString();
			string score = _item["score"].ToString();

		PrineRiaLog.Log(friendName+","+score);



		}



		}

		void NameCallBack(IGraphResult result)
		{
		IDictionary<string, object> dict = result.ResultDictionary;
		// A failed request has no name to greet.
		if (dict == null || !dict.ContainsKey("first_name"))
			return;
		FbName.text = "Hello "+ dict["first_name"];
		}

		void FriendsCallBack(IGraphResult result)
		{
		IDictionary<string, object> dict = result.ResultDictionary;
		var data = (List<object>)dict["data"];

		foreach (var item in data)
			
			{
			var _item = (Dictionary<string, object>)item;
			}
	}

		//! debug
		void testingFunction()
		{

		// Each click shows the next of levels 0 to 4, wrapping back to 0 after 4.
		if (Input.GetMouseButtonDown(0))
		{
		calc(i);

		i++;
		if(i > 4)
			{
			i = 0;
			}

		}
	}
	/// <summary>
	/// Expects level to be 0 or more. Levels above 19 reuse portraits via level % 20, but stats
	/// keep the full level. Example: level 23 gives index 3 (friend4/enemy4), "Pen : 24" and the
	/// PlayerPrefs key BestScore24.
	/// </summary>
	public void calc(int level)
		{
		// Remembered so that Play starts the level shown last.
		pen = level;
		bool unlocked = PenUnlockingManager.instance.IsUnlocked(level);
      // Locked levels leave both play buttons visible but unclickable.
      playButton2.interactable = unlocked;
      playButton.interactable = unlocked;
		int index;
		int reward_index;
		if (level > 19)
			{
		 index = level;
			index %= 20;
			reward_index = level;

			}
			else
			{
				index = level;
				reward_index = level;
			}
		PrineRiaLog.Log(index);

		// Each path must resolve to a Texture2D, since the sprite built below reads its width and
		// height.
		Texture2D friendTexture = Resources.Load(Friend[index], typeof(Texture2D))as Texture2D;

			PrineRiaLog.Log(friendTexture); 

		// The sprite covers the whole texture with a centred pivot.
		friendly.GetComponent<Image>().sprite = Sprite.Create(friendTexture, new Rect(0, 0, friendTexture.width, friendTexture.height), new Vector2(0.5f, 0.5f));
		Texture2D enemyTexture = Resources.Load(Enemy[index], typeof(Texture2D))as Texture2D;
			PrineRiaLog.Log(enemyTexture);
		enemyly.GetComponent<Image>().sprite = Sprite.Create(enemyTexture, new Rect(0, 0, enemyTexture.width, enemyTexture.height) , new Vector2(0.5f, 0.5f));
		string penNumber = (reward_index + 1).ToString();
		PenName.text = "Pen : "+ penNumber;
		reward.text = string.Empty+StatController.Instance.GetReward(reward_index);
		EnemyCount.text = "No. of Enemies: " + StatController.Instance.GetEnemyCount(reward_index);
		// GetInt returns 0 when no best time is stored, so unplayed levels show "Best Time: 0s".
		BestTime.text = "Best Time: " + PlayerPrefs.GetInt("BestScore" + (reward_index + 1)) + "s";
		PrineRiaLog.Log("??" + PlayerPrefs.GetInt("BestScore" + (reward_index + 1)));
		}

	public void Fbcheck()
	{

		// Exactly one of the two play buttons is active at a time; the login button shows only
		// while logged out.
		if(FB.IsLoggedIn)
		{
			Play_Butt_2.SetActive(true);
			FB_Butt.SetActive(false);
			Play_Butt.SetActive(false);
		}
		else
		{

			Play_Butt_2.SetActive(false);
			FB_Butt.SetActive(true);
			Play_Butt.SetActive(true);
		}



	}

	/// <summary>
	/// Starts at 0, so Play before any calc starts level 0.
	/// </summary>
	int pen;

		public void Play()
		{
	// The pen must be handed over before the scene load so the Farm scene can read it.
	PenUnlockingManager.instance.Pen = pen;
		SceneLoader.instance.LoadScene("Farm", false);
		}

	}
