/*
 * Serializable recipe data: the crafted item id, craft time, level, needed components as id and
 * count pairs, and required technology ids. MaxSize is one static value shared by all recipes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RecipeComponent
{
    public int id;
    public int neededCount;
}

[Serializable]
public class CraftRecipe
{
    public RecipeType recipeType;
    public int ItemID;
    [SerializeField] public string Name;
    public float CraftTime;
    public int Level;
    public int tmpComponentsSize;
    public int componentsSize;
    public int tmpBuildingsSize;
    public int BuildingsSize;
    public List<RecipeComponent> Components = new List<RecipeComponent>();

    public List<int> TechnologiesIDs = new List<int>();

    public static int MaxSize = 6;
}
