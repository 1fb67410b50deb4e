/*
 * Shows the lives as five heart Images, with fillAmount 1 for each life held and the first empty
 * heart filled by the regeneration fraction every frame. All of its state is read from
 * LifeManager.instance, and LifeManager calls RefreshView and DecreaseLife after the count
 * changes. Tapping the hearts opens a popup whose Ok action buys a life for 900 coins.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class LifeUIView : MonoBehaviour {

	public Image[] Hearts;

	private bool isopeningotherpopup=false;

	public Text TimerText;

	IEnumerator Start()
	{
		for(int i=0;i<5;i++)
		{
			Hearts[i].fillAmount = 0f;
		}
		// Waits frame by frame until the manager exists before filling one heart per life.
		while(LifeManager.instance==null)
			yield return null;
		for(int i=0;i<LifeManager.instance.currentPlayerLives;i++)
		{
			Hearts[i].fillAmount =1f;
		}

	}

	void Update()
	{
		if(LifeManager.instance!=null && LifeManager.instance.isTimerAvailable())
		{
			// The index equals the lives count, which is the first empty heart; isTimerAvailable
			// keeps it below 5.
			Hearts[LifeManager.instance.currentPlayerLives].fillAmount = LifeManager.instance.getRemainingTimeFraction();
		}
	}

	/// <summary>
	/// Only fills hearts up to the count and does not clear the rest, which is enough after a gain.
	/// </summary>
	public void RefreshView()
	{
		
		for(int i=0;i<LifeManager.instance.currentPlayerLives;i++)
		{
			Hearts[i].fillAmount = 1f;
		}
	}

	public void DecreaseLife()
	{
		// Clears all five hearts before refilling, so the lost heart shows empty.
		for(int i=0;i<5;i++)
		{
			Hearts[i].fillAmount = 0f;
		}
		for(int i=0;i<LifeManager.instance.currentPlayerLives;i++)
		{
			Hearts[i].fillAmount = 1f;
		}
	}

	public void OnHeartspressed()
	{
		if(LifeManager.instance.currentPlayerLives==5)
			 LifeManager.instance.ShowPopupWithSingleOption();
		else
		LifeManager.instance.ShowPopupWithTwoOption(delegate{ 
			
			// Coins are checked when Ok runs, not when the popup opens. In Splash the debit is
			// also written to PlayerPrefs and the home UI. Farm goes through ChangeValue. In other
			// scenes only the in-memory value changes.
			if(PlayerData.instance.currentData["Coin"]>=900)
			{
				
				LifeManager.instance.IncreaseLife();
				if(Application.loadedLevelName ==("Splash"))
				{
				PlayerData.instance.currentData["Coin"] = PlayerData.instance.currentData["Coin"] -900;
				PlayerPrefs.SetInt("Coin",PlayerData.instance.currentData["Coin"]);
				HomeUIManager.instance.UpdateCoins();
				}else
				if(Application.loadedLevelName ==("Farm"))
				{
					PlayerData.instance.ChangeValue("Coin",-900);
				}else
				{
				
				PlayerData.instance.currentData["Coin"] = PlayerData.instance.currentData["Coin"] -900;
				}
		}else
			{
				SceneLoader.instance.ShowPopupWithSingleOptionDelay("Insufficient Coins",0.4f);
			}
			}
			);
	}


}
