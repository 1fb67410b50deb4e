/*
 * Starts the Vungle ad SDK with a single placement and subscribes handlers that log
 * initialization, ad start and ad end details. On request, it plays that placement's ad only when
 * one is available.
 */
using UnityEngine;

public class Vungletest : MonoBehaviour {

	void Start () {
		Vungle.init ("YOUR_VUNGLE_APP_ID", new string[]{ "DEFAULT18592" });

		Vungle.onInitializeEvent += OnVungleInit;
		Vungle.onAdStartedEvent += OnAdStarted;
		Vungle.onAdFinishedEvent += OnAdEnded;
	
	}

	public void ShowAd()
	{
		PrineRiaLog.Log (Vungle.isAdvertAvailable("DEFAULT18592"), null);
		// If no ad is loaded for the placement, the call logs the result and does nothing else.
		if (Vungle.isAdvertAvailable ("DEFAULT18592")) {
			Vungle.playAd("DEFAULT18592");
		} 
	}

	public void OnVungleInit()
	{
		PrineRiaLog.Log ("Vungle initialized", null);
	}
	public void OnAdStarted(string obj)
	{
		PrineRiaLog.Log ("Vungle initialized " + obj, null);
	}
	public void OnAdEnded(string status,AdFinishedEventArgs arg)
	{
		PrineRiaLog.Log ("Vungle initialized " + status, null);

		PrineRiaLog.Log ("Vungle is completed view "+ arg.IsCompletedView, null);
		PrineRiaLog.Log ("Vungle is Time watched view " + arg.TimeWatched.ToString(), null);
		PrineRiaLog.Log ("Vungle is WasCallToActionClicked " + arg.WasCallToActionClicked, null);
	
	}

}
