/*
 * A ghost building that follows the mouse until placed or cancelled. Each Update raycasts from the
 * player's camera to the terrain and moves the ghost to the hit point. It then measures the
 * terrain under each placementHeights marker and tints the ghost red when the height spread
 * exceeds maxGreatestDiffAllowed. On left-release while dragging, it hands the spot and
 * realBuildPrefab to the first selected Villager and destroys itself. A right-release cancels.
 * FlattenTerrain levels a rectangle of the heightmap to the lowest height found inside it.
 */
using UnityEngine;

public class PlaceableBuild : MonoBehaviour
{

	private Player player;

	public Terrain terrain;
	public float approxMeshModelWidth = 3f;
	public float approxMeshModelHeight = 3f;
	public float offsetFlattenHack = 6f; //height of flatten is bigger than required, caught a offsetHack, otherwise it'll overflow out of terrain

	/// <summary>
	/// A world-unit height spread compared against the highest minus the lowest probe hit.
	/// </summary>
	public float maxGreatestDiffAllowed = 100f;

	public GameObject realBuildPrefab;

	private bool canBePlaced;
	private Material material;

	private Color matColorDefault;
	private Color matColorForbidden = Color.red;

	private Vector3 buildPos = Vector3.zero;

	public Transform[] placementHeights;

	void Start ()
	{
		player = FindObjectOfType<Player>();
		MeshRenderer meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
		// Renderer.material gives this renderer its own instance, so the tint does not recolour
		// other objects that share the asset.
		material = meshRenderer.material;
		matColorDefault = material.color;
	}

	void Update () {
		KeepBuildMouseWorldPos();
		CheckPlacementHeights();
        BuildOrDestroy();
    }

    void KeepBuildMouseWorldPos()
    {
        Ray ray = player.Cam.ScreenPointToRay(player.PlayerInput.MousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, RaycastPrefs.MaxRayDistToTerrain, RaycastPrefs.TerrainLayerMask))
        {
            // On a miss, the ghost stays at its last position.
            buildPos = hit.point;
            transform.position = buildPos;
        }
    }

    void CheckPlacementHeights()
    {
        // A probe that misses the terrain leaves 0 in its slot.
        float[] placementHeightsArr = new float[placementHeights.Length];

        RaycastHit hit;
        for (int i = 0; i < placementHeights.Length; ++i)
        {
            if (Physics.Raycast(placementHeights[i].position, Vector3.down, out hit, RaycastPrefs.MaxRayDistToTerrain, RaycastPrefs.TerrainLayerMask))
            {
                placementHeightsArr[i] = hit.point.y;
            }
        }

        float lowest = float.PositiveInfinity;
        // Heights 2, 5 and 3 give a spread of 3. If placementHeights is empty, the spread is 0 −
        // ∞, which passes the check. Because highest starts at 0, all-negative heights are
        // measured against 0.
        float highest = 0f;
        for (int i = 0; i < placementHeightsArr.Length; ++i)
        {
            if (placementHeightsArr[i] < lowest)
            {
                lowest = placementHeightsArr[i];
            }
            if (placementHeightsArr[i] > highest)
            {
                highest = placementHeightsArr[i];
            }
        }

        float greatestHeightDiff = highest - lowest;
        if (greatestHeightDiff <= maxGreatestDiffAllowed)
        {
            if (material.color != matColorDefault)
            {
                material.color = matColorDefault;
            }
            canBePlaced = true;
        }
        else
        {
            if (material.color != matColorForbidden)
            {
                material.color = matColorForbidden;
            }
            canBePlaced = false;
        }
    }

    void BuildOrDestroy()
    {
        // The state is reset before the villager is set up.
        if (player.PlayerInput.MouseLeftClickReleased && canBePlaced && player.CurrState == PlayerStates.DraggingBuild)
        {
            player.CurrState = PlayerStates.Default;
            SetupVillagerToBuild();
			// Unity destroys the ghost at the end of the frame, after this call returns.
			Destroy(gameObject);
        }
        else if (player.PlayerInput.MouseRightClickReleased)
        {
            player.CurrState = PlayerStates.Default;
            Destroy(gameObject);
        }
    }

    void FlattenTerrain()
    {
        //flatten terrain
        int terrainWidth = terrain.terrainData.heightmapWidth;
        int terrainHeight = terrain.terrainData.heightmapHeight;
        float[,] heights = terrain.terrainData.GetHeights(0, 0, terrainWidth, terrainHeight);

        Vector3 startPos = buildPos - transform.right * (approxMeshModelWidth * 0.5f);
        Vector3 endPos = buildPos + transform.right * (approxMeshModelWidth * 0.5f);
        // Offsets world x by half of (terrain width − offsetFlattenHack), then doubles it. With
        // size 200, offset 6, buildPos.x 10 and width 3, startX = (8.5 + 97) × 2 = 211 and endX =
        // (11.5 + 97) × 2 = 217.
        float startX = startPos.x + (terrain.terrainData.size.x - offsetFlattenHack) * 0.5f;
        float endX = endPos.x + (terrain.terrainData.size.x - offsetFlattenHack) * 0.5f;
        startPos = buildPos - transform.forward * (approxMeshModelHeight * 0.5f);
        endPos = buildPos + transform.forward * (approxMeshModelHeight * 0.5f);
        float startZ = startPos.z + (terrain.terrainData.size.z - offsetFlattenHack) * 0.5f;
        float endZ = endPos.z + (terrain.terrainData.size.z - offsetFlattenHack) * 0.5f;

        startX *= 2;
        endX *= 2;
        startZ *= 2;
        endZ *= 2;

        float lowestHeight = float.PositiveInfinity;
        for (int x = (int)startX; x <= (int)endX; ++x)
        {
            for (int z = (int)startZ; z <= (int)endZ; ++z)
            {
                // GetHeight returns height in world units. Dividing by heightmapScale.y below
                // turns it into the 0–1 range that SetHeights expects.
                float height = terrain.terrainData.GetHeight(x, z);
                if (height < lowestHeight)
                {
                    lowestHeight = height;
                }
            }
        }

        float heightToSet = lowestHeight / terrain.terrainData.heightmapScale.y;

        for (int x = (int)startX; x <= (int)endX; ++x)
        {
            for (int z = (int)startZ; z <= (int)endZ; ++z)
            {
                // GetHeights returns the array indexed [row, column], which is z then x.
                heights[z, x] = heightToSet;
            }
        }

        // Writes the whole heightmap back, not just the edited rectangle.
        terrain.terrainData.SetHeights(0, 0, heights);
    }

    void SetupVillagerToBuild()
    {
        for (int i = 0; i < player.UnitController.SelectedElements.Count; ++i)
        {
            // Selected elements that are not Villagers are skipped.
            Villager villager = player.UnitController.SelectedElements[i] as Villager;
            if (villager != null)
            {
                villager.BuildPos = buildPos;
                SoundFXManager soundFXManager = ObjRegistry.GetObj<SoundFXManager>();
                if (soundFXManager != null)
                {
                    // Random.Range with ints excludes the upper bound, so the index stays valid
                    // only if onOrderQuotes holds at least one clip.
                    int randomQuote = Random.Range(0, villager.onOrderQuotes.Length);
                    soundFXManager.PlayUnitQuoteClip(villager.onOrderQuotes[randomQuote]);
                }
                
                villager.OnTheWayToBuild = true;
                // Undoes BaseUnit's arrival swap so the villager can move again.
                villager.NavMeshObstacle.enabled = false;
                villager.Moving = true;
                villager.NewDestination = villager.BuildPos;
                villager.NextBuildPrefab = realBuildPrefab;
                i = player.UnitController.SelectedElements.Count; //just get the first item in the list
            }
        }
    }
}
