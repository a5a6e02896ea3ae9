/// <summary>
/// The value a NoiseMethod returns.
/// </summary>
public struct NoiseSample
{
}
