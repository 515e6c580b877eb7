/*
 * Stores craft recipes as serializable pairs of a concrete type name and JSON. The stored type
 * lets LoadData recreate each subclass, such as StackableRecipe, with its own fields. SaveData
 * fills the pairs from Recipes, LoadData rebuilds Recipes from them, and UpdateData first replaces
 * the pairs from a JSON document.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[CreateAssetMenu]
public class RecipesStorage : ScriptableObject
{
    [Serializable]
    public struct RecipeData
    {
       public string Type;
       public string Data;

        public RecipeData(string type, string data)
        {
            Type = type;
            Data = data;
        }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(Type) && !string.IsNullOrEmpty(Data);
        }
    }
    
    public class AllRecepiesData
    {
        public List<RecipeData> AllRecepies;
    }

    public ItemsStorage Storage;
    public TechnologiesTree Technologies;

    public List<CraftRecipe> Recipes = new List<CraftRecipe>();
    public List<RecipeData> RecepiesDataList = new List<RecipeData>();
    
    public void SaveData()
    {
        RecepiesDataList = new List<RecipeData>();

        foreach (var Recepie in Recipes)
        {
            string type = Recepie.GetType().AssemblyQualifiedName;
            string data = JsonUtility.ToJson(Recepie);

            RecepiesDataList.Add(new RecipeData(type, data));
        }
    }

    /// <summary>
    /// Rebuilds Recipes from the stored entries, skipping those with an empty type or data, or a
    /// type name that no longer resolves.
    /// </summary>
    public void LoadData()
    {
        // Every call builds fresh recipe objects, so references taken from an earlier load point
        // at objects no longer in Recipes.
        Recipes = new List<CraftRecipe>();

        foreach (var recipeData in RecepiesDataList)
        {
            if (!recipeData.IsValid()) continue;

            Type type = Type.GetType(recipeData.Type);
            if (type == null) continue;
            // Each recipe type needs a public parameterless constructor for this call.
            CraftRecipe recipe = (CraftRecipe)Activator.CreateInstance(type);

            JsonUtility.FromJsonOverwrite(recipeData.Data, recipe);
            Recipes.Add(recipe);
        } 
    }

    public void UpdateData(string json)
    {
        // The JSON needs a top-level AllRecepies array of entries with Type and Data, and the
        // field names must match exactly.
        AllRecepiesData allRecepies = JsonUtility.FromJson<AllRecepiesData>(json);
        RecepiesDataList = allRecepies.AllRecepies;
        LoadData();
    }
}
