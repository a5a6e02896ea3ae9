/// <summary>
/// Six hex directions, numbered 0 to 5 clockwise from NE.
/// </summary>
public enum HexDirection
{
    NE,
    E,
    SE,
    SW,
    W,
    NW
}
