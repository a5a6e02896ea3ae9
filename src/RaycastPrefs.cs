/*
 * Holds the bit masks of the terrain, clickable, resources and enemy layers, each looked up once
 * by layer name, and the longest ray cast against the first three.
 */
using UnityEngine;

/// <summary>
/// Layer masks and maximum distances for the game's raycasts.
/// </summary>
public static class RaycastPrefs
{
    public static readonly int TerrainLayerMask = LayerMask.GetMask("Terrain");
    public static readonly int ClickableLayerMask = LayerMask.GetMask("Clickable");
    public static readonly int ResourcesLayerMask = LayerMask.GetMask("Resources");
    public static readonly int EnemyLayerMask = LayerMask.GetMask("Enemy");

    public const float MaxRayDistToTerrain = 1000f;
    public const float MaxRayDistToClickable = 1000f;
    public const float MaxRayDistToResources = 1000f;
}
