/// <summary>
/// Lists soldier states; Count equals the number of states before it.
/// </summary>
public enum SoldierStates
{
    Idle,
    Run,
    Dead,
    Destroy,
    AttackMode,
    GuardMode,
    Count
}
