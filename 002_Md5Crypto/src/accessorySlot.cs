/*
 * Drives a jacket picker with a record button. Selecting an item button shows that jacket's price
 * and sprite. It then either marks the item as the one stored under the "recorded" PlayerPrefs key
 * or remembers it so OnClikRecord can store it. Recording locks every item button for one second,
 * then restores the label and re-enables them.
 */
using UnityEngine;
using UnityEngine.UI;

public class accessorySlot : MonoBehaviour 
{
	public Sprite emptySP,filledSP;
	public Button recordbutton;
	public string buttonName;
	public Text childRecord;
	GameObject onObject,offObject;
	public Button[] allItems;

	public Image JacketSprite;
	public Text JacketPrice;

	// Use this for initialization
	void Start () 
	{
		childRecord.text = "REC";
		recordbutton.interactable = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void selectItemName(Button button)
	{
		int childID;
		string jacketPrefix = "Jacket";
		// Button names must be plain integers: int.Parse throws otherwise, and the number picks
		// the price, the sprite Jackets/Jacket<n> and the stored id.
		childID = int.Parse (button.name);
		string newName = jacketPrefix + button.name;

		// Jacket1 to Jacket14 cost $500 times the number; any other name leaves the previous price
		// shown.
		if (newName == "Jacket1") {
			JacketPrice.text = "$500";
		} else if (newName == "Jacket2") {
			JacketPrice.text = "$1000";
		} else if (newName == "Jacket3") {
			JacketPrice.text = "$1500";
		} else if (newName == "Jacket4") {
			JacketPrice.text = "$2000";
		} else if (newName == "Jacket5") {
			JacketPrice.text = "$2500";
		} else if (newName == "Jacket6") {
			JacketPrice.text = "$3000";
		} else if (newName == "Jacket7") {
			JacketPrice.text = "$3500";
		} else if (newName == "Jacket8") {
			JacketPrice.text = "$4000";
		} else if (newName == "Jacket9") {
			JacketPrice.text = "$4500";
		} else if (newName == "Jacket10") {
			JacketPrice.text = "$5000";
		} else if (newName == "Jacket11") {
			JacketPrice.text = "$5500";
		} else if (newName == "Jacket12") {
			JacketPrice.text = "$6000";
		} else if (newName == "Jacket13") {
			JacketPrice.text = "$6500";
		} else if (newName == "Jacket14") {
			JacketPrice.text = "$7000";
		}

		JacketSprite.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Jackets" + "/" +newName);

		// PlayerPrefs returns 0 when nothing has been recorded. onObject and offObject must already be
		// set through selectItemOnObj and selectItemOffObj.
		if (PlayerPrefs.GetInt ("recorded") == childID) {
			button.GetComponent<Image> ().sprite = filledSP;
			onObject.SetActive (true);
			offObject.SetActive (false);
			recordbutton.interactable = false;
		} else {
			// Kept for OnClikRecord, which parses it again when saving.
			buttonName = button.name;
			recordbutton.interactable = true;
		}
	}
	public void cancelClick()
	{
		onObject.SetActive (false);
		offObject.SetActive (true);
	}
	public void deleteClick(GameObject parent)
	{
		onObject.SetActive (false);  
		offObject.SetActive (false);   
	}
	public void selectItemOffObj(GameObject objOff)
	{
		offObject = objOff.gameObject;
	}
	public void selectItemOnObj(GameObject objOn)
	{
		onObject = objOn.gameObject;
	}

	public void OnClikRecord()
	{
		childRecord.text = "Recording..";
		recordbutton.interactable = false;
		// resetAgainRecord runs after one second; the record button itself stays disabled until a
		// later selection enables it.
		Invoke ("resetAgainRecord", 1.0f);
		clickAbleFalse();

		PlayerPrefs.SetInt ("recorded", int.Parse(buttonName) );
	}
	void resetAgainRecord()
	{
		childRecord.text = "REC";
		offObject.SetActive (true);
		clickAbleTrue ();
	}

	void clickAbleFalse()
	{
		// Covers every button in allItems, so no item can be selected while a recording is in
		// progress.
		for (int i = 0; i < allItems.Length; i++) {
			allItems [i].interactable = false;
		}
	}
	void clickAbleTrue()
	{
		for (int i = 0; i < allItems.Length; i++) {
			allItems [i].interactable = true;
		}
	}
}
