/*
 * Declares the shared noise function signature and the noise method choices.
 */
using UnityEngine;

public delegate NoiseSample NoiseMethod(Vector3 point,  float frequency);
public enum NoiseMethodType
{
    Value,
    Perlin
}
