/*
 * Keeps one lazily created copy of weapon and category status codes, read from PlayerPrefs keys
 * "WS"+index and "WC"+index on first access. Unlocking a category marks it 1 and opens its five
 * weapons at 0. Buying marks one weapon 1. Each change is written straight back to PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
public class WeaponStatusManager
{
	static WeaponStatusManager instance;

	public List<int> weaponStatus; // 0--->Locked but available   1--->Bought    -1--->Not Available
	List<int> weaponCategoryStatus; // 0--->Locked but available   1--->Bought    -1--->Not Available



	/// <summary>
	/// Twenty-five weapons in five categories of five, matching the blocks UnlockWeapons walks.
	/// </summary>
	int weapons=25,weaponCategories=5;
	private WeaponStatusManager()
	{
		InitialiseWeaponStatus ();
	}

	public static WeaponStatusManager Instance
	{
		get{ 
			if(instance==null)
			{
				instance=new WeaponStatusManager();

			}
			return instance;
		}

	}


	void InitialiseWeaponStatus()
	{
		weaponStatus = new List<int>();
		weaponCategoryStatus = new List<int>();

		for( int i=0;i<weaponCategories;i++)
		{
			weaponCategoryStatus.Add(PlayerPrefs.GetInt("WC"+i,0));
		}

		for (int i = 0; i < weapons; i++) {
			weaponStatus.Add (PlayerPrefs.GetInt ("WS" + i, -1) );
		}



	}

	public void UnlockWeapons(int category)
	{
		weaponCategoryStatus [category] = 1;
		PlayerPrefs.SetInt ("WC" + category,1);
		// Category 2 starts at index 10, so weapons 10 to 14 are opened.
		int startIndex = category * 5;
		for (int i = 0; i < 5; i++) {
			weaponStatus [startIndex] = 0;
			PlayerPrefs.SetInt ("WS"+startIndex,weaponStatus [startIndex]);
			startIndex++;
		}
	}

	public void BuyWeapon( int weaponIndex)
	{
		weaponStatus [weaponIndex] = 1;
		PlayerPrefs.SetInt ("WS"+weaponIndex,weaponStatus [weaponIndex]);
	}


		

}
