/*
 * Button handlers for game menus, where each public method shows, hides or flips panels assigned
 * in the Inspector. Toggles read activeInHierarchy, so a panel under an inactive parent reads as
 * off and gets switched on. Mode switches keep the farm and pen mode panels exclusive. Purchase
 * handlers hide their completion panel before toggling the purchase panel, so a reopened panel
 * starts without it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIscript_1 : MonoBehaviour {

	public GameObject PausePanel, PausePanel_PenMode, WeaponPanel, penMode, farmMode,WeaponPanel_P, AccessoriesPanel_P, 
	RecPanel_P, PurchasePanel_Items, PurchaseCompletePabel,RecordingList,SkatePurchasePanel,JetPurchasePanel,SkatePurchaseComplete
	, JetPurchaseComplete,RecorWeaponScreen ;

	public Text audioSelTxt;
	public GameObject MapScreen; 

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void ResumeGameButt()
	{
		PausePanel.SetActive(!PausePanel.activeInHierarchy);
	}

	/// <summary>
	/// Only the weapon panel is flipped, while both mode panels and both pause panels are turned
	/// off whatever their state.
	/// </summary>
	public void EndGameButt()
	{
		WeaponPanel.SetActive(!WeaponPanel.activeInHierarchy);
		penMode.SetActive (false);
		PausePanel.SetActive (false);
		farmMode.SetActive (false);
		PausePanel_PenMode.SetActive (false);
	}

	/// <summary>
	/// Leaves the farm mode view open on its weapon tab, with the accessories and recording tabs
	/// closed.
	/// </summary>
	public void PlayfarmMode()
	{
		WeaponPanel.SetActive (false);
		WeaponPanel_P.SetActive (true);
		AccessoriesPanel_P.SetActive (false);
		RecPanel_P.SetActive (false);
		penMode.SetActive (false);
		PausePanel.SetActive (false);
		farmMode.SetActive (true);
		PausePanel.SetActive (false);
		PausePanel_PenMode.SetActive (false);
	}

	public void purchasePanel()
	{
		PurchaseCompletePabel.SetActive (false);
		PurchasePanel_Items.SetActive(!PurchasePanel_Items.activeInHierarchy);
	}

	public void PurchaseCompletePanel()
	{
		PurchaseCompletePabel.SetActive (true);
	}

	public void CallrecPanel()
	{
		RecordingList.SetActive (true);
	}

   // Purchase Panel  View 
	public void SkatePurchase()
	{
		SkatePurchaseComplete.SetActive (false);
		SkatePurchasePanel.SetActive(!SkatePurchasePanel.activeInHierarchy);
	}

	public void SkatePurchasComplete()
	{
		SkatePurchaseComplete.SetActive (true);
	}

	public void jetPurchase()
	{
		JetPurchaseComplete.SetActive (false);
		JetPurchasePanel.SetActive(!JetPurchasePanel.activeInHierarchy);
	}

	public void JetPurchasComplete()
	{
		JetPurchaseComplete.SetActive (true);
	}

	public void ShowRecording()
	{
		RecorWeaponScreen.SetActive(!RecorWeaponScreen.activeInHierarchy);
	}


	public void Audiosel(Button butt)
	{
		// Uses the clicked button's GameObject name, so a button named Rain sets the label to
		// "Rain Selected".
		string buttonName = butt.name;
		audioSelTxt.text = buttonName + " Selected";
	}

	public void Mapscreen()
	{
		MapScreen.SetActive (!MapScreen.activeInHierarchy);
	}


	public void FarmToPenMode()
	{
		farmMode.SetActive(false);
		penMode.SetActive (true);
	}

	public void PenToFarmMode()
	{
		farmMode.SetActive(true);
		penMode.SetActive (false);

	}
}
