/*
 * Keeps one SelectedButton among its children marked as selected. Every child button's click event
 * goes to SelectButton, which deselects and recolours the previous button before selecting and
 * recolouring the sender.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectedButtonController : MonoBehaviour
{
    public Color defaultColor;
    public Color selectedColor;

    public SelectedButton currentButton;

    private void Awake()
    {
        var myButtons = transform.GetComponentsInChildren<SelectedButton>();

        foreach (var button in myButtons)
        {
            button.clickEvenet += SelectButton;
        }
    }

    public void SelectByIndex(int index)
    {
        // Out-of-range indices are ignored; a valid index triggers that child's OnClick.
        if (index < 0 || transform.childCount - 1 < index)
            return;

        transform.GetChild(index).GetComponent<SelectedButton>().OnClick();
    }

    public void SelectButton(object sender, EventArgs args)
    {
        SelectedButton SenderButton = sender as SelectedButton;

        if (currentButton != null)
        {
            currentButton.Deselect();
            currentButton.icon.color = defaultColor;
        }

        SenderButton.Select();
        SenderButton.icon.color = selectedColor;

        currentButton = SenderButton;
    }

}
