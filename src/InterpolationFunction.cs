/// <summary>
/// Names the interpolation curves to choose from; Count equals their number.
/// </summary>
public enum InterpolationFunction
{
    Linear,
    Cubic,
    Cubic2,
    EaseInOutCubic,
    SuperSmooth,
    Exponential,
    Count
}
