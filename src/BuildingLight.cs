/*
 * Fades a Light between 0 and maxLightIntensity in response to the DayNightCycleController taken
 * from ObjRegistry: sunset starts a fade-in and entering day starts a fade-out. Each frame the
 * controller's TimeFactorInSeconds is used as the time step, so fade durations are in game time. A
 * three-state machine (Idle, SwitchingOn, SwitchingOff) holds the fade. EnterState resets the
 * timer and sets the starting intensity, and the per-state update advances it until the duration
 * elapses and the state returns to Idle.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class BuildingLight : MonoBehaviour
{
    [Tooltip("In game time !!!")]
    public float switchOnTime = 30;
    public float switchOffTime = 30;
    public float maxLightIntensity;
    public InterpolationFunction interpolationType;

    private DayNightCycleController dayController;
    private LightState currState;
    private float currTimer;
    /// <summary>
    /// The new modifier hides the inherited Component.light member, so this field holds the Light
    /// fetched in Start.
    /// </summary>
    private new Light light;

    // Use this for initialization
    private void Start()
    {
        // The controller must already be registered when Start runs, because Update and OnDestroy
        // both dereference it.
        dayController = ObjRegistry.GetObj<DayNightCycleController>();
        dayController.OnEnterDay += SwitchOff;
        dayController.OnEnterSunset += SwitchOn;

        light = GetComponent<Light>();
    }

    private void Update()
    {
        float dt = dayController.TimeFactorInSeconds;

        UpdateState(dt);
    }

    private void OnDestroy()
    {
        dayController.OnEnterDay -= SwitchOff;
        dayController.OnEnterSunset -= SwitchOn;
    }

    private void EnterState(LightState newState, bool force)
    {
        // A request for the state already running is ignored, so a fade in progress is not
        // restarted; the shown callers always pass force false.
        if (currState == newState && !force)
        {
            return;
        }
        currTimer = 0f;

        switch (newState)
        {
            case LightState.Idle:
                {
                    break;
                }
            case LightState.SwitchingOff:
                {
                    light.intensity = maxLightIntensity;
                    break;
                }
            case LightState.SwitchingOn:
                {
                    light.intensity = 0f;
                    break;
                }
            default:
                {
                    Debug.Log("Can't find the Lightstate state you wanted to enter! " + newState);
                    break;
                }
        }
        currState = newState;
    }

    private void UpdateState(float dt)
    {
        switch (currState)
        {
            case LightState.Idle:
                {
                    UpdateIdle(dt);
                    break;
                }
            case LightState.SwitchingOff:
                {
                    UpdateSwitchingOff(dt);
                    break;
                }
            case LightState.SwitchingOn:
                {
                    UpdateSwitchingOn(dt);
                    break;
                }
            default:
                {
                    Debug.Log("Can't find the Lightstate state you wanted to update! " + currState);
                    break;
                }
        }
    }

    private void UpdateIdle(float dt)
    {
        //Do nothing
    }

    private void UpdateSwitchingOff(float dt)
    {
        currTimer += dt;
        float remainingTimeSeconds = switchOffTime - currTimer;
        // The remaining fraction runs from 1 down to 0 and Lerp(0, max) maps it, so intensity
        // falls. With switchOffTime 30 and 15 elapsed the fraction is 0.5: Linear gives half of
        // max and Cubic gives 0.125 of max.
        float normalizedTime = remainingTimeSeconds / switchOffTime;
        normalizedTime = Mathf.Clamp(normalizedTime, 0f, 1f);
        normalizedTime = CustomInterpolation.Interpolate(normalizedTime, interpolationType);
        light.intensity = Mathf.Lerp(0f, maxLightIntensity, normalizedTime);
        if (currTimer >= switchOffTime)
        {
            EnterState(LightState.Idle, false);
        }
    }

    private void UpdateSwitchingOn(float dt)
    {
        currTimer += dt;
        float remainingTimeSeconds = switchOnTime - currTimer;
        // Same remaining fraction, but Lerp runs from max to 0, so intensity rises as the fraction
        // shrinks. With switchOnTime 30, 15 elapsed and Cubic, the curve gives 0.125 and intensity
        // is 0.875 of max.
        float normalizedTime = remainingTimeSeconds / switchOnTime;
        normalizedTime = Mathf.Clamp(normalizedTime, 0f, 1f);
        normalizedTime = CustomInterpolation.Interpolate(normalizedTime, interpolationType);
        light.intensity = Mathf.Lerp(maxLightIntensity, 0f, normalizedTime);
        if (currTimer >= switchOnTime)
        {
            EnterState(LightState.Idle, false);
        }
    }

    public void SwitchOn()
    {
        EnterState(LightState.SwitchingOn, false);
    }

    public void SwitchOff()
    {
        EnterState(LightState.SwitchingOff, false);
    }
}
