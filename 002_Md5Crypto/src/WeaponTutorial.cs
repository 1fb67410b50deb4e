/*
 * Runs a one-time guided tutorial on the weapon selection screen. When the player has at least 100
 * coins and the PlayerPrefs key WeaponTutorial is not "yes", Start hides the ammo and buy
 * controls, locks the listed buttons and shows step texts. Steps advance through StartTutorial by
 * index, on a 3-second timer to step 1 and through outside calls. FinishTutorial restores the
 * controls and saves "yes" so the tutorial does not run again.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponTutorial : MonoBehaviour
{
    public Text descriptionText;
    /// <summary>
    /// StartTutorial only reads entries 0 to 3 and 7; step index 4 shows entry 7.
    /// </summary>
    string[] tutorialDescription = new string[8]
    {
        "Welcome to Weapon Selection Screen", "Press On Buy Button for Buy Weapon",
        "Now press Again to Equip the Weapon", "Wow ! Now you have First Gun For Fight ",
        "Press on this Button to buy Shield", "Press on this button to buy PowerUp",
        "Now Press here to go weapons","Press on Finish Button"
    };

    public Button [] disabledButtons;
    public GameObject finishButton;
    public GameObject detector;
    public GameObject button;
    public GameObject micOFF;
    public GameObject arrow;
    public GameObject buyButton;
    public Transform secondButton;
    public Transform thirdButtonPos;
    public Transform firstbuttonPos;
    public Button backButton;
    public GameObject firstBtn;
    public GameObject secondBtn;
    public GameObject thirdBtn;
    
    public GameObject IncAmmo;
    public GameObject DcrAmmo;
    public GameObject BuyAmmo;
    public GameObject AmmoText;

    /// <summary>
    /// Set in Awake, which runs before Start, so Start can call StartTutorial through it.
    /// </summary>
    public static WeaponTutorial instance;
    
    void Start()
    {
        // With fewer than 100 coins nothing here changes, including the three step buttons.
        if (PlayerData.instance.currentData["Coin"] >= 100)
        {

            if (PlayerPrefs.GetString("WeaponTutorial") != "yes")
            {
                button.SetActive(false);
                micOFF.SetActive(true);
                arrow.SetActive(false);
                
                
                IncAmmo.SetActive(false);
                DcrAmmo.SetActive(false);
                BuyAmmo.SetActive(false);
                AmmoText.SetActive(false);
                
                buyButton.SetActive(false);
                backButton.interactable = false;
                firstBtn.SetActive(true);
                secondBtn.SetActive(true);
                thirdBtn.SetActive(true);

                descriptionText.gameObject.SetActive(true);
                descriptionText.text = string.Empty;
                for (int i = 0; i < disabledButtons.Length; i++)
                {
                    disabledButtons[i].interactable = false;
                }

                finishButton.SetActive(false);

                instance.StartTutorial(0);
                // Step 1 appears 3 seconds after step 0, together with the buy button and the
                // arrow.
                Invoke("StartAgain", 3.0f);
            }
            else
            {
                // When the tutorial is already done, only the three step buttons are hidden.
                firstBtn.SetActive(false);
                secondBtn.SetActive(false);
                thirdBtn.SetActive(false);
            }
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public void FinishTutorial()
    {
        
        IncAmmo.SetActive(true);
        DcrAmmo.SetActive(true);
        BuyAmmo.SetActive(true);
        AmmoText.SetActive(true);
        
        descriptionText.gameObject.SetActive(false);
        for (int i = 0; i < disabledButtons.Length; i++)
        {
            disabledButtons[i].interactable = true;
        }

        button.SetActive(true);
        // Runs before the "yes" flag is saved, because StartTutorial does nothing once it is set.
        // The lines after it hide the finish button and the three step buttons that it shows.
        instance.StartTutorial(4);
        micOFF.SetActive(false);
        arrow.SetActive(false);
        finishButton.SetActive(false);
        backButton.interactable = true;
        thirdBtn.SetActive(false);
        secondBtn.SetActive(false);
        firstBtn.SetActive(false);
        PlayerPrefs.SetString("WeaponTutorial","yes");
    }

    void StartAgain()
    {
        buyButton.SetActive(true);
        arrow.SetActive(true);
        StartTutorial(1);
    }

    public void lastStep()
    {
        // Shows the final step one second after this call.
        Invoke("lastStep2", 1f);
    }

    void lastStep2()
    {
        StartTutorial(4);
    }
    
    /// <summary>
    /// Does nothing once the tutorial is marked done, or for an index outside 0 to 4.
    /// </summary>
    public void StartTutorial(int index)
    {
        if (PlayerPrefs.GetString("WeaponTutorial") != "yes")
        {
            if (index == 0)
            {
                descriptionText.text = tutorialDescription[0];
            }
            else if (index == 1)
            {
                descriptionText.text = tutorialDescription[1];
            }
            else if (index == 2)
            {
                descriptionText.text = tutorialDescription[2];
            }
            else if (index == 3)
            {
                descriptionText.text = tutorialDescription[3];
                arrow.SetActive(false);
            }
            else if (index == 4)
            {
                // Step 4 shows the last text, entry 7, and brings back the finish button and the
                // step buttons.
                descriptionText.text = tutorialDescription[7];
                arrow.SetActive(false);
                finishButton.SetActive(true);
                thirdBtn.SetActive(true);
                secondBtn.SetActive(true);
                firstBtn.SetActive(true);

            }
        }
    }

}
