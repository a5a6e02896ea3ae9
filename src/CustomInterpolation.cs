using UnityEngine;

/// <summary>
/// Easing curves for a 0 to 1 parameter; an unknown function logs and returns 0.
/// </summary>
public static class CustomInterpolation
{
    /// <summary>
    /// Interpolation function that makes that makes a lerp in a more visual appealing way.
    /// </summary>
    /// <param name="t">The value between 0 and 1 that represents the lerp time between two values</param>
    /// <param name="function">
    ///     The type of interpolation we want.
    /// </param>
    public static float Interpolate(float t, InterpolationFunction function)
    {
        float interpola = 0f;
        switch (function)
        {
            case InterpolationFunction.Linear:
                {
                    interpola = t;
                    break;
                }
            case InterpolationFunction.Cubic:
                {
                    interpola = t * t * t;
                    break;
                }
            case InterpolationFunction.Cubic2:
                {
                    // Ease-out cubic, 1 - (1 - t)^3 expanded; e.g. t = 0.5 gives 0.875.
                    interpola = ((t - 3) * t + 3) * t;
                    break;
                }
            case InterpolationFunction.EaseInOutCubic:
                {
                    // At t = 0.5 both branches give 0.5, so the curve is continuous.
                    interpola = t < .5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
                    break;
                }
            case InterpolationFunction.SuperSmooth:
                {
                    // Smootherstep 6t^5 - 15t^4 + 10t^3, with zero first and second derivative at
                    // both ends.
                    interpola = t * t * t * (t * (6 * t - 15) + 10);
                    break;
                }
            case InterpolationFunction.Exponential:
                {
                    interpola = t * t;
                    break;
                }
            default:
                {
                    Debug.Log("Couldn't find interpolation function " + function);
                    break;
                }
        }

        return interpola;
    }
}
