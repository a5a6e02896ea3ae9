/// <summary>
/// Lists knight states; Count equals the number of states before it.
/// </summary>
public enum KnightStates
{
    Idle,
    Run,
    Dead,
    Destroy,
    AttackMode,
    GuardMode,
    Count
}
