/// <summary>
/// Three light states, numbered 0 to 2; Idle is the default value.
/// </summary>
public enum LightState
{
    Idle,
    SwitchingOn,
    SwitchingOff
}
