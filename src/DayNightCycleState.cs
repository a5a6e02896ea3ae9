/// <summary>
/// Lists the four day phases from 0; Count is 4.
/// </summary>
public enum DayNightCycleState
{
    Sunrise = 0,
    Highnoon,
    Sunset,
    Night,

    Count
}
