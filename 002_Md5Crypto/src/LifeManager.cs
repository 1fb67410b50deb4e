/*
 * Tracks a lives count capped at 5 that regains one life for each lifeGenerationTime seconds of
 * real time, both while running and while the app is closed. Awake keeps one persistent copy and
 * credits the time away from the values stored on quit or pause. OnSceneChanged finds or creates a
 * heart panel in certain scenes, which IncreaseLife and DecreaseLife then refresh. The class also
 * runs a popup that sets Time.timeScale to 0 and invokes a stored action on Ok. While an action is
 * stored, the two-option popup's countdown text is refreshed by a realtime coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LifeManager : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake only; other classes reach the manager through this field.
	/// </summary>
	public static LifeManager instance;
	public int currentPlayerLives=5;
	public float lifeGenerationTime = 20f;

	public bool isGodMode = false;
	public LifeUIView currentLifeUIPanel = null;
	public GameObject HeartPanel = null;
	public bool canRevive=true;
	/// <summary>
	/// A static guard, so a duplicate arriving with a later scene is destroyed before it can read
	/// saved values or subscribe to sceneLoaded.
	/// </summary>
	static bool isCreated = false;

	/// <summary>
	/// Seconds accrued toward the next life, saved as elapseTime; Awake reduces it below
	/// lifeGenerationTime and Update resets it when a life is granted.
	/// </summary>
	float mTime;
	void Awake () {
		if(!isCreated)
		{
			DontDestroyOnLoad(this.gameObject);
			isCreated=true;
		}
		else
		{
			Destroy(this.gameObject);
			return;
		}

		if (instance == null)
			instance = this;
		else
			return;

		// A missing save time defaults to now, which adds no offline time. Example: elapseTime 5 s
		// and 47 s closed gives mTime 52. With lifeGenerationTime 20, that adds 2 lives, capped at
		// 5, and the 12 s left count toward the next.
		DateTime lastTime = Convert.ToDateTime(PlayerPrefs.GetString("savetime", DateTime.Now.ToString()));
		TimeSpan timeAway = DateTime.Now.Subtract(lastTime);
		mTime = PlayerPrefs.GetFloat("elapseTime",0f)+ (float)timeAway.TotalSeconds;
		currentPlayerLives = PlayerPrefs.GetInt("lifecount",5);
		currentPlayerLives +=(int) (mTime/lifeGenerationTime);
		mTime %= lifeGenerationTime;
		currentPlayerLives = Mathf.Min(currentPlayerLives,5);

		// Only the surviving instance subscribes, so each later scene load runs OnSceneChanged
		// once.
		SceneManager.sceneLoaded += OnSceneChanged;

	}

	public void OnSceneChanged(Scene scene, LoadSceneMode  mode)
	{
		// Matches names containing Pen_Miss unless they contain tutorial in any case, plus the
		// exact name Farm; for example "Pen_Miss_Tutorial" is skipped.
		if((scene.name.Contains("Pen_Miss") && !scene.name.ToLower().Contains("tutorial" )) || scene.name == "Farm")
		{
			// Reuses a panel already in the scene; otherwise it instantiates the prefab under
			// MobileSingleStickControl at a fixed anchor position and size.
			if(!GameObject.Find("HeartPanel"))
			{
				GameObject mHeartObj = Instantiate(HeartPanel);
				currentLifeUIPanel = mHeartObj.GetComponent<LifeUIView>();
				mHeartObj.transform.parent = GameObject.Find("MobileSingleStickControl").transform;
				mHeartObj.GetComponent<RectTransform>().anchoredPosition = (new Vector3(-276.9f, -50, 0));
				mHeartObj.GetComponent<RectTransform>().sizeDelta = new Vector2(460, 100);
			}
			else
			{
				currentLifeUIPanel = GameObject.Find("HeartPanel").GetComponent<LifeUIView>();
			}
		}
	}


	void Update()
	{
		// Using unscaledDeltaTime keeps the timer running while a popup holds timeScale at 0.
		if(currentPlayerLives < 5)
		{
			mTime+=Time.unscaledDeltaTime;
			if(mTime > lifeGenerationTime)
			{
				// Any time beyond the threshold is dropped, not carried into the next life.
				mTime = 0f;
				currentPlayerLives++;
				AudioController.instance.playSingleAudio(AudioController.instance.HeartRevive);
			}
		}
	}

	/// <summary>
	/// At the cap this sets isGodMode instead of adding a life; with no panel held, it looks one up
	/// by the name HeartPanel.
	/// </summary>
	public void IncreaseLife()
	{
		if(currentPlayerLives<5)
		{
			currentPlayerLives++;
		}
		else
		{
			isGodMode = true;
		}
		if(currentLifeUIPanel!=null)
		{
			currentLifeUIPanel.RefreshView();	
		}
		else
		{
			currentLifeUIPanel = GameObject.Find("HeartPanel").GetComponent<LifeUIView>();
			currentLifeUIPanel.RefreshView();
		}
	}
	public void DecreaseLife()
	{
		currentPlayerLives--;
		// Clamped so repeated losses stop at 0.
		currentPlayerLives = Mathf.Max(0,currentPlayerLives);
		if(currentLifeUIPanel!=null)
		{
			currentLifeUIPanel.DecreaseLife();	
		}
		else
		{
			currentLifeUIPanel = GameObject.Find("HeartPanel").GetComponent<LifeUIView>();
			currentLifeUIPanel.DecreaseLife();
		}
	}



	void OnApplicationQuit()
	{
		// Writes the same three keys Awake reads back, with the time as a local DateTime string.
		PlayerPrefs.SetString("savetime", DateTime.Now.ToString());
		PlayerPrefs.SetFloat("elapseTime", mTime);
		PlayerPrefs.SetInt("lifecount", currentPlayerLives);
	}

	public void OnApplicationPause(bool status)
	{
		PrineRiaLog.LogError(status);
		// Saves only when going into the background; nothing is read back on resume.
		if(status){
		PlayerPrefs.SetString("savetime", DateTime.Now.ToString());
		PlayerPrefs.SetFloat("elapseTime", mTime);
		PlayerPrefs.SetInt("lifecount", currentPlayerLives);
		}
	}



	/// <summary>
	/// Formats the time until the next life as mm:ss; it only makes sense while isTimerAvailable is
	/// true.
	/// </summary>
	public string getRemainingTime()
	{
		float remainingTime = lifeGenerationTime - mTime;
		// Example: 75.4 s remaining gives "01:15".
		int minutes = Mathf.FloorToInt(remainingTime / 60);
		int secs = Mathf.FloorToInt(remainingTime - minutes * 60);
		return (minutes>=10?minutes.ToString():"0"+minutes.ToString())+":"+(secs>=10?secs.ToString():"0"+secs.ToString());
		
	}
	/// <summary>
	/// Progress toward the next life as 0 to 1; for example mTime 5 with 20 gives 0.25.
	/// </summary>
	public float getRemainingTimeFraction(){
		return mTime/lifeGenerationTime;
	}

	public bool isTimerAvailable()
	{
		return currentPlayerLives<5;
	}

	public Text PopupMessage;
	public Text OkPopup;
	public Text CancelButtonText;
	public Text OkSingleText;



	public DOTweenAnimation Popup;
	public DOTweenAnimation popupScaleAnimation;
	/// <summary>
	/// Run by OnOkPressed; while it is non-null, UpdatePopupMessage keeps looping. DisablePopup
	/// clears it.
	/// </summary>
	Action OkButtonAction;



	public GameObject SingleOption;
	public GameObject DoubleOption;

	public void ShowPopupWithSingleOption(Action OkButtonAction = null, string OkText = "")
	{
		Popup.transform.parent.gameObject.SetActive(true);
		Time.timeScale =  0;
		// Cleared before any new action is stored, so Ok cannot run an action left by an earlier
		// popup.
		this.OkButtonAction = null;
		Popup.gameObject.SetActive(true);
		Popup.DOPlayForward();
		SingleOption.SetActive(true);
		DoubleOption.SetActive(false);
		popupScaleAnimation.DOPlayForward();

		PopupMessage.text = "Full of life!!";
		
		if(OkText!=string.Empty)
		OkSingleText.text = OkText;
		else
		OkSingleText.text = "Ok";
		

		if(OkButtonAction!=null)
		{
			this.OkButtonAction = OkButtonAction;
		}

	}


	/// <summary>
	/// Shows the buy-a-life variant; an empty OkText or CancelText falls back to Ok or Cancel.
	/// </summary>
	public void ShowPopupWithTwoOption(Action OkButtonAction = null, string OkText = "", string CancelText="")
	{
		if(Application.loadedLevelName ==("Farm"))
		{
			Popup.transform.parent.gameObject.SetActive(true);
		}
		Time.timeScale =  0;
		Popup.transform.parent.gameObject.SetActive(true);
		Popup.gameObject.SetActive(true);
		Popup.DOPlayForward();
		SingleOption.SetActive(false);
		DoubleOption.SetActive(true);
		popupScaleAnimation.DOPlayForward();

		PopupMessage.text = "Next life in "+getRemainingTime() +"\nDo you want to buy a life in 900 coins?";


		if(OkText!=string.Empty)
		OkPopup.text = OkText;
		else
		OkPopup.text = "Ok";

		if(CancelText!=string.Empty)
		CancelButtonText.text = CancelText;
		else
		CancelButtonText.text ="Cancel";

		if(OkButtonAction!=null)
		{
			this.OkButtonAction = OkButtonAction;
		}

		// If no action is stored, the coroutine ends at once and the text stays fixed.
		StartCoroutine(UpdatePopupMessage());
		
	}

	IEnumerator UpdatePopupMessage()
	{
		while(OkButtonAction!=null)
		{
			// A realtime wait, because timeScale is 0 while the popup is open.
			yield return new WaitForSecondsRealtime(0.5f);
			PopupMessage.text = "Next life in "+getRemainingTime() +"\nDo you want to buy a life in 900 coins?";
		}
	}

	public void OnOkPressed()
	{
		if(OkButtonAction!=null){
			OkButtonAction.Invoke();
		}
		

		Popup.DOPlayBackwards();
		Time.timeScale = 1;
		popupScaleAnimation.DOPlayBackwards();
		// timeScale is restored before this Invoke because Invoke waits in scaled time; at 0 the
		// popup would never be disabled.
		Invoke("DisablePopup",Popup.duration);

	}

	void DisablePopup()
	{
		Popup.gameObject.SetActive(false);
		OkButtonAction = null;
		Popup.transform.parent.gameObject.SetActive(false);
	}

	public void OnCancelPressed()
	{
		// Cancel leaves any stored action in place until DisablePopup clears it, so the countdown
		// keeps updating until then.
		Popup.DOPlayBackwards();
		Time.timeScale =1;
		popupScaleAnimation.DOPlayBackwards();
		Invoke("DisablePopup",Popup.duration);
	}
}
