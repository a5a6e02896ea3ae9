/// <summary>
/// Three hex edge kinds, numbered 0 to 2 in declared order.
/// </summary>
public enum HexEdgeType
{
    Flat,
    Slope,
    Cliff
}
