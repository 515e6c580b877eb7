/// <summary>
/// A CraftRecipe whose InStack sets how many items one craft yields.
/// </summary>
public class StackableRecipe : CraftRecipe
{
    public int InStack;
}
