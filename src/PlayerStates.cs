/// <summary>
/// Player input modes; Default is 0 and Count equals 2.
/// </summary>
public enum PlayerStates
{
    Default,
    DraggingBuild,
    Count
}
