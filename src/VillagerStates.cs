/// <summary>
/// Lists villager task states; Count equals the number of states before it.
/// </summary>
public enum VillagerStates
{
    Idle,
    Run,
    GetResource,
    ReturnResource,
    Building,
    Dead,
    Destroy,
    Count
}
