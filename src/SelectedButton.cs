/*
 * Forwards a UI click to clickEvenet subscribers with itself as sender, and shows or hides a
 * highlight object for selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectedButton : MonoBehaviour
{
    public GameObject highlight;
    public Image icon;

    public event EventHandler clickEvenet;

    public void OnClick()
    {
        clickEvenet?.Invoke(this, new EventArgs());
    }
    public void Select()
    {
        highlight.SetActive(true);
    }
    public void Deselect()
    {
        highlight.SetActive(false);
    }

    
   
}
