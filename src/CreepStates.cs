/// <summary>
/// Lists creep states; Count equals the number of states before it.
/// </summary>
public enum CreepStates
{
    Day,
    Night,
    Dead,
    Destroy,
    GuardMode,

    Count
}
