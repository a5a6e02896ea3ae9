using UnityEngine;

/// <summary>
/// The game clock. A whole day (86400 game seconds) lasts dayLengthInSeconds real seconds, and the
/// clock goes through Sunrise (from 6h), Highnoon (from 10h), Sunset (from 17h) and Night (from 20h
/// until 6h). It registers itself so lights and nests can find it through ObjRegistry.
/// </summary>
public class DayNightCycleController : MonoBehaviour
{
    private const float SecondsPerDay = 86400f;
    private const float SecondsPerHour = 3600f;

    private const float SunriseHour = 6f;
    private const float HighnoonHour = 10f;
    private const float SunsetHour = 17f;
    private const float NightHour = 20f;

    [Tooltip("Real seconds that a whole game day lasts")]
    public float dayLengthInSeconds = 600f;
    [Tooltip("Game hour (0-24) the clock starts at")]
    public float startHour = 8f;

    /// <summary>
    /// Raised when the day begins, on entering Sunrise.
    /// </summary>
    public event System.Action OnEnterDay;
    /// <summary>
    /// Raised on entering Sunset.
    /// </summary>
    public event System.Action OnEnterSunset;

    private float currSeconds;
    private float timeFactorInSeconds;
    private DayNightCycleState currState;

    public DayNightCycleState CurrState { get { return currState; } }
    public float CurrHour { get { return MathUtils.SecsToHours(currSeconds); } }

    /// <summary>
    /// Game seconds that passed during this frame.
    /// </summary>
    public float TimeFactorInSeconds { get { return timeFactorInSeconds; } }

    /// <summary>
    /// The clock starts at startHour in that hour's phase, without raising any event.
    /// </summary>
    private void Awake()
    {
        ObjRegistry.RegisterObj(this);
        currSeconds = startHour * SecondsPerHour;
        currState = GetStateAtHour(CurrHour);
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        timeFactorInSeconds = dt * SecondsPerDay / dayLengthInSeconds;

        currSeconds += timeFactorInSeconds;
        currSeconds %= SecondsPerDay;

        // Phases are entered one after another, so a long frame does not skip a phase's event.
        DayNightCycleState newState = GetStateAtHour(CurrHour);
        while (currState != newState)
        {
            EnterState((DayNightCycleState)(((int)currState + 1) % (int)DayNightCycleState.Count));
        }
    }

    private void OnDestroy()
    {
        ObjRegistry.UnregisterObj(this);
    }

    public bool IsNight()
    {
        return currState == DayNightCycleState.Night;
    }

    private void EnterState(DayNightCycleState newState)
    {
        currState = newState;
        switch (newState)
        {
            case DayNightCycleState.Sunrise:
                {
                    if (OnEnterDay != null)
                    {
                        OnEnterDay();
                    }
                    break;
                }
            case DayNightCycleState.Sunset:
                {
                    if (OnEnterSunset != null)
                    {
                        OnEnterSunset();
                    }
                    break;
                }
        }
    }

    private static DayNightCycleState GetStateAtHour(float hour)
    {
        if (hour >= NightHour || hour < SunriseHour)
        {
            return DayNightCycleState.Night;
        }
        if (hour >= SunsetHour)
        {
            return DayNightCycleState.Sunset;
        }
        if (hour >= HighnoonHour)
        {
            return DayNightCycleState.Highnoon;
        }
        return DayNightCycleState.Sunrise;
    }
}
