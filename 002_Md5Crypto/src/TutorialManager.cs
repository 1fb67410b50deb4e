/*
 * A lazily created singleton that drives the farm-mode tutorial. Next increments the saved
 * tutorialState in PlayerPrefsManager and passes it to Show. Show swaps the UIManager tutorial
 * objects and sets the game state for that step. Reaching the last object's index ends the
 * tutorial and enables enemies, barrel throwers and powerups.
 */
using UnityEngine;

public class TutorialManager{

	private static TutorialManager tutorialManager = null;

	private TutorialManager    ()
	{
		
	}

	public static TutorialManager instance
	{
		get
		{
			if(tutorialManager == null)
			{
				tutorialManager = new TutorialManager();
			}
			return tutorialManager;
		}
	}

    public void Show(int index)
    {
        PrineRiaLog.Log(index, null);
        // Hides the previous step's object before this step shows its own.
        if (index > 0)
            UIManager.instance.tutorialObjects[index - 1].SetActive(false);

        // The last entry is never shown here. With 10 objects, index 9 ends the tutorial instead.
        if (index < UIManager.instance.tutorialObjects.Length - 1)
            UIManager.instance.tutorialObjects[index].SetActive(true);

        else
        {
            FarmModeManager.instance.isTutorialActive = false;
            EnemyManagerFarmMode.instance.enabled = true;
            BarrelThrowerManager.instance.enabled = true;
            PowerupsManager.Instance.ChoosePowerup();
        }

		// Steps 0 to 4 and step 6 pause the game for an explanation, and steps 5, 8 and 9 resume
		// play. Step 7, like any other index, leaves the state unchanged.
		switch (index) {
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
			PlayerFarmMode.instance.PlayAnimation ("Idle");
			UIManager.instance.ParticleEffect (false);
			FarmModeManager.instance.ChangeState (GameState.Paused);
			PrineRiaLog.LogError ("Pause Called....", null);
			break;
		case 5:
			InputManagerFarmMode.instance.isTutorialActive = true;
			UIManager.instance.ParticleEffect (true);
			FarmModeManager.instance.ChangeState (GameState.OnGoing);
			break;
		case 6:
			PlayerFarmMode.instance.PlayAnimation ("Idle");
			UIManager.instance.SetObjectives (true);
			UIManager.instance.isTutorialActiveForObjectives = true;
			UIManager.instance.ParticleEffect (false);
			FarmModeManager.instance.ChangeState (GameState.Paused);
			PrineRiaLog.LogError ("Pause Called....", null);
			EnemyManagerFarmMode.instance.Resume ();
			break;
		case 8:
			UIManager.instance.ParticleEffect (true);
			FarmModeManager.instance.ChangeState (GameState.OnGoing);
			// The objective purchase button appears only while the saved PenClear value is below
			// the current pen.
			if (PlayerPrefs.GetInt ("PenClear") < PenUnlockingManager.instance.currentPen) {
				UIManager.instance.BuyObjectiveButtons[0].SetActive (true);
				UIManager.instance.iBtn.SetActive (true);
			}
			break;
		case 9:
			UIManager.instance.ParticleEffect (true);
			FarmModeManager.instance.ChangeState (GameState.OnGoing);
			break;
		}
    }

    public void Next()
    {
        PlayerPrefsManager.instance.tutorialState += 1;
        Show(PlayerPrefsManager.instance.tutorialState);
    }

    /// <summary>
    /// Shows one tutorial object and pauses the game, without changing tutorialState or hiding any
    /// other object.
    /// </summary>
    public void ShowExplicitTut(int index)
    {
        UIManager.instance.tutorialObjects[index].SetActive(true);
            PlayerFarmMode.instance.PlayAnimation("Idle");
            UIManager.instance.ParticleEffect(false);
            FarmModeManager.instance.ChangeState(GameState.Paused);
            PrineRiaLog.LogError("Pause Called....", null);
    }
}
