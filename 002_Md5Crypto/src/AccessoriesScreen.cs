/*
 * Drives an accessory shop screen. Awake builds one scroll item per entry in accesory, with a
 * blank padding item at each end, and OnScrollValueChanged previews the selected entry on a
 * spinning mesh and on the player model. SetUI reads ownership from AccessoryStatusManager and the
 * equipped index from AccessoryInfo to set the button, status label and cost. Buy either spends
 * coins through MainScreenManager or records the equip. The equipped index is saved when the app
 * pauses or the screen is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AccessoriesScreen : UIScreen {

    [SerializeField] MeshFilter meshFilter;
    [SerializeField] MeshRenderer meshRenderer;
    [SerializeField] Text cost;
    [SerializeField] Transform accessoryTransform;
    [SerializeField] List<Accessory> accesory;
    [SerializeField] Transform content;
    [SerializeField] GameObject accessoryPrefab;
    [SerializeField] GameObject emptyAccessoryPrefab;
    [SerializeField] float rotationSpeed;
    [SerializeField] Vector3 scale;
    [SerializeField] Button buyButton;
    [SerializeField] Text accessoryStatus;
    [SerializeField] GameObject coinIcon;
    [SerializeField] MainScreenManager mainScreenManager;
    [SerializeField] Transform playerRenderersParent;
    SkinnedMeshRenderer[] playerRenderers;
    [SerializeField] Texture defaultTexture;
    [SerializeField] Animation playerAnimation;

    /// <summary>
    /// Shared AccessoryInfo instance. Its accessory field holds the equipped index, and the code
    /// compares it against currentAccessoryIndex throughout.
    /// </summary>
    AccessoryInfo accessoryInfo;
    /// <summary>
    /// Holds one outline object per accesory entry, so outlines[i] matches accesory[i]. The blank
    /// padding items add nothing to this list.
    /// </summary>
    List<GameObject> outlines;

    int currentAccessoryIndex;
    AccessoryStatusManager accessoryStatusManager;
    Accessory currentAccessory;
    [SerializeField] WeaponScreen weaponScreen;
    string equip = "EQUIP";
    string equipped = "EQUIPPED";

    private void Awake() {
        playerRenderers = playerRenderersParent.GetComponentsInChildren<SkinnedMeshRenderer>();
        accessoryInfo = AccessoryInfo.instance;
        accessoryStatusManager = AccessoryStatusManager.Instance;
        int i = 0;
        GameObject item = null;

        outlines = new List<GameObject>();
        // Blank items go at both ends of content. They have no outline, so the indexes of outlines
        // still line up with accesory.
        EmptyAccessory();
        for(; i < accesory.Count; i++) {
            item = Instantiate(accessoryPrefab, content);
            item.GetComponentInChildren<Text>().text = accesory[i].name;
            item.transform.localScale = scale;
            item.transform.SetLocalPositionZ(0);
            outlines.Add(item.transform.Find("Outline").gameObject);
        }

        EmptyAccessory();
        // Selects entry 0 so a preview and the UI show at once. On this first call
        // currentAccessory is null, so nothing is hidden, and outlines[0] is switched off and then
        // on again.
        OnScrollValueChanged(0);
    }

    private void EmptyAccessory() {
        GameObject item = Instantiate(emptyAccessoryPrefab, content);
        item.transform.localScale = scale;
        item.transform.SetLocalPositionZ(0);
    }

    /// <summary>
    /// newValue must be a valid index into both accesory and outlines, from 0 to accesory.Count -
    /// 1. The previous entry's object is hidden first, except for None entries, which show no
    /// object.
    /// </summary>
    public override void OnScrollValueChanged(int newValue) {
        if(currentAccessory!=null && currentAccessory.type != AccessoryType.None) {
            currentAccessory.accessory.SetActive(false);
        }
        outlines[currentAccessoryIndex].SetActive(false);
        currentAccessoryIndex = newValue;
        outlines[currentAccessoryIndex].SetActive(true);
        currentAccessory = accesory[newValue];
        // Gameobject entries show their object on the default player texture. None entries only
        // retexture the player. Any other type shows the object and also retextures the player.
        if(currentAccessory.type == AccessoryType.Gameobject) {
            currentAccessory.accessory.SetActive(true);
            foreach(SkinnedMeshRenderer playerRenderer in playerRenderers) {
                playerRenderer.material.mainTexture = defaultTexture;
            }
        } else if(currentAccessory.type == AccessoryType.None) {
            foreach(SkinnedMeshRenderer playerRenderer in playerRenderers) {
                playerRenderer.material.mainTexture = currentAccessory.playerTexture;
            }
        } else {
            currentAccessory.accessory.SetActive(true);
            foreach(SkinnedMeshRenderer playerRenderer in playerRenderers) {
                playerRenderer.material.mainTexture = currentAccessory.playerTexture;
            }
        }

        meshFilter.mesh = currentAccessory.mesh;
        meshRenderer.materials = currentAccessory.materials;
        // Only X and Z come from the entry. The Y angle is left to the spin that RotateAccessory
        // applies.
        accessoryTransform.SetLocalRotationX(currentAccessory.eulerAngles.x);
        accessoryTransform.SetLocalRotationZ(currentAccessory.eulerAngles.z);
        accessoryTransform.localScale = currentAccessory.scale;
        SetUI();
    }

    /// <summary>
    /// Index 0 is free and has no status lookup, so it only switches between EQUIP and EQUIPPED.
    /// </summary>
    void SetUI() {
        if(currentAccessoryIndex == 0) {
            if(currentAccessoryIndex == accessoryInfo.accessory) {
                buyButton.interactable = false;
                accessoryStatus.text = equipped;
            } else {
                buyButton.interactable = true;
                accessoryStatus.text = equip;
            }
            cost.text = string.Empty;
            coinIcon.SetActive(false);
        } else {
            // Status 0 means not owned, so the cost and coin icon are shown. Status 1 means owned.
            // Any other value leaves the UI as it was.
            switch(accessoryStatusManager.accessoryStatus[currentAccessoryIndex]) {

            case 0: {
                buyButton.interactable = true;
                cost.text = currentAccessory.cost;
                coinIcon.SetActive(true);
                accessoryStatus.text = string.Empty;
                break;
            }

            case 1: {
                if(currentAccessoryIndex == accessoryInfo.accessory) {
                    buyButton.interactable = false;
                    accessoryStatus.text = equipped;
                } else {
                    buyButton.interactable = true;
                    accessoryStatus.text = equip;
                }
                cost.text = string.Empty;
                coinIcon.SetActive(false);
                break;
            }
            }
        }
    }

    /// <summary>
    /// The button buys an unowned entry and equips any other entry. Equipping an entry that is
    /// already equipped does nothing.
    /// </summary>
    public void Buy() {
        if(currentAccessoryIndex > 0) {
            if(accessoryStatusManager.accessoryStatus[currentAccessoryIndex] == 0) {
                // int.Parse throws unless cost is an integer string; for example "250" becomes
                // 250. Ownership is recorded only by OnAccessoryBought, so this SetUI shows the
                // new status only if that callback has already run.
                mainScreenManager.DecrementCoins(int.Parse(currentAccessory.cost), OnAccessoryBought);
                SetUI();
            } else if(accessoryStatusManager.accessoryStatus[currentAccessoryIndex] == 1) {
                if(accessoryInfo.accessory != currentAccessoryIndex) {
                    // Equipping changes only the in-memory index. It is persisted by Save in
                    // OnDisable or OnApplicationPause.
                    accessoryInfo.accessory = currentAccessoryIndex;
                    accessoryStatus.text = equipped;
                    SetUI();
                }
            }
        } else {
            if(accessoryInfo.accessory != currentAccessoryIndex) {
                accessoryInfo.accessory = currentAccessoryIndex;
                accessoryStatus.text = equipped;
                SetUI();
            }
        }
    }

    void OnAccessoryBought() {
        accessoryStatusManager.BuyAccessory(currentAccessoryIndex);
    }

    private void Update() {
        RotateAccessory();
    }

    private void RotateAccessory() {
        // rotationSpeed is in degrees per frame, because Time.deltaTime isn't applied.
        accessoryTransform.Rotate(0, rotationSpeed, 0);
    }

    private void OnApplicationPause(bool pauseStatus) {
        if(pauseStatus) {
            accessoryInfo.Save();
        }
    }

    private void OnDisable() {
        accessoryInfo.Save();
    }

    private void OnEnable() {
        // Plays the clip whose name is WeaponScreen.currentAnimation.
        playerAnimation.Play(weaponScreen.currentAnimation);
    }
}
