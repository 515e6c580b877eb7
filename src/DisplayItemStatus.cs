/// <summary>
/// How an item view draws a slot: nothing at all, the icon only, with a count, or with a durability bar.
/// </summary>
public enum DisplayItemStatus
{
    NoItem,
    Nothing,
    CountOnly,
    SliderOnly
}
