/// <summary>
/// Count is kept last so it equals the number of states.
/// </summary>
public enum CatapultStates
{
    Idle,
    Run,
    Dead,
    Destroy,
    ShootMode,

    Count
}
