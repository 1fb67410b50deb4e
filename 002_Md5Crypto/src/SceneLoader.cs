/*
 * Runs one persistent overlay that covers scene loads and screen swaps with a loading animation
 * and shows modal popups. Awake keeps only the first copy alive across scene loads. On every scene
 * load, OnSceneChanged restarts a coroutine that uploads saved progress when Facebook is logged
 * in, and it may force a logout. The LoadScene and LoadObject methods play the cover animation,
 * wait for its duration plus loadingBufferTime, swap the content, and then reverse the animation.
 * The isAnimatingScene and isAnimatingObject flags block overlapping transitions. Popups set
 * Time.timeScale to 0, and the OK and Cancel handlers set it back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using System;
using System.Collections.Generic;



public class SceneLoader : MonoBehaviour
{
		public DOTweenAnimation thisAnimation;
		public DOTweenAnimation loaderAnimation;
		public DOTweenAnimation popupScaleAnimation;

		public DOTweenAnimation loadingRotator;
		public DOTweenAnimation loadingScaler;
		

		public static SceneLoader instance;

		/// <summary>
		/// Extra seconds added to the cover animation's duration before loading starts, and waited
		/// again before the overlay is uncovered; the object-swap coroutines wait half of it.
		/// </summary>
		public float loadingBufferTime;

		/// <summary>
		/// The async operation of the current scene load, kept so the load loop can poll its
		/// progress.
		/// </summary>
		AsyncOperation mOp;


		public DOTweenAnimation Popup;

		public GameObject SingleOption;
		public GameObject DoubleOption;

		public Text PopupMessage;
		public Text OkPopup;
		public Text CancelButtonText;
		public Text OkSingleText;
		/// <summary>
		/// Callback run by OnOkPressed; each Show method clears it first, so a popup opened without
		/// an action never reruns the previous one.
		/// </summary>
		Action OkButtonAction;

		/// <summary>
		/// Static, so it is shared by every SceneLoader instance; once the first instance sets it,
		/// any later copy destroys itself.
		/// </summary>
		static bool isloaded = false;

		/// <summary>
		/// Guards against overlapping transitions: while one is true, the matching Load call
		/// returns without doing anything unless it is forced.
		/// </summary>
		bool isAnimatingObject;
		bool isAnimatingScene;
		Dictionary<int,List<string>> penLeaderboard = new Dictionary<int, List<string>> ();
		/// <summary>
		/// Holds the running upload coroutine so the next scene load can stop it before it starts a
		/// new one.
		/// </summary>
		public IEnumerator sceneChangeRoutine;


		void Awake ()
		{
				if (!isloaded) {
						DontDestroyOnLoad (this.gameObject);
						isloaded = true;
				} else {
						Destroy (this.gameObject);
				}

				if (instance == null)
						instance = this;

				// Forces a garbage collection every 60 seconds, starting 30 seconds after Awake.
				InvokeRepeating ("Releasememory", 30f, 60f);
		}

		void Releasememory ()
		{
				PrineRiaLog.LogError ("Releasing Memory/...");
				System.GC.Collect ();
		}

		/// <summary>
		/// Shows the platform activity indicator until the splash screen and any level load finish,
		/// and subscribes to scene-load events for the object's lifetime.
		/// </summary>
		IEnumerator Start ()
		{
				SceneManager.sceneLoaded += OnSceneChanged;
				Handheld.StartActivityIndicator ();
				while (Application.isShowingSplashScreen || Application.isLoadingLevel) {
						yield return null;
				}
				Handheld.StopActivityIndicator ();
		}

		public void OnSceneChanged (Scene mScene, LoadSceneMode mInfo)
		{
			// LoadScene set the volume to 0, so audio stays muted from the start of a transition
			// until the new scene has loaded.
			AudioListener.volume = 1f;
				if (sceneChangeRoutine != null) {
						StopCoroutine (sceneChangeRoutine);
				}
				WebServices.instance.StopLoadSilentData ();
            
            sceneChangeRoutine = sceneChangeWebService();
				StartCoroutine (sceneChangeRoutine);
		}

		IEnumerator sceneChangeWebService ()
		{
				// Waits one frame after the scene loads before it reads the other managers'
				// singletons.
				yield return null;
				if (FB.IsLoggedIn) {
					WeaponsStatus mWeapons = WeaponsStatus.getInstance ();
					GameData data = new GameData ();
					data.weaponsPurchased = mWeapons.weaponsBought;
					data.weaponsEquipped = mWeapons.weaponsEquipped;
					data.currentAmmo = mWeapons.currentAmmo;
					data.totalCoins = PlayerPrefs.GetInt ("Coin");
					data.accessories = AccessoryStatusManager.Instance.accessoryStatus;
					// Three power-up levels; the third is always 0.
					data.powerUpLevel = new int[]{ PlayerPrefs.GetInt ("SkateLvl"), PlayerPrefs.GetInt ("PlaneLvl"), 0 };
					data.penUnlock = new List<int> ();
					data.penUnlock.Add (PenUnlockingManager.instance.penLevel);
					List<float> penTimes = new List<float> ();
					// Collects 20 best scores from the keys BestScore1 through BestScore20, stored
					// as floats.
					for (int i = 0; i < 20; i++) {
						penTimes.Add (PlayerPrefs.GetInt ("BestScore" + (i + 1)));
					}
					data.penTime = penTimes;
					PrineRiaLog.Log ("Saving local data to server..");
					WebServices.PostServerData (WebServices.instance.currentUserID, WebServices.instance.GetDeviceidentifier (), data, 
						m_Result => {
							PrineRiaLog.Log (m_Result);
                            JSONObject errorCheck = new JSONObject(m_Result);
                            // A server error of "logout" or "logoutnetwork" logs the user out of
                            // Facebook, clears the friend lists and shows a popup; both branches
                            // differ only in the message.
                            if(errorCheck.GetField("error").str == "logout")
                            {
                                FbLogin.instance.LogOut();
                                FbLogin.instance.friendID.Clear();
                                FbLogin.instance.friendName.Clear();
                                PrineRiaLog.Log("Logging out Facebook...");

                                instance.ShowPopupWithSingleOption("You have been logged out from facebook!", () =>
                                {
                                    // DeleteAll must run before the tutorial keys are written, so
                                    // those keys are the only values that survive the wipe;
                                    // LoadScene only starts a coroutine, so these writes happen
                                    // before the Splash scene loads.
                                    PlayerPrefs.DeleteAll();
                                    HomeViewController.currentEnabledScreen = HomeViewController.HomeViewScreen.Home;
                                    instance.LoadScene("Splash", true);
                                    PlayerPrefs.SetInt("TutorialState", 12);
                                    PlayerPrefs.SetInt("farmviewtutorial", 1);
                                    PlayerPrefs.SetString("WeaponTutorial", "yes");
                                    PlayerPrefs.SetInt("PenTutorial", 1);
                                    PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                                    PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                                });
                            }
                            if(errorCheck.GetField("error").str == "logoutnetwork")
                            {
                                FbLogin.instance.LogOut();
                                FbLogin.instance.friendID.Clear();
                                FbLogin.instance.friendName.Clear();
                                PrineRiaLog.Log("Logging out Facebook...");
                                instance.ShowPopupWithSingleOption("Logged out due to no connectivity!", () =>
                                {
                                    PlayerPrefs.DeleteAll();
                                    HomeViewController.currentEnabledScreen = HomeViewController.HomeViewScreen.Home;
                                    instance.LoadScene("Splash", true);
                                    PlayerPrefs.SetInt("TutorialState", 12);
                                    PlayerPrefs.SetInt("farmviewtutorial", 1);
                                    PlayerPrefs.SetString("WeaponTutorial", "yes");
                                    PlayerPrefs.SetInt("PenTutorial", 1);
                                    PlayerPrefs.SetInt("HIDEOUTTUTORIAL", 1);
                                    PlayerPrefs.SetInt("FRONTHITTUTORIAL", 1);
                                });
                            }
						}, true);
				}
		}

		public void ShowPopupWithSingleOption (string Message, Action OkButtonAction = null, string OkText = "")
		{
				// Cancels a hide still pending from an earlier OK press, so a popup opened from
				// inside an OK callback is not closed right after it appears.
				CancelInvoke ("DisablePopup");
				gameObject.SetActive (true);
				// Pauses scaled time while the popup is open; OnOkPressed and OnCancelPressed set
				// it back to 1.
				Time.timeScale = 0;
				this.OkButtonAction = null;
				Popup.gameObject.SetActive (true);
				Popup.DOPlayForward ();
				SingleOption.SetActive (true);
				DoubleOption.SetActive (false);
				popupScaleAnimation.DOPlayForward ();
				PopupMessage.text = Message;

				if (OkText != string.Empty) {
						OkSingleText.text = OkText;
				} else {
						OkSingleText.text = "Ok";
				}

				if (OkButtonAction != null)
						this.OkButtonAction = OkButtonAction;
				
		}

        /// <summary>
        /// Same as ShowPopupWithSingleOption but leaves Time.timeScale untouched, although pressing
        /// OK still sets it to 1.
        /// </summary>
        public void ShowPopupWithSingleOptionIgnoringTimescale(string Message, Action OkButtonAction = null, string OkText = "")
        {
            CancelInvoke("DisablePopup");
            gameObject.SetActive(true);
            this.OkButtonAction = null;
            Popup.gameObject.SetActive(true);
            Popup.DOPlayForward();
            SingleOption.SetActive(true);
            DoubleOption.SetActive(false);
            popupScaleAnimation.DOPlayForward();
            PopupMessage.text = Message;

            if (OkText != string.Empty)
            {
                OkSingleText.text = OkText;
            }
            else
            {
                OkSingleText.text = "Ok";
            }

            if (OkButtonAction != null)
                this.OkButtonAction = OkButtonAction;

        }

	public void ShowPopupWithSingleOptionDelay (string Message,float mTime, Action OkButtonAction = null, string OkText = "")
	{
		gameObject.SetActive (true);
		StartCoroutine(ShowPopupWithDelay(Message,mTime,OkButtonAction,OkText));
	}

	IEnumerator ShowPopupWithDelay(string Message,float mTime, Action OkButtonAction = null, string OkText = "")
	{
		// Uses realtime so the delay still elapses when timeScale is already 0.
		yield return new WaitForSecondsRealtime (mTime);
		gameObject.SetActive (true);
		Time.timeScale = 0;
		this.OkButtonAction = null;
		Popup.gameObject.SetActive (true);
		Popup.DOPlayForward ();
		SingleOption.SetActive (true);
		DoubleOption.SetActive (false);
		popupScaleAnimation.DOPlayForward ();
		PopupMessage.text = Message;

		if (OkText != string.Empty) {
			OkSingleText.text = OkText;
		} else {
			OkSingleText.text = "Ok";
		}

		if (OkButtonAction != null)
			this.OkButtonAction = OkButtonAction;
	}

		/// <summary>
		/// Shows the two-button layout; Cancel runs no callback, and empty texts default to "Ok"
		/// and "Cancel".
		/// </summary>
		public void ShowPopupWithTwoOption (string Message, Action OkButtonAction = null, string OkText = "", string CancelText = "")
		{
				gameObject.SetActive (true);
				Time.timeScale = 0;
				this.OkButtonAction = null;
				Popup.gameObject.SetActive (true);
				Popup.DOPlayForward ();
				SingleOption.SetActive (false);
				DoubleOption.SetActive (true);
				popupScaleAnimation.DOPlayForward ();
				PopupMessage.text = Message;

				if (OkText != string.Empty) {
						OkPopup.text = OkText;
				} else {
						OkPopup.text = "Ok";
				}

				if (CancelText != string.Empty) {
						CancelButtonText.text = CancelText;
				} else {
						CancelButtonText.text = "Cancel";
				}


				if (OkButtonAction != null)
						this.OkButtonAction = OkButtonAction;
		}

		/// <summary>
		/// Starts the hide before running the callback. The callback may open another popup, which
		/// cancels this pending DisablePopup, or it may start a scene load.
		/// </summary>
		public void OnOkPressed ()
		{
				Time.timeScale = 1;
				Popup.DOPlayBackwards ();
				popupScaleAnimation.DOPlayBackwards ();
				// Invoke uses scaled time, which the line above has just set to 1, so the hide
				// happens after Popup.duration seconds.
				Invoke ("DisablePopup", Popup.duration);
				if (OkButtonAction != null)
						OkButtonAction ();
		}

		void DisablePopup ()
		{
				Popup.gameObject.SetActive (false);
				// Keeps the overlay active during a scene transition so the loading cover stays
				// visible.
				if (!isAnimatingScene) {
						gameObject.SetActive (false);
				}
		}

		public void OnCancelPressed ()
		{
				Time.timeScale = 1;
				Popup.DOPlayBackwards ();
				popupScaleAnimation.DOPlayBackwards ();
				Invoke ("DisablePopup", Popup.duration);
		}

		/// <summary>
		/// Blocks input behind the overlay while the loader is visible and lets it through when
		/// hidden.
		/// </summary>
		public void SetLoader (bool isVisible)
		{
				gameObject.SetActive (true);
				thisAnimation.GetComponent<CanvasGroup> ().blocksRaycasts = isVisible;
				if (isVisible) {
						loaderAnimation.DOPlayForward ();
				} else {
						loaderAnimation.DOPlayBackwards ();
				}
		}

		public void LoadScene (string sceneName, bool forceLoad = false)
		{
				PrineRiaLog.Log ("Started loading scene... force is " + forceLoad);
				// Forcing clears the guard, so a new load starts even while another transition is
				// running.
				if (forceLoad == true) {
						isAnimatingScene = false;
				}
				if (isAnimatingScene)
						return;

				PrineRiaLog.Log ("isanimatingscne " + isAnimatingScene);
				if (AudioController.instance != null) {
						AudioController.instance.ClearAudioSources ();
				}
				// Mutes audio until OnSceneChanged sets the volume back to 1 after the load.
				AudioListener.volume = 0;
				gameObject.SetActive (true);
				isAnimatingScene = true;
				thisAnimation.GetComponent<CanvasGroup> ().blocksRaycasts = true;
				thisAnimation.DOPlayForward ();
				loadingScaler.DOPlayForward ();
				loadingRotator.DOPlayForward ();
				PrineRiaLog.Log ("Calling coroutine...");
				// The load starts only after the cover has finished; for example, a 0.5 s
				// animation and a 1 s buffer mean loading begins 1.5 s after the call.
				StartCoroutine (LoadSceneWithDelay (sceneName, thisAnimation.duration + loadingBufferTime));
		}

		/// <summary>
		/// Has no force option; Callback runs after the overlay has faded out and must not be null.
		/// </summary>
		public void LoadScene (string sceneName, Action Callback)
		{

				if (isAnimatingScene)
						return;
				AudioListener.volume = 0;
				PrineRiaLog.Log ("isanimatingscne " + isAnimatingScene);
				if (AudioController.instance != null) {
						AudioController.instance.ClearAudioSources ();
				}
				gameObject.SetActive (true);
				isAnimatingScene = true;
				thisAnimation.GetComponent<CanvasGroup> ().blocksRaycasts = true;
				thisAnimation.DOPlayForward ();
				loadingScaler.DOPlayForward ();
				loadingRotator.DOPlayForward ();
				PrineRiaLog.Log ("Calling coroutine...");
				StartCoroutine (LoadSceneWithDelay (sceneName, thisAnimation.duration + loadingBufferTime, Callback));
		}

		public void LoadObject (GameObject obj, GameObject prevObj, Action Callback = null, bool force = false)
		{
				if (force) {
						isAnimatingObject = false;
				}
				if (isAnimatingObject)
						return;
				gameObject.SetActive (true);
				isAnimatingObject = true;
				thisAnimation.GetComponent<CanvasGroup> ().blocksRaycasts = true;
				thisAnimation.DOPlayForward ();
		loadingScaler.DOPlayForward ();
		loadingRotator.DOPlayForward ();
				PrineRiaLog.Log ("Called");

				// The swap is delayed, but the screen record below updates at once. It changes
				// only in the Splash scene and only for objects named Splash, Home or Map.
				StartCoroutine (LoadObjWithDelay (obj, prevObj, thisAnimation.duration + loadingBufferTime, Callback));

		if (Application.loadedLevelName == "Splash") {
			switch (obj.name) {
			case "Splash":
				HomeViewController.currentEnabledScreen = HomeViewController.HomeViewScreen.Splash;
				break;
			case "Home":
				HomeViewController.currentEnabledScreen = HomeViewController.HomeViewScreen.Home;
				break;
			case "Map":
				HomeViewController.currentEnabledScreen = HomeViewController.HomeViewScreen.Map;
				break;
			}
		}
	}

		public void LoadInternalObject (GameObject obj, bool visible)
		{
				if (isAnimatingObject)
						return;
				gameObject.SetActive (true);
				isAnimatingObject = true;
								
				thisAnimation.GetComponent<CanvasGroup> ().blocksRaycasts = true;
				thisAnimation.DOPlayForward ();
		loadingScaler.DOPlayForward ();
		loadingRotator.DOPlayForward ();
				PrineRiaLog.Log ("Called");
				StartCoroutine (LoadInternalObjWithDelay (obj, visible, thisAnimation.duration + loadingBufferTime));
		}

	/// <summary>
	/// The scene is loaded with activation held back until loading reaches 0.9. The overlay then
	/// stays on for one more buffer period before it fades. It deactivates only if time is running,
	/// so the overlay stays up while a popup has paused the game.
	/// </summary>
	IEnumerator LoadSceneWithDelay (string sceneName, float mTime)
	{
		PrineRiaLog.LogError (" Stating async loading... scene loading time " + mTime);
		if(Application.loadedLevelName == "Farm")
		{
			// The Farm scene's manager is put into the Paused state before that scene is unloaded.
			FarmModeManager.instance.ChangeState(GameState.Paused);
		}
		Scene oldScene = SceneManager.GetActiveScene();
		Scene newScene = SceneManager.GetSceneByName(sceneName);
		Camera oldCamera = Camera.main;
		yield return new WaitForSecondsRealtime (mTime);
		mOp = SceneManager.LoadSceneAsync (sceneName);
		// Unity holds an async load at progress 0.9 while activation is off; the loop below turns
		// activation on when that value is reached, and the load then completes.
		mOp.allowSceneActivation = false;
		PrineRiaLog.LogError ("Started syncing...");
		
		while (!mOp.isDone) {
			if (mOp.progress == 0.9f) {
				mOp.allowSceneActivation = true;
			}

            yield return null;
		}
	
		yield return new WaitForSecondsRealtime (loadingBufferTime);
		
		thisAnimation.DOPlayBackwards ();
		loadingScaler.DOPlayBackwards ();
		loadingRotator.DOPlayBackwards ();
		// The scene guard is cleared when the fade-out starts, not when it ends.
		isAnimatingScene = false;
		thisAnimation.GetComponent<CanvasGroup> ().blocksRaycasts = false;
		yield return new WaitForSecondsRealtime (thisAnimation.duration);
		PrineRiaLog.LogError ("Completed loading scene");

		// A popup sets timeScale to 0, so the overlay stays active and that popup stays visible.
		if (Time.timeScale > 0.5f) {
			gameObject.SetActive (false);


		}
	}

		IEnumerator LoadSceneWithDelay (string sceneName, float mTime, Action Callback)
		{
				PrineRiaLog.LogError (" Stating async loading... scene loading time " + mTime);
				if(Application.loadedLevelName == "Farm")
				{
					FarmModeManager.instance.ChangeState(GameState.Paused);
				}
				yield return new WaitForSecondsRealtime (mTime);
				mOp = SceneManager.LoadSceneAsync (sceneName);
				PrineRiaLog.LogError ("Started syncing...");

				// Waits for the load to reach full progress and for Unity to stop reporting a
				// level load before the buffer and fade.
				while (mOp.progress < 1) {
						yield return null;
				}
				while(Application.isLoadingLevel)
				{
					yield return null;
				}
				yield return new WaitForSecondsRealtime (loadingBufferTime);

				thisAnimation.DOPlayBackwards ();
				loadingScaler.DOPlayBackwards ();
				loadingRotator.DOPlayBackwards ();
				isAnimatingScene = false;
				thisAnimation.GetComponent<CanvasGroup> ().blocksRaycasts = false;
				yield return new WaitForSecondsRealtime (thisAnimation.duration);
				PrineRiaLog.LogError ("Completed loading scene");

				if (Time.timeScale > 0.5f) {
						gameObject.SetActive (false);
					
			
				}
				Callback ();
		}

		/// <summary>
		/// Activates obj and deactivates prevObj behind the cover, runs Callback after half the
		/// buffer (for example, 0.5 s for a 1 s buffer), then fades out. The first two waits use
		/// scaled time, so they do not advance while timeScale is 0. The guard is cleared only
		/// after the fade has finished.
		/// </summary>
		IEnumerator LoadObjWithDelay (GameObject obj, GameObject prevObj, float mTime, Action Callback = null)
		{
				yield return new WaitForSeconds (mTime);
				obj.SetActive (true);
				prevObj.SetActive (false);
				yield return new WaitForSeconds (loadingBufferTime / 2);
				if (Callback != null)
						Callback ();
				thisAnimation.DOPlayBackwards ();
				loadingScaler.DOPlayBackwards ();
				loadingRotator.DOPlayBackwards ();
				thisAnimation.GetComponent<CanvasGroup> ().blocksRaycasts = false;
				yield return new WaitForSecondsRealtime (thisAnimation.duration);
				PrineRiaLog.Log ("1");
				if (Time.timeScale > 0.5f) {
						gameObject.SetActive (false);

						
				}
				isAnimatingObject = false;
		}

	IEnumerator LoadInternalObjWithDelay (GameObject obj, bool visible, float mTime)
	{
		yield return new WaitForSeconds (mTime);
		obj.SetActive (visible);
		yield return new WaitForSeconds (loadingBufferTime / 2);
		// Unlike LoadObjWithDelay, the guard is cleared before the fade-out, so a new object
		// transition can start while this one is still fading.
		isAnimatingObject = false;
		thisAnimation.DOPlayBackwards ();
		loadingScaler.DOPlayBackwards ();
		loadingRotator.DOPlayBackwards ();
		thisAnimation.GetComponent<CanvasGroup> ().blocksRaycasts = false;
		yield return new WaitForSecondsRealtime (thisAnimation.duration);
		PrineRiaLog.Log ("1");
		if (Time.timeScale > 0.5f) {
			gameObject.SetActive (false);
		}
	}
}
