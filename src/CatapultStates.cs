/// <summary>
/// Lists catapult states; Count equals the number of states before it.
/// </summary>
public enum CatapultStateEnum
{
    IdleCatapult,
    RunCatapult,
    DyingCatapult,
    DestroyCatapult,
    ShootModeCatapult,

    Count
}
