/// <summary>
/// NavMeshAgent avoidance priorities; Standard is the agent's default.
/// </summary>
public enum avoidancePriority
{
    Standard = 50
}
