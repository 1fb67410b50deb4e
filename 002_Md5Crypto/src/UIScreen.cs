/*
 * Base for a screen that locks its buttons during transitions. SetButtons toggles a configured
 * list together. SetScrollButtons saves the up and down buttons' interactable states and disables
 * both, and ResetScrollButtons restores those saved states, so the two calls must pair in that
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScreen : MonoBehaviour
{
    [SerializeField]
    private List<Button> buttonsToBeDisabledDuringTransition;

    [SerializeField]
    private Button upButton;
    [SerializeField]
    private Button downButton;

    private bool upPreviousState;
    private bool downPreviousState;


    public virtual void OnScrollValueChanged(int newValue)
    {
    }

    public void SetButtons(bool value)
    {
        foreach (Button button in buttonsToBeDisabledDuringTransition)
        {
            button.interactable = value;
        }
    }

    public void SetScrollButtons()
    {
        // A second SetScrollButtons call before any reset saves false and overwrites the earlier
        // saved states.
        upPreviousState = upButton.interactable;
        downPreviousState = downButton.interactable;
        upButton.interactable = downButton.interactable = false;
    }

    public void ResetScrollButtons()
    {
        upButton.interactable = upPreviousState;
        downButton.interactable = downPreviousState;
    }
}
