/*
 * Checks that UpdateData rebuilds each recipe from its Type name and nested Data JSON, and skips
 * an entry whose type name doesn't resolve.
 */
using UnityEngine;
using Xunit;

public class RecipesStorageTests
{
    [Fact]
    public void AStoredRecipeWhoseTypeNoLongerResolvesIsSkippedAndTheRestAreRebuilt()
    {
        var storage = ScriptableObject.CreateInstance<RecipesStorage>();

        // Data is JSON escaped inside a string. Only the StackableRecipe entry, with ItemID 4 and
        // InStack 2, should survive.
        storage.UpdateData("{\"AllRecepies\":[{\"Type\":\"RenamedRecipe\",\"Data\":\"{\\\"ItemID\\\":9}\"},"
            + "{\"Type\":\"StackableRecipe\",\"Data\":\"{\\\"ItemID\\\":4,\\\"InStack\\\":2}\"}]}");

        var rope = Assert.IsType<StackableRecipe>(Assert.Single(storage.Recipes));
        Assert.Equal((4, 2), (rope.ItemID, rope.InStack));
    }
}
