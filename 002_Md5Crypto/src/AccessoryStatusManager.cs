/*
 * Holds one lazily created, shared list of owned flags for 16 accessories, each loaded from
 * PlayerPrefs key "AS" plus its index with default 0; BuyAccessory sets a flag to 1 and saves it
 * under that key.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccessoryStatusManager  {

	private static AccessoryStatusManager instance;
	public List<int> accessoryStatus;
	int accessories=16;



	private AccessoryStatusManager()
	{
		InitialiseAccessoryStatus();
	}



	public static AccessoryStatusManager Instance {



		get{
			if(instance==null){
				instance = new AccessoryStatusManager();
			}
			return instance;
		}

	}

	void InitialiseAccessoryStatus(){
		accessoryStatus = new List<int>();
		for(int i=0;i<accessories;i++){
			accessoryStatus.Add(PlayerPrefs.GetInt("AS"+i.ToString(),0));
		}
	}


	public void BuyAccessory(int value){
		accessoryStatus[value]=1;
		PlayerPrefs.SetInt("AS"+value.ToString(),accessoryStatus[value]);
	}

}
