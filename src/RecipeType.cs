/// <summary>
/// Recipe tables: the item tables (tab index = value) and the technology recipes last.
/// </summary>
public enum RecipeType
{
    Materials = 0,
    Tools = 1,
    Equipment = 2,
    Food = 3,
    Technology = 4
}
