/// <summary>
/// Lists clickable object kinds; Invalid is -1, and Count counts the rest.
/// </summary>
public enum ClickableTypes
{
    Invalid = -1,
    BaseUnit = 0,
    BaseBuild,
    BaseResource,

    Villager,
    Archer,
    Pikeman,
    Knight,
    Soldier,
    Catapult,

    Gold,
    Wood,

    TownHall,
    WoodHouse,
    Creep,

    Count,
}
