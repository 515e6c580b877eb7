using System;

/// <summary>
/// Tool kinds an item or resource needs; flags, so a resource can accept several tools.
/// </summary>
[Flags]
public enum InstrumentType
{
    None = 0,
    Hand = 1,
    StoneAxe = 2,
    IronAxe = 4,
    StoneHoe = 8,
    IronHoe = 16,
    StonePickaxe = 32,
    IronPickaxe = 64
}
