/*
 * Holds one shared set of player counters (coins, health, anger, hits, objectives, lives) in a
 * string-keyed dictionary, and spawns and spins collectibles at random points between fixed corner
 * pairs. The first read of instance builds the object, and Init must run before anything that
 * touches the player, the UI or the game manager, because those fields are only set there.
 * ChangeValue is the main path for gameplay changes: it updates the counter, refreshes the UI and,
 * on health reaching zero, runs Over. Over then puts the player back into a fresh-life state and
 * takes away a life.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData{
	public Dictionary<string, int> currentData;
	public List<string> playerDataKeys;

	private static PlayerData playerData;
	/// <summary>
	/// Lazily created on first read; the private constructor means this is the only way to get an
	/// instance.
	/// </summary>
	public static PlayerData instance{
		get{
			if(playerData == null)
				playerData = new PlayerData ();			

			return playerData;
		}
	}

	private UIManager uiManager;
	private FarmModeManager gameManager;
	private PlayerFarmMode player;
	private List<Transform> goldenGrass = new List<Transform>();
	private Vector3 rotationSpeed;
	public float hitsForCompletingAngerLevel;

	private List<Vector3> collectiblesPositionStart;
	private List<Vector3> collectiblesPositionEnd;
	/// <summary>
	/// Coin starts from the saved PlayerPrefs value, or 0 if none is saved; every other counter
	/// starts at a fixed value.
	/// </summary>
	private PlayerData(){
		currentData = new Dictionary<string, int>();
		currentData.Add("Coin", PlayerPrefs.GetInt("Coin"));
		currentData.Add("Health", 1000);
		currentData.Add("AngerLevel", 0);
		currentData.Add("EnemyHits", 0);
		currentData.Add("ObjectHits", 0);
		currentData.Add("CoinObjectives", 0);
		currentData.Add("EnemyHitsObjectives", 0);
		currentData.Add("ObjectHitsObjectives", 0);
		currentData.Add("PlayerLives", 5);

		rotationSpeed = Vector3.up * 0.3f;

		hitsForCompletingAngerLevel = 10;

		// Each entry pairs with the end entry at the same index to form a spawn area; the y value
		// is shared within a pair, so spawned objects keep that height.
		collectiblesPositionStart = new List<Vector3>(new Vector3[] 
			{
				new Vector3(-334, 34.8238f , -293), 
				new Vector3(-275, 34.8238f , -365), 
				new Vector3(-271, 34.8238f , -333), 
				new Vector3(-241, 34.8238f , -330),
				new Vector3(-232, 34.8238f , -408), 
				new Vector3(-147, 34.8238f , -408), 
				new Vector3(30, 34.8238f , -409),
				new Vector3(302, 34.8238f , -372),
				new Vector3(-243, 34.8238f , -295), 
				new Vector3(-248, 34.8238f , -354), 
				new Vector3(-188, 34.8238f , -367), 
				new Vector3(-134, 34.8238f , -367),
				new Vector3(-101, 34.8238f , -374), 
				new Vector3(32, 34.8238f , -348), 
				new Vector3(106, 34.8238f , -320),
				new Vector3(201, 34.8238f , -250), 
				new Vector3(236, 34.8238f , -253),
				new Vector3(244, 34.8238f , -204),

				new Vector3(-309, 14.68765f , -275), 
				new Vector3(-264, 14.68765f , -274), 
				new Vector3(-257, 14.68765f , -172), 
				new Vector3(-308, 14.68765f , -164), 
				new Vector3(-327, 14.68765f , -107), 
				new Vector3(-309, 14.68765f , -5), 
				new Vector3(-339, 14.68765f , 158), 
				new Vector3(-298, 14.68765f , 197), 
				new Vector3(-28, 14.68765f , -329), 
				new Vector3(29, 14.68765f , -278), 
				new Vector3(273, 14.68765f , -102), 
				new Vector3(-57, 14.68765f , -255), 
				new Vector3(37, 14.68765f , 79), 
				new Vector3(-121, 14.68765f , 195), 
				new Vector3(-199, 14.68765f , 130), 

				new Vector3(77, -3.754997f , 148), 
				new Vector3(144, -3.754997f , 191), 
				new Vector3(175, -3.754997f , 392),
				new Vector3(-115, -3.754997f , 390), 
				new Vector3(-207, -3.754997f , 397),
				new Vector3(-259, -3.754997f , 365), 
				new Vector3(-252, -3.754997f , 266),
				new Vector3(-212, -3.754997f , 308),
				new Vector3(-108, -3.754997f , 294), 
				new Vector3(-55, -3.754997f , 229), 
				new Vector3(-62, -3.754997f , 294), 
				new Vector3(-145, -3.754997f , 318),
				new Vector3(338, -3.754997f , 385),
				new Vector3(361, -3.754997f , 235),
				new Vector3(274, -3.754997f , 216),
				new Vector3(279, -3.754997f , 125),
			});

		collectiblesPositionEnd = new List<Vector3>(new Vector3[] 
			{
				new Vector3(-275, 34.8238f, -284), 
				new Vector3(-258, 34.8238f , -343), 
				new Vector3(-251, 34.8238f , -297), 
				new Vector3(-205, 34.8238f , -319),
				new Vector3(-199, 34.8238f , -394),
				new Vector3(13, 34.8238f , -401),
				new Vector3(313, 34.8238f , -398),
				new Vector3(313, 34.8238f , -269),
				new Vector3(-223, 34.8238f , -285), 
				new Vector3(-190, 34.8238f , -337), 
				new Vector3(-139, 34.8238f , -354), 
				new Vector3(-105, 34.8238f , -354),
				new Vector3(-38, 34.8238f , -359), 
				new Vector3(124, 34.8238f , -328), 
				new Vector3(174, 34.8238f , -291),
				new Vector3(231, 34.8238f , -208), 
				new Vector3(261, 34.8238f , -208),
				new Vector3(314, 34.8238f , -188),

				new Vector3(-274, 14.68765f , -222), 
				new Vector3(-235, 14.68765f , -178), 
				new Vector3(-209, 14.68765f , -114), 
				new Vector3(-280, 14.68765f , -125), 
				new Vector3(-290, 14.68765f , -70), 
				new Vector3(-225, 14.68765f , 38), 
				new Vector3(-306, 14.68765f , 216), 
				new Vector3(-259, 14.68765f , 247), 
				new Vector3(27, 14.68765f , -310), 
				new Vector3(91, 14.68765f , -249), 
				new Vector3(328, 14.68765f , -86), 
				new Vector3(22, 14.68765f , -219), 
				new Vector3(71, 14.68765f , 119), 
				new Vector3(-60, 14.68765f , 231), 
				new Vector3(-165, 14.68765f , 210), 

				new Vector3(124, -3.754997f , 184),  
				new Vector3(212, -3.754997f , 225), 
				new Vector3(301, -3.754997f , 411),
				new Vector3(163, -3.754997f , 411), 
				new Vector3(-141, -3.754997f , 411),
				new Vector3(-233, -3.754997f , 411), 
				new Vector3(-206, -3.754997f , 295),
				new Vector3(-119,-3.754997f , 324),
				new Vector3(-1, -3.754997f , 317), 
				new Vector3(-20, -3.754997f , 287), 
				new Vector3(-25, -3.754997f , 348), 
				new Vector3(-99, -3.754997f , 385),
				new Vector3(380, -3.754997f , 411),
				new Vector3(386, -3.754997f , 288),
				new Vector3(352, -3.754997f , 230),
				new Vector3(337, -3.754997f , 165),
			});

		// A snapshot of the keys at this point, so keys added later, such as SpecialItem in
		// GameOver, are not in it.
		playerDataKeys = new List<string>(currentData.Keys);
	}
	public void Init(){
		player = PlayerFarmMode.instance;

		// Coin is already loaded from PlayerPrefs in the constructor; this reloads what was saved
		// since.
		if(PlayerPrefs.HasKey("Coin"))
			currentData["Coin"] = (PlayerPrefs.GetInt("Coin"));

		// In the Tutorial scene, gameManager and uiManager stay null, so the tutorial uses
		// ChangeValueTutorial, which needs neither.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial") {		
			ShowAllCollectiblesForTutorial ();
		} else {
			gameManager = FarmModeManager.instance;
			uiManager = UIManager.instance;
			ShowAllCollectibles ();
		}
	}

	/// <summary>
	/// Loops over the end list's count and indexes the start list with it, so both lists must be
	/// the same length.
	/// </summary>
	private void InitCoins(){
		int maxRange = collectiblesPositionEnd.Count;
		GameObject collectibleCoinPrefab = Resources.Load<GameObject> ("Prefabs/Collectibles/Coin"); //Coin for easier code reading
		Transform coinsParent = GameObject.FindWithTag ("CoinsParent").transform;
		for (int i = 0; i < maxRange; i++) {
			int index = i;		
			// The x and z values are drawn between the pair's corners, e.g. start x -334 and end x
			// -275 give an x in that span, with a random turn about the vertical axis; each pair
			// gets two coins.
			GameObject.Instantiate(collectibleCoinPrefab, 
				new Vector3(Random.Range(collectiblesPositionStart[index].x, collectiblesPositionEnd[index].x),
					collectiblesPositionStart[index].y,
					Random.Range(collectiblesPositionStart[index].z, collectiblesPositionEnd[index].z)), Quaternion.Euler(0, Random.Range(0f, 360f), 0), coinsParent);

			GameObject.Instantiate(collectibleCoinPrefab, 
				new Vector3(Random.Range(collectiblesPositionStart[index].x, collectiblesPositionEnd[index].x),
					collectiblesPositionStart[index].y,
					Random.Range(collectiblesPositionStart[index].z, collectiblesPositionEnd[index].z)), Quaternion.Euler(0, Random.Range(0f, 360f), 0), coinsParent);
		}
	}

	/// <summary>
	/// Starts a new list, so only the grass placed by this call is rotated afterwards.
	/// </summary>
	private void InitGoldenGrass(){
		goldenGrass = new List<Transform>();		
		int maxRange = collectiblesPositionEnd.Count;
		GameObject collectibleGolenGrassPrefab = Resources.Load<GameObject> ("Prefabs/Collectibles/Golden Grass");
		Transform goldenGrassParent = GameObject.FindWithTag ("GoldenGrassParent").transform;

		for (int i = 0; i < maxRange; i++) {
			int index = i;	
			goldenGrass.Add( GameObject.Instantiate(collectibleGolenGrassPrefab, 
				new Vector3(Random.Range(collectiblesPositionStart[index].x, collectiblesPositionEnd[index].x),
					collectiblesPositionStart[index].y,
					Random.Range(collectiblesPositionStart[index].z, collectiblesPositionEnd[index].z)), Quaternion.Euler(0, Random.Range(0f, 360f), 0), goldenGrassParent).transform);

			goldenGrass.Add(GameObject.Instantiate(collectibleGolenGrassPrefab, 
				new Vector3(Random.Range(collectiblesPositionStart[index].x, collectiblesPositionEnd[index].x),
					collectiblesPositionStart[index].y,
					Random.Range(collectiblesPositionStart[index].z, collectiblesPositionEnd[index].z)), Quaternion.Euler(0, Random.Range(0f, 360f), 0), goldenGrassParent).transform);
		}
	}

	/// <summary>
	/// Each call turns each piece by 0.3 degrees about its up axis, so the speed depends on how
	/// often it is called.
	/// </summary>
	public void RotateGoldenGrass(){
		// Turns what InitGoldenGrass has placed (nothing before it runs); call RemoveGoldenGrass
		// before destroying a pickup so the loop never touches a destroyed transform.
		foreach (Transform grass in goldenGrass) {
			grass.Rotate(rotationSpeed);
		}	
	}

	/// <summary>
	/// Removes the first matching entry; passing a transform not in the list changes nothing.
	/// </summary>
	public void RemoveGoldenGrass(Transform grass){
		goldenGrass.Remove (grass);
	}

	/// <summary>
	/// Throws if the key is absent, since += reads the entry first.
	/// </summary>
	public void ChangeValueWithoutUI(string key, int value){
		currentData [key] += value; 		  
	}

	/// <summary>
	/// Needs Init to have run outside the tutorial, because uiManager and player are set there.
	/// </summary>
	public void ChangeValue(string key, int value){
		currentData [key] += value; 
		uiManager.UpdateUI (key, currentData [key]);

		// The hit effect runs even when the health has just hit zero and Over ran, e.g. 1000 minus
		// 1000 gives 0, which runs Over and then playerHit.
		if (key == "Health") {
			if (currentData [key] <= 0)
				Over ();
			uiManager.playerHit ();
		} else if (key == "AngerLevel") {
			// Only an exact zero ends the angry state; the shockwave collider is disabled before
			// the flag is cleared.
			if (currentData [key] == 0) {
				player.DisableShockWaveCollider ();
				player.isAngry = false;
			}			
		}
	}

	/// <summary>
	/// Compares the int counter with the float threshold: with the default 10, an AngerLevel of 10
	/// or more counts as angry.
	/// </summary>
	public bool IsAngry(){
		return currentData["AngerLevel"] >= hitsForCompletingAngerLevel;
	}

	/// <summary>
	/// Any active powerup is cleared first so the powerup manager is told it has finished before
	/// the game state changes.
	/// </summary>
	public void Over(){
		if (player.powerupState != PowerupState.NoPowerup) {
			player.ChangePowerupState(PowerupState.NoPowerup);	
			PowerupsManager.Instance.OnPowerupFinished();
		}
			
		currentData ["Health"] = 0;
		gameManager.ChangeState (GameState.Over);
		// Runs after Health was set to 0, so Health ends this method at 1000 again, ready for the
		// next life.
		GameOver ();
		player.PlayDieAnimation ();
		uiManager.ParticleEffect(false);

		LifeManager.instance.DecreaseLife ();
	}

	/// <summary>
	/// Same change as ChangeValueWithoutUI, with no UI update and no health or anger checks.
	/// </summary>
	public void ChangeValueTutorial(string key, int value){
		currentData [key] += value; 
	}


	/// <summary>
	/// Pushes every counter to the UI once, so the display matches the loaded values.
	/// </summary>
	public void ShowAllCollectibles(){
		foreach (string key in currentData.Keys) {
			uiManager.UpdateUI (key, currentData [key]);
		}
	}

	public void ShowAllCollectiblesForTutorial(){
		foreach (string key in currentData.Keys) {

		}
	}

	/// <summary>
	/// Uses the indexer rather than Add, so SpecialItem is created on the first call and
	/// overwritten on later ones.
	/// </summary>
	public void GameOver(){
		currentData ["Health"] = 1000;
		currentData ["AngerLevel"] = 0;
		currentData ["SpecialItem"] = 0;
	}
}
