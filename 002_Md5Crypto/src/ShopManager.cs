/*
 * Applies store purchase results. Coin packs add to the coin balance and show a confirmation popup
 * through SceneLoader. Pen purchases pass a zero-based pen index to PenUnlockingManager.
 * IncrementCoins reads the balance from PlayerData, writes the new total both there and to
 * PlayerPrefs, then refreshes the coin display of whichever scene is loaded.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;	
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
	public static ShopManager instance;
	[SerializeField]
	MainScreenManager mainScreen;

	[SerializeField]
	public int coins;

	public Text coinsText;

	void Start ()
	{
		// The instance is assigned in Start, not Awake, so other scripts cannot reach it before
		// this object's Start has run.
		instance = this;
		UnityPurchasing.ClearTransactionLog ();
	}
	void OnDisable ()
	{
		
	}

	/// <summary>
	/// The balance is read from PlayerData, not from this field, so the field's serialized value is
	/// overwritten; for example, 1200 plus a 5000 pack stores 6200 in both places.
	/// </summary>
	public void IncrementCoins (int value)
	{
		coins = PlayerData.instance.currentData ["Coin"];

		coins += value;

		PlayerPrefs.SetInt ("Coin", coins);
		PlayerData.instance.currentData ["Coin"] = coins;
		// Only the Splash and Main scenes get a refreshed coin display; in any other scene, only
		// the stored value changes.
		if (Application.loadedLevelName == "Splash") {
			HomeUIManager.instance.UpdateCoins ();
		} else if (Application.loadedLevelName == "Main") {
			coinsText.text = PlayerData.instance.currentData ["Coin"].ToString ();
		}
	}

	public void On5000CoinsSuccess ()
	{
		IncrementCoins (5000);
		SceneLoader.instance.ShowPopupWithSingleOption ("Successfully Purchased 5000 Coins!");
	}

	public void On20000CoinsSuccess ()
	{
		IncrementCoins (20000);
		SceneLoader.instance.ShowPopupWithSingleOption ("Successfully Purchased 20000 Coins!");
	}

	public void On50000CoinsSuccess ()
	{
		IncrementCoins (50000);
		SceneLoader.instance.ShowPopupWithSingleOption ("Successfully Purchased 50000 Coins!");
	}

	public void On100000CoinsSuccess ()
	{
		IncrementCoins (100000);
		SceneLoader.instance.ShowPopupWithSingleOption ("Successfully Purchased 100000 Coins!");
	}

	public void OnFailedPurchase ()
	{
		SceneLoader.instance.ShowPopupWithSingleOption ("Purchase failed!");
	}

	/// <summary>
	/// Each OnPenNUnlock handler passes N - 1, so pen 1 maps to index 0 and pen 20 maps to index
	/// 19.
	/// </summary>
	public void OnPen1Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (0);
	}

	public void OnPen2Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (1);
	}

	public void OnPen3Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (2);
	}

	public void OnPen4Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (3);
	}

	public void OnPen5Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (4);
	}

	public void OnPen6Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (5);
	}

	public void OnPen7Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (6);
	}

	public void OnPen8Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (7);
	}

	public void OnPen9Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (8);
	}

	public void OnPen10Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (9);
	}

	public void OnPen11Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (10);
	}

	public void OnPen12Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (11);
	}

	public void OnPen13Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (12);
	}

	public void OnPen14Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (13);
	}

	public void OnPen15Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (14);
	}

	public void OnPen16Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (15);
	}

	public void OnPen17Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (16);
	}

	public void OnPen18Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (17);
	}

	public void OnPen19Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (18);
	}

	public void OnPen20Unlock ()
	{
		PenUnlockingManager.instance.CheckForUnlock (19);
	}

	public void OnPenUnlocked (Product purchasedProduct)
	{
		Debug.Log ("purchasedProduct.definition.id = " + purchasedProduct.definition.id);
		// For matching product ids, the text after the first 28 characters is parsed as a
		// one-based pen number. For example, a suffix of "7" unlocks index 6. A suffix that does
		// not parse leaves pen at 0, so the index passed is -1.
		if (purchasedProduct.definition.id.Contains ("com.prineria.objectivesclear")) {
			int pen = -1;
			if (purchasedProduct.definition.id.Length > 28) {
				string mPen = purchasedProduct.definition.id.Substring (28);
				Int32.TryParse (mPen, out pen);
				PenUnlockingManager.instance.CheckForUnlock (pen - 1);
			}
		}
	}
}
