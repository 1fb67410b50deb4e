/*
 * Drives a weapon-selection screen. The up and down arrow handlers step a counter for the current
 * category, then GunDamagaRange reads that counter and writes a price string and two bar fill
 * amounts into the UI held by weaponSelection.insweapSel. CateName picks which of the five
 * counters the arrows move, and each category keeps its own counter, so every category remembers
 * its own position. Awake publishes a static insGun reference so other scripts can reach this
 * component. The counters start at 1, and only values 1 through 5 map to displayed values.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunSelArrow : MonoBehaviour
{
	
	public Button Cat1_UpButton;
	public Button Cat1_DownButton;
	public Button Cat2_UpButton;
	public Button Cat2_DownButton;
	public Button Cat3_UpButton;
	public Button Cat3_DownButton;
	public Button Cat4_UpButton;
	public Button Cat4_DownButton;
	public Button Cat5_UpButton;
	public Button Cat5_DownButton;
	public GameObject Cat1_GO;
	public GameObject Cat2_GO;
	public GameObject Cat3_GO;
	public GameObject Cat4_GO;
	public GameObject Cat5_GO;
	public string CateName;

	/// <summary>
	/// Set in Awake. If more than one GunSelArrow is in the scene, the last one to wake holds the
	/// reference.
	/// </summary>
	public static GunSelArrow insGun;
	/// <summary>
	/// One counter per category, holding the 1-based position within that category. GunDamagaRange
	/// reads only the counter that matches CateName.
	/// </summary>
	public int counterCat1=1;
	public int counterCat2=1;
	public int counterCat3=1;
	public int counterCat4=1;
	public int counterCat5=1;
	void Awake()
	{
		// Assigned in Awake rather than Start, so other scripts' Start methods can already find
		// the instance.
		insGun = this;
	}

	// Use this for initialization
	void Start ()
	{
		// Start runs after Awake and resets the category to Category1 with every counter at 1. It
		// does not call GunDamagaRange, so the price and bars keep whatever they showed until the
		// first arrow press.
		CateName="Category1";
		counterCat1 =1;
		counterCat2 =1;
		counterCat3 =1;
		counterCat4 =1;
		counterCat5 =1;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Raises the current category's counter by one and refreshes the display. There is no upper
	/// bound: from 5 a press moves the counter to 6, which GunDamagaRange matches to no entry. The
	/// screen then keeps the values for 5, and ArrowDown must first bring the counter back to 5
	/// before anything changes.
	/// </summary>
	public void ArrowUp()
	{
		// The checks are independent ifs, but CateName can equal only one of the five strings, so
		// at most one counter moves. An unrecognized name moves none, and the following refresh
		// writes nothing.
		if(CateName== "Category1"){
			counterCat1++;
		}
		if(CateName== "Category2"){
			++counterCat2;
		}
		if(CateName== "Category3"){
			++counterCat3;
		}
		if(CateName== "Category4"){
			++counterCat4;
		}
		if(CateName== "Category5"){
			++counterCat5;
		}

		GunDamagaRange();


	}
	/// <summary>
	/// Mirror of ArrowUp with no lower bound. Going below 1 leaves the display unchanged until the
	/// counter climbs back to 1.
	/// </summary>
	public void ArrowDown()
	{
		if(CateName== "Category1"){
			--counterCat1;
		}
		if(CateName== "Category2"){
			--counterCat2;
		}
		if(CateName== "Category3"){
			--counterCat3;
		}
		if(CateName== "Category4"){
			--counterCat4;
		}
		if(CateName== "Category5"){
			--counterCat5;
		}
		GunDamagaRange();
	}

	/// <summary>
	/// Table lookup keyed by CateName and that category's counter, where each of the 25 pairs
	/// writes a price label and two fill amounts. weaponSelection.insweapSel must already be
	/// assigned, and its damageBar and rangeBar must carry an Image component, or setting
	/// fillAmount throws.
	/// </summary>
	public void GunDamagaRange()
	{

		if(CateName == "Category1")
		{
			// Example: with CateName at Category1 and counterCat1 at 3 after two ArrowUp presses
			// from 1, the price reads $540, damage fill 0.4 and range fill 0.5.
			if(counterCat1==1)
			{
				weaponSelection.insweapSel.GunPrice.text="$500";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.2f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.3f;
			}
			else if(counterCat1 ==2)
			{
				weaponSelection.insweapSel.GunPrice.text="$520";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.3f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.4f;
			}
			else if(counterCat1 ==3)
			{
				weaponSelection.insweapSel.GunPrice.text="$540";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.4f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.5f;
			}
			else if(counterCat1 ==4)
			{
				weaponSelection.insweapSel.GunPrice.text="$560";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.5f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.6f;
			}
			else if(counterCat1 ==5)
			{
				weaponSelection.insweapSel.GunPrice.text="$580";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.6f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.7f;
			}
		}
		// In Category2 the price rises by 100 per step, from $1000 at 1 to $1400 at 5. Damage and
		// range follow no fixed step, for example 0.5 and 0.6 at 2 but 0.7 and 0.8 at 3.
		if(CateName =="Category2")
		{
			if(counterCat2==1)
			{
				weaponSelection.insweapSel.GunPrice.text="$1000";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.4f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.5f;
			}
			else if(counterCat2 ==2)
			{
				weaponSelection.insweapSel.GunPrice.text="$1100";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.5f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.6f;
			}
			else if(counterCat2 ==3)
			{
				weaponSelection.insweapSel.GunPrice.text="$1200";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.7f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.8f;
			}
			else if(counterCat2 ==4)
			{
				weaponSelection.insweapSel.GunPrice.text="$1300";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.9f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.8f;
			}
			else if(counterCat2 ==5)
			{
				weaponSelection.insweapSel.GunPrice.text="$1400";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.9f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.9f;
			}
		}
		// From here on the bars do not rise with the counter. The values are fixed per position,
		// such as range 0.6 at 1 falling to 0.3 at 2, so a change means editing that entry itself.
		if(CateName =="Category3")
		{
			if(counterCat3==1)
			{
				weaponSelection.insweapSel.GunPrice.text="$1500";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.4f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.6f;
			}
			else if(counterCat3 ==2)
			{
				weaponSelection.insweapSel.GunPrice.text="$1520";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.7f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.3f;
			}
			else if(counterCat3 ==3)
			{
				weaponSelection.insweapSel.GunPrice.text="$1540";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.8f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.6f;
			}
			else if(counterCat3 ==4)
			{
				weaponSelection.insweapSel.GunPrice.text="$1560";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.7f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.8f;
			}
			else if(counterCat3 ==5)
			{
				weaponSelection.insweapSel.GunPrice.text="$1580";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.5f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.3f;
			}
		}
		// Category4 prices step by 100, from $2000 to $2400, while fill values jump between
		// positions, for instance damage 0.6 at 2 and 0.2 at 3.
		if(CateName =="Category4")
		{
			if(counterCat4==1)
			{
				weaponSelection.insweapSel.GunPrice.text="$2000";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.3f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.4f;
			}
			else if(counterCat4 ==2)
			{
				weaponSelection.insweapSel.GunPrice.text="$2100";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.6f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.8f;
			}
			else if(counterCat4 ==3)
			{
				weaponSelection.insweapSel.GunPrice.text="$2200";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.2f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.3f;
			}
			else if(counterCat4 ==4)
			{
				weaponSelection.insweapSel.GunPrice.text="$2300";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.8f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.4f;
			}
			else if(counterCat4 ==5)
			{
				weaponSelection.insweapSel.GunPrice.text="$2400";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.3f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.5f;
			}

		}
		// Category5 prices step by 20 from $2500. Here, as in every category, a counter outside 1
		// to 5 writes nothing.
		if(CateName =="Category5")
		{
			if(counterCat5==1)
			{
				weaponSelection.insweapSel.GunPrice.text="$2500";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.7f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.8f;
			}
			else if(counterCat5 ==2)
			{
				weaponSelection.insweapSel.GunPrice.text="$2520";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.3f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.2f;
			}
			else if(counterCat5 ==3)
			{
				weaponSelection.insweapSel.GunPrice.text="$2540";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.4f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.6f;
			}
			else if(counterCat5 ==4)
			{
				weaponSelection.insweapSel.GunPrice.text="$2560";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.5f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.7f;
			}
			else if(counterCat5 ==5)
			{
				weaponSelection.insweapSel.GunPrice.text="$2580";
				weaponSelection.insweapSel.damageBar.GetComponent<Image>().fillAmount = 0.8f;
				weaponSelection.insweapSel.rangeBar.GetComponent<Image>().fillAmount = 0.7f;
			}
		}
	}
}
