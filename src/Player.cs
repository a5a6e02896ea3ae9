/*
 * Runs the local player's camera, resources and unit spawning. Start creates the PlayerInput,
 * finds the RtsCam under the camera parent, and adds and initialises a UnitController that shares
 * this object's units list, so units spawned here become selectable there. Each frame, Update
 * refreshes input before anything reads it, then scrolls and pans the camera within the configured
 * bounds. It then checks the number keys 1 to 4, each spawning one unit type at respawnUnits if
 * gold covers its cost. CreatePlaceableBuild and CatapultShootMode are called from outside and act
 * on the current state and the controller's selection.
 */
using System.Collections.Generic;
using UnityEngine;


public class Player : MonoBehaviour
{
    public Transform playerCamParentTransform;
    /// <summary>
    /// Width in pixels of the screen border that triggers edge panning; with 2 on a 1920-wide
    /// screen, a cursor at x 1918 or more pans right.
    /// </summary>
    public float moveCamMargin = 2.0f;
    public float moveCamSpeed = 10.0f;
    /// <summary>
    /// Fraction of the remaining gap to desiredPos that the camera parent covers each frame in
    /// MoveCam; at 0.08 a 10-unit gap closes by 0.8 units, so the glide speed depends on frame
    /// rate.
    /// </summary>
    public float moveCamSmoothness = 0.08f;
    /// <summary>
    /// Each bounds vector holds the maximum in x and the minimum in y: MoveCam clamps to the range
    /// from y to x, so the default keeps the camera parent between -60 and 40 on that axis.
    /// </summary>
    public Vector2 camBoundsX = new Vector2(40, -60);
    public Vector2 camBoundsZ = new Vector2(40, -60);
    public GameObject placeableBuildTest;

    /// <summary>
    /// The same list object is handed to UnitController in Start, so the spawn methods' Add calls
    /// and the controller's pruning of dead units both act on it.
    /// </summary>
    public List<BaseUnit> units;
    public BaseBuild[] builds;
    public Transform[] townHalls;
    
    public UnitController UnitController { get { return unitController; } }
    public PlayerInput PlayerInput { get { return input; } }
    public PlayerStates CurrState { get { return currState; } set { currState = value; } }
    public Camera Cam { get { return cam; } }

    public int Gold
    {
        get { return gold; }
        set { gold = value; }
    }
    public int Wood
    {
        get { return wood; }
        set { wood = value; }
    }
    public int Population
    {
        get { return population; }
        set { population = value; }
    }

    private UnitController unitController;
    private Vector3 desiredPos;
    private RtsCam rtsCam;
    private Camera cam;
    private PlayerInput input;
    private PlayerStates currState;

    //Units instanciation

    public GameObject villagerPrefab;
    public GameObject soldierPrefab;
    public GameObject knigthPrefab;
    public GameObject catapultPrefab;

    public float distanceCheckRespawn = 2.0f;
    public Transform respawnUnits;



    // Start is called before the first frame update
    void Start()
    {
        // The input object must exist before the controller's Init below receives it; Start
        // expects an RtsCam carrying a Camera among the camera parent's children.
        input = new PlayerInput();
        rtsCam = playerCamParentTransform.GetComponentInChildren<RtsCam>();
        cam = rtsCam.GetComponent<Camera>();
        // Panning starts from the parent's current position, so the camera doesn't jump on the
        // first frame.
        desiredPos = playerCamParentTransform.position;

        // Added at runtime and initialised at once, because UnitController.Update logs a message
        // and returns until Init has set its input and camera.
        unitController = this.gameObject.AddComponent<UnitController>();
        unitController.Init(input, cam);
        unitController.units = units;
    }

    // Update is called once per frame
    void Update()
    {
        float dt = Time.deltaTime;

        // Input is refreshed first so the camera and spawn checks below all read this frame's
        // values.
        input.UpdateInputs(dt);

        ScrollCam();
        MoveCam(dt);
        VillagerCreation();
        SoldierCreation();
        KnightCreation();
        CatapultCreation();

    }

    /// <summary>
    /// Draws the outline formed by adding the bounds' maximum and minimum offsets to this object's
    /// position, plus the camera's position and a 30-unit forward ray once Start has found the
    /// RtsCam.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Vector3 bIzq = transform.position;
        Vector3 bDer = bIzq;
        bDer.x += 1 * camBoundsX.x;
        bDer.z += 1 * camBoundsZ.x;

        Vector3 aIzq = transform.position;
        aIzq.x += 1 * camBoundsX.x;
        aIzq.z += 1 * camBoundsZ.y;

        Vector3 aDer = transform.position;
        aDer.x += 1 * camBoundsX.y;
        aDer.z += 1 * camBoundsZ.x;

        Vector3 bIzqadelante = transform.position;
        bIzqadelante.x += 1 * camBoundsX.y;
        bIzqadelante.z += 1 * camBoundsZ.y;

        Gizmos.DrawLine(bDer, aIzq);
        Gizmos.DrawLine(aIzq, bIzqadelante);
        Gizmos.DrawLine(bIzqadelante, aDer);
        Gizmos.DrawLine(aDer, bDer);

        Gizmos.color = Color.magenta;
        if (rtsCam != null)
            Gizmos.DrawSphere(rtsCam.transform.position, 0.75f);

        Gizmos.color = Color.blue;
        if (rtsCam != null)
            Gizmos.DrawLine(rtsCam.transform.position, rtsCam.transform.position + rtsCam.transform.forward * 30.0f);
    }

    /// <summary>
    /// Starting stock; spawning spends gold, while CreatePlaceableBuild only checks wood and gold
    /// without deducting them.
    /// </summary>
    [SerializeField]
    private int gold = 1000;
    [SerializeField]
    private int wood = 2000;

    /// <summary>
    /// Raised by one for every unit spawned in this class.
    /// </summary>
    [SerializeField]
    private int population = 10;




    /// <summary>
    /// Key 1 spawns a villager for 50 gold, so a press with 49 gold or less does nothing; only the
    /// villager and catapult spawns give the unit a reference back to this player.
    /// </summary>
    void VillagerCreation()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if(gold >= 50)
            {
                GameObject villager = Instantiate(villagerPrefab, respawnUnits.position, Quaternion.identity);
                Villager v = villager.GetComponent<Villager>();
                v.playerRef = this;
                units.Add(v);
                gold -= 50;
                population++;
            }
        }
        
    }

    /// <summary>
    /// Key 2 spawns a soldier for 100 gold at respawnUnits, adds its BaseUnit to the shared list
    /// and raises population by one.
    /// </summary>
    void SoldierCreation()
    {
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            if (gold >= 100)
            {
                GameObject soldier = Instantiate(soldierPrefab, respawnUnits.position, Quaternion.identity);
                units.Add(soldier.GetComponent<BaseUnit>());
                gold -= 100;
                population++;
            }
        }
    }

    /// <summary>
    /// Key 3 spawns a knight the same way for 150 gold.
    /// </summary>
    void KnightCreation()
    {
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            if (gold >= 150)
            {
                GameObject knigth = Instantiate(knigthPrefab, respawnUnits.position, Quaternion.identity);
                units.Add(knigth.GetComponent<BaseUnit>());
                gold -= 150;
                population++;
            }
        }
    }

    /// <summary>
    /// Key 4 spawns a catapult for 200 gold and, like the villager, sets its playerRef.
    /// </summary>
    void CatapultCreation()
    {
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (gold >= 200)
            {
                GameObject catapult = Instantiate(catapultPrefab, respawnUnits.position, Quaternion.identity);
                Catapult c = catapult.GetComponent<Catapult>();

                c.playerRef = this;

                units.Add(catapult.GetComponent<BaseUnit>());
                gold -= 200;
                population++;
            }
        }
    }

    /// <summary>
    /// A scroll reaches the RtsCam only when the input's scroll timer has reached its minimum and
    /// the wheel moved; resetting the timer to zero makes later scrolls wait until it reaches the
    /// minimum again, limiting zoom to one step per interval.
    /// </summary>
    private void ScrollCam()
    {
        if (input.TimeBetweenScrolls >= input.MinTimeBetweenScrolls)
        {
            if (input.MouseScroll != 0.0f)
            {
                input.TimeBetweenScrolls = 0.0f;
                rtsCam.GoSelectedScrollingPoint(input.MouseScroll);
            }
        }
    }

    private void MoveCam(float dt)
    {
        //Dirección movimiento
        Vector3 dir = Vector3.zero;
        // A cursor at the right edge or a positive horizontal axis pans right; because the left
        // test is an else branch, both at once pan right, and the vertical check below works the
        // same way.
        if (input.MousePosition.x >= Screen.width - moveCamMargin || input.HorAxis > 0.0f)
        {
            dir.x = moveCamSpeed;
        }
        else if (input.MousePosition.x <= moveCamMargin || input.HorAxis < (-0.0f))
        {
            dir.x = -moveCamSpeed;
        }

        if (input.MousePosition.y >= Screen.height - moveCamMargin || input.VerAxis > 0.0f)
        {
            dir.z = moveCamSpeed;
        }
        else if (input.MousePosition.y <= moveCamMargin || input.VerAxis < (-0.0f))
        {
            dir.z = -moveCamSpeed;
        }


        // Rotating by minus the parent's pitch before TransformDirection cancels its tilt, so
        // panning follows the parent's facing across the ground instead of tilting toward it.
        float xAngle = playerCamParentTransform.localEulerAngles.x;
        Vector3 rotateToEliminateXAxis = new Vector3(-xAngle, 0, 0);
        Quaternion rot = Quaternion.Euler(rotateToEliminateXAxis);

        dir = rot * dir;
        dir = playerCamParentTransform.TransformDirection(dir);

        //Aplicar movimiento suavizado.
        desiredPos += dir * dt;
        // The target is clamped here and the smoothed position again below, so neither can leave
        // the bounds; dir was scaled by dt, making moveCamSpeed a rate in units per second.
        desiredPos.x = Mathf.Clamp(desiredPos.x, camBoundsX.y, camBoundsX.x);
        desiredPos.z = Mathf.Clamp(desiredPos.z, camBoundsZ.y, camBoundsZ.x);


        // With smoothness 0.08, a parent at x 0 and a target at x 10 lands at x 0.8 this frame.
        Vector3 auxPos = Vector3.Lerp(playerCamParentTransform.position, desiredPos, moveCamSmoothness);
        auxPos.x = Mathf.Clamp(auxPos.x, camBoundsX.y, camBoundsX.x);
        auxPos.z = Mathf.Clamp(auxPos.z, camBoundsZ.y, camBoundsZ.x);
        playerCamParentTransform.position = auxPos;
    }

    /// <summary>
    /// Starts placing a building: it refuses while a ghost is already being dragged or when wood is
    /// under 100 or gold under 20, and casts from Camera.main rather than the RtsCam camera.
    /// </summary>
    public void CreatePlaceableBuild(GameObject prefab)
    {
        if (currState == PlayerStates.DraggingBuild || Wood < 100 || Gold < 20)
            return;

        Ray ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
        RaycastHit hit;
        // The state switches to DraggingBuild only when the ray hits the terrain and a ghost is
        // spawned.
        if (Physics.Raycast(ray, out hit, RaycastPrefs.MaxRayDistToTerrain, RaycastPrefs.TerrainLayerMask))
        {
            currState = PlayerStates.DraggingBuild;
            Vector3 pos = hit.point;
            GameObject obj = GameObject.Instantiate(placeableBuildTest, pos, Quaternion.identity);
        }
    }

    /// <summary>
    /// Forwards the button press only to the first Catapult found in the controller's selection;
    /// other selected catapults are left alone.
    /// </summary>
    public void CatapultShootMode()
    {
        for (int i = 0; i < unitController.SelectedElements.Count; i++)
        {
            Catapult c = unitController.SelectedElements[i] as Catapult;
            if (c != null)
            {
                c.ButtonClicked();
                return;
            }
        }
    }
}
