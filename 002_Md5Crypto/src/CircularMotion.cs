using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Radial menu: the pointer's angle around the screen center picks one of the buttons in equal
/// slices.
/// </summary>
public class CircularMotion : MonoBehaviour
{
    

    public Vector2 MousePosition, toVector2M;
    public Vector2 fromVector2M = new Vector2(0.5f, 1.0f);
    public Vector2 centerCircle = new Vector2(0.5f, 0.5f);
    public int MenuItem;
    public int CurrentItem, OldItem;
    public List<MenuButton> buttons = new List<MenuButton>();

    void Awake()
    {

    }

    void Start()
    {
        // The slice count comes from the list size; with an empty list a press finds no button
        // to colour and fails.
        MenuItem = buttons.Count;
        print(MenuItem+">>>>>>>>>>");
        for (int a = 0; a < buttons.Count; a++)
        {
            buttons[a].SceneImage.color = buttons[a].NormalColor;
        }
        CurrentItem = 0;
        OldItem = 0;
    }

    // Update is called once per frame
    void Update()
    {
        getCurrentMenuItem();
        if (Input.GetMouseButton(0))
        {
            buttonAction();
        }
    }

    public void getCurrentMenuItem()
    {
        MousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        // Normalizes the pointer to 0..1 viewport space so it matches centerCircle and
        // fromVector2M.
        toVector2M = new Vector2(MousePosition.x / Screen.width, MousePosition.y / Screen.height);
        //calculate angle
        float angle = (Mathf.Atan2(fromVector2M.y - centerCircle.y, fromVector2M.x - centerCircle.x) - Mathf.Atan2(toVector2M.y - centerCircle.y, toVector2M.x - centerCircle.x)) * Mathf.Rad2Deg;
        if (angle < 0) {
            angle += 360; }
        // Equal slices of the full circle: with 7 items each is 51.4 degrees, so an angle of 359
        // gives index 6, the last.
        CurrentItem = (int)(angle / (360f / MenuItem));
        if (CurrentItem != OldItem)
        {
            // Restores the old button's color before the highlight moves on, so only one button is
            // highlighted at a time.
            buttons[OldItem].SceneImage.color = buttons[OldItem].NormalColor;
            OldItem = CurrentItem;
            buttons[CurrentItem].SceneImage.color = buttons[CurrentItem].HighlightColor;
        }
    }

    public void buttonAction()
    {
        buttons[CurrentItem].SceneImage.color = buttons[CurrentItem].PressColor;
        if (CurrentItem == 0)
        {
            print("First button pressed");
        }
    }
}
[System.Serializable]
public class MenuButton
{
    public string name;
    public Image SceneImage;
    public Color NormalColor = Color.white;
    public Color HighlightColor = Color.grey;
    public Color PressColor = Color.gray;
}
