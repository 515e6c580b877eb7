/*
 * Serializable per-scene loading-screen data: a description text, a background sprite and a list
 * of item names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScenePresentation
{
    public string loadingScreenDescription;
    public Sprite backgroundImage;
    public List<string> itemsNames;

}
