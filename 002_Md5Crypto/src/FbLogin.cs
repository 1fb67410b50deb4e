/*
 * Wraps Facebook SDK login, logout and a friends lookup behind one scene object, reached through
 * the static instance. Awake starts SDK initialization and a friends fetch. Login asks for read
 * permissions and records the token's user ID in WebServices. SendQuery chains two Graph requests:
 * NameCallBack puts the player first in the parallel friendID and friendName lists, then
 * FriendsCallBack appends each friend and hands both lists to the stored callback once. The loader
 * shown by Login and SendQuery is hidden again from their result callbacks.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class FbLogin : MonoBehaviour 
{
	#region public variables
	/// <summary>
	/// Set only by the first FbLogin to wake; any later one leaves it pointing at the first.
	/// </summary>
	public static FbLogin instance;
	/// <summary>
	/// Parallel with friendName by index: entry 0 is the player, then friends in Graph order, so a
	/// player with two friends gives three entries.
	/// </summary>
	public List<string> friendID = new List<string>();
	public List<string> friendName = new List<string>();
	public string myId;
	#endregion

	#region private variables
	/// <summary>
	/// Kept between the two Graph requests of SendQuery and cleared after its single call in
	/// FriendsCallBack.
	/// </summary>
	Action<List<string>,List<string>>currentCallBack;

	[SerializeField] string testToken = string.Empty;
	#endregion

	public GameObject FbLoginButton;

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}

		if(!FB.IsInitialized)
		{
			//Initialized FB SDK 
			FB.Init(InitCallBack,null,null);
		}

		// Does nothing unless the SDK reports a session at this point; otherwise it fetches
		// friends with a callback that ignores them.
		SendQuery((I,N)=>{});
	}

	/// <summary>
	/// m_Callback is reached only from the login dialog's result; when a session already exists,
	/// the loader is hidden and m_Callback is not called.
	/// </summary>
	public void Login(Action<bool> m_Callback = null)
	{
		SceneLoader.instance.SetLoader (true);

		if (!FB.IsLoggedIn) 
		{
			List<string> perms = new List<string>() {"public_profile", "email","user_friends"};
			FB.LogInWithReadPermissions (perms, 
				(ILoginResult result) => 
				{
					SceneLoader.instance.SetLoader (false);

					// A null Error on a login that was not cancelled counts as success.
					if (result .Error == null && !result.Cancelled)
					{
						PrineRiaLog.Log ("Logged in sucessfully...");
						WebServices.instance.mDebbuger("FB login Execute..! \t and FB LogIn sucessfull...");
						AccessToken token = AccessToken.CurrentAccessToken;
						WebServices.instance.currentUserID = token.UserId;

						// The button label is updated only on the Splash scene, where the button
						// is found by the object name FB.
						if(Application.loadedLevelName == "Splash")
						{
							GameObject.Find ("FB").GetComponentInChildren<Text> ().text = "Logged In";
						}

						if(m_Callback != null )
							m_Callback(true);
					} 
					else 
					{
						PrineRiaLog.Log ("Error @ : " + result.Error);
						SceneLoader.instance.ShowPopupWithSingleOption ("Error logging in..", null);

						if (m_Callback != null)
							m_Callback (false);
					}
				}
			);

		}
		else 
		{
			AccessToken token = AccessToken.CurrentAccessToken;
			WebServices.instance.currentUserID = token.UserId;
			PrineRiaLog.Log(" user allready login.. with this ID : "+ WebServices.instance.currentUserID);
			WebServices.instance.mDebbuger(" user allready login.. with this ID : "+ WebServices.instance.currentUserID);

			if(Application.loadedLevelName == "Splash")
			{
				GameObject.Find ("FB").GetComponentInChildren<Text> ().text = "Logged In";
			}

			SceneLoader.instance.SetLoader (false);
		}
	}

	public void LogOut()
	{
		if (FB.IsLoggedIn) 
		{
			PrineRiaLog.Log (" user FB Logout ");
			FB.LogOut ();

			if(Application.loadedLevelName == "Splash")
			{
				// The FB object is looked up once and cached in FbLoginButton for later calls.
				if(FbLoginButton == null)
				{
					FbLoginButton = GameObject.Find ("FB");
				}

				FbLoginButton.GetComponentInChildren<Text> ().text = "FB login";
			}
		}
	}

	public void SendQuery(Action<List<string>, List<string>> callback = null)
	{
		if(FB.IsLoggedIn)
		{
			PrineRiaLog.Log ("Fetching friends");
			SceneLoader.instance.SetLoader (true);
			// The friends are asked for once the profile is in (NameCallBack). The stored callback
			// fires only from FriendsCallBack, which also hides the loader.
			FB.API("me?fields=name,first_name" , HttpMethod.GET , NameCallBack);

			// A null callback leaves any earlier stored one in place, and this fetch fires that
			// one instead.
			if(callback != null)
			{
				this.currentCallBack = callback;
			}
		}
	}

	void InitCallBack()
	{
		PrineRiaLog.Log ("Fb Inialized");

		if(FB.IsLoggedIn)
		{
			FbLoginButton.GetComponentInChildren<Text> ().text = "Logged In";
		}
	}

	void LoginCallBack(ILoginResult result)
	{
		SceneLoader.instance.SetLoader (false);

		if(result.Error == null)
		{
			PrineRiaLog.Log ("Logged in sucessfully...");
			WebServices.instance.mDebbuger("FB login Execute..! \t and FB LogIn sucessfull...");
			AccessToken token = AccessToken.CurrentAccessToken;
			WebServices.instance.currentUserID = token.UserId;

			if(Application.loadedLevelName == "Splash")
			{
				GameObject.Find("FB").GetComponentInChildren<Text>().text = "Logged In";
			}
		
			SendQuery();
		}
		else
		{
			PrineRiaLog.Log ("Error @ : " + result.Error);
			SceneLoader.instance.ShowPopupWithSingleOption ("Error logging in..", null);
			WebServices.instance.mDebbuger("FB login Execute \n result.Error : "+result.Error);
		}
	}

	void NameCallBack( IGraphResult result)
	{
		IDictionary<string,object> dictionary = result.ResultDictionary;
		// Both lists are reset here, so they hold only this fetch's results, with the player
		// first; FriendsCallBack appends to them.
		myId = dictionary ["id"].ToString ();
		WebServices.instance.currentUserID = myId;
		friendID.Clear ();
		friendName.Clear ();
		friendID.Add (myId);
		friendName.Add (dictionary["name"].ToString());
		FB.API("me/friends" , HttpMethod.GET, FriendsCallBack);
	}

	void FriendsCallBack(IGraphResult result)
	{
		IDictionary<string, object> dic = result.ResultDictionary;
		// Graph results list friends under "data" as dictionaries with "id" and "name"; a failed
		// request has none, and the player alone is handed on.
		List<object> friendList = dic != null && dic.ContainsKey ("data") ? (List<object>)dic ["data"] : new List<object> ();
		PrineRiaLog.Log ("@@@ friends.count : " + friendList.Count);

		foreach(object obj in friendList)
		{
			// Each entry is cast to a dictionary, and its "id" and "name" are read.
			Dictionary<string, object> friend = (Dictionary<string,object>)obj;
			friendID .Add(friend["id"].ToString());
			friendName.Add(friend["name"].ToString());
		}
		SceneLoader.instance.SetLoader (false);

		if(currentCallBack != null)
		{
			currentCallBack (friendID, friendName);
			// Cleared so that a later fetch without a callback does not call this one again.
			currentCallBack = null;
		}


	}

	void getScoreCallBack(IResult result)
	{
		IDictionary<string,object> dict = result.ResultDictionary;
		// Expects each "data" entry to hold a "user" dictionary with id and name, plus a score;
		// each entry becomes one log line.
		List<object> scoreList = (List<object>)dict ["data"];

		foreach(object obj in scoreList)
		{
			Dictionary<string, object> scoreEntry = (Dictionary<string, object>)obj;
			Dictionary<string, object> user =(Dictionary<string, object>)scoreEntry ["user"];
			PrineRiaLog.Log ("UserID : " + user["id"].ToString () +"\t user name : "+user["name"].ToString () +"\t score : "+ scoreEntry["score"].ToString ());
		}
	}
	protected void DebugResult (IDictionary<string,object>Dict)
	{
		// Only the keys are logged, not their values.
		foreach (string key in Dict.Keys)
		{
			PrineRiaLog.Log("GET IDictionary data : "+ key);
		}
	}

	protected void DebugToken(AccessToken tkn)
	{
		PrineRiaLog.Log ("user ID of Current Token : "+ tkn.UserId);

		foreach (string p in tkn.Permissions)
		{
			PrineRiaLog.Log("Request Permission for : "+ p);
		}
	}
}
