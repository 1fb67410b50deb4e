// Game class missing from the shipped scripts, written from its callers: offers the cow one
// power-up pickup at a time (plane, skateboard or medpack) and keeps it within reach.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton; the cow's LateInit calls Init on every farm load. Collected pickups are
/// only deactivated (Tweener), so the same three objects are offered again and again. A pickup
/// appears or jumps only at a spot out of the camera's view: the children of the object tagged
/// "PowerupPositions".
/// </summary>
public class PowerupsManager
{
    private static PowerupsManager powerupsManager;

    public static PowerupsManager Instance
    {
        get
        {
            if (powerupsManager == null)
                powerupsManager = new PowerupsManager();
            return powerupsManager;
        }
    }

    private Transform player;
    private List<GameObject> pickups = new List<GameObject>();
    private List<Transform> positions = new List<Transform>();
    // The pickup now on the farm; null while none is.
    private GameObject offered;
    // A plane or skateboard is running; the next pickup waits for its end.
    private bool isPowerupInUse;

    private PowerupsManager() { }

    /// <summary>
    /// During the tutorial the first pickup comes when the tutorial ends (ChoosePowerup); after it,
    /// it comes at once.
    /// </summary>
    public void Init(Transform player)
    {
        this.player = player;
        pickups.Clear();
        foreach (string pickupName in new string[] { "Jetpack", "Skateboard", "Medpack" })
        {
            GameObject pickup = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Collectibles/" + pickupName));
            pickup.SetActive(false);
            pickups.Add(pickup);
        }
        positions.Clear();
        Transform parent = GameObject.FindWithTag("PowerupPositions").transform;
        for (int i = 0; i < parent.childCount; i++)
        {
            positions.Add(parent.GetChild(i));
        }
        offered = null;
        isPowerupInUse = false;

        if (PlayerPrefsManager.instance.tutorialState >= UIManager.instance.tutorialObjects.Length)
        {
            ChoosePowerup();
        }
    }

    public void ChoosePowerup()
    {
        offered = pickups[Random.Range(0, pickups.Count)];
        offered.SetActive(true);
        MoveToNearestPosition();
    }

    /// <summary>
    /// A medpack is used up at once, so the next pickup follows it; a plane or skateboard has
    /// changed the cow's power-up state and the next pickup waits for OnPowerupFinished.
    /// </summary>
    public void OnPowerupActivated()
    {
        offered = null;
        if (PlayerFarmMode.instance.powerupState == PowerupState.NoPowerup)
        {
            ChoosePowerup();
        }
        else
        {
            isPowerupInUse = true;
        }
    }

    /// <summary>
    /// Also called when no power-up is running (the cow was sent back to its spawn point, the game
    /// ended); only the end of one in use brings the next pickup.
    /// </summary>
    public void OnPowerupFinished()
    {
        if (isPowerupInUse)
        {
            isPowerupInUse = false;
            ChoosePowerup();
        }
    }

    /// <summary>
    /// A pickup the cow can already see stays where it is; one left behind moves up to the cow.
    /// </summary>
    public void PositionAtNearestAvailablePosition()
    {
        if (offered != null && Vector3.Distance(player.position, offered.transform.position) > Utility.instance.cameraBounds)
        {
            MoveToNearestPosition();
        }
    }

    private void MoveToNearestPosition()
    {
        Transform nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (Transform position in positions)
        {
            float distance = Vector3.Distance(player.position, position.position);
            if (distance > Utility.instance.cameraBounds && distance < nearestDistance)
            {
                nearest = position;
                nearestDistance = distance;
            }
        }
        if (nearest != null)
        {
            offered.transform.position = nearest.position;
        }
    }
}
