/*
 * Villager unit that owns a VillagerStateMachine, created in Start and advanced every frame with
 * Time.deltaTime. It exposes the fields and helpers its states read and change: resource target
 * and flags, carried gold and wood, and the pending or current build. RunVillager, for example,
 * uses DistToBuildPos and GetClosestTree to decide when to start building or retarget a tree.
 * VillagerStateMachine maps integer state ids to state objects in the states array it fills.
 */
using UnityEngine;
using UnityEngine.AI;

public class Villager : BaseUnit
{
    public Transform targetResource; //transform for the mine or tree
    public Vector3 targetResourcePosition; //center of the mine or tree
    public bool mining; //to know if it has to go back to him after delivering the gold
    public bool choping;//to know if it has to go back to him after delivering the wood
    public int gold;
    public int wood;
    public Player playerRef; //pseudosingleton
    public Transform townHall; //pseudosingleton

    private VillagerStateMachine villagerStateMachine;
    private BaseBuild buildBeingBuilt;
    private Vector3 buildPos = Vector3.zero;
    private bool goingToRepair;
    private bool onTheWayToBuild;
    /// <summary>
    /// Distance in world units within which RunVillager switches a villager on its way to build
    /// into the building state.
    /// </summary>
    private float minDistToStartBuilding = 3.5f;

    public override ClickableTypes ClickableType { get { return ClickableTypes.Villager; } }
    public float MinDistToStartBuilding { get { return minDistToStartBuilding; } }
    public bool OnTheWayToBuild { get { return onTheWayToBuild; } set { onTheWayToBuild = value; } }
    public Vector3 BuildPos { get { return buildPos; } set { buildPos = value; } }
    public GameObject NextBuildPrefab { get; set; }
    public BaseBuild BuildBeingBuilt
    {
        get { return buildBeingBuilt; }
        set
        {
            buildBeingBuilt = value;
        }
    }
    public bool GoingToRepair { get { return goingToRepair; } set { goingToRepair = value; } }

    protected override void Start()
    {
        base.Start();

        villagerStateMachine = new VillagerStateMachine(this);
        targetResource = null;
    }

    protected override void Update()
    {
        base.Update();
        float dt = Time.deltaTime;
        villagerStateMachine.Update(dt);
    }

    /// <summary>
    /// Look for the tree position within 5m from your mouse click
    /// </summary>
    public bool GetClosestTree()
    {
        // The search is centred on targetResourcePosition, but the winner is the Wood collider
        // nearest to the villager itself; on failure targetResource keeps its previous value.
        Collider[] cols = Physics.OverlapSphere(targetResourcePosition, 5f, RaycastPrefs.ResourcesLayerMask);
        Transform best = null;

        float minDist = float.PositiveInfinity;
        Vector3 curPos = transform.position;
        foreach (Collider col in cols)
        {
            if (col.GetComponent<Wood>() != null)
            {
                float dist = Vector3.Distance(col.transform.position, curPos);
                if (dist < minDist)
                {
                    best = col.transform;
                    minDist = dist;
                }
            }
        }

        if (best != null)
        {
            targetResource = best;
            return true;
        }
        return false;
    }

    public float DistToBuildPos()
    {
        // Infinity when no build is pending, so any comparison against MinDistToStartBuilding
        // fails.
        float dist = float.PositiveInfinity;
        if (OnTheWayToBuild)
        {
            dist = (transform.position - buildPos).magnitude;
        }
        return dist;
    }

    public void PointVillagerToBuild()
    {
        // The direction keeps its y component, so a build point higher or lower than the villager
        // tilts it.
        Vector3 direction = (buildPos - transform.position).normalized;
        var lookPos = new Vector3(direction.x, direction.y, direction.z);
        lookPos.Normalize();
        var rotation = Quaternion.LookRotation(lookPos, transform.up);
        transform.rotation = rotation;
    }

    public void BuildAssignedBuild()
    {
        //if you already have a build being built, then you're repairing
        if (buildBeingBuilt != null)
        {
            buildBeingBuilt.BeingBuilt = true;
        }

        // Without a pending prefab the call only resumes the existing build.
        if (NextBuildPrefab == null)
            return;

        GameObject instance = Instantiate(NextBuildPrefab, BuildPos, Quaternion.identity);
        // Each new build costs a fixed 100 wood and 20 gold, deducted here.
        playerRef.Wood -= 100;
        playerRef.Gold -= 20;
        buildBeingBuilt = instance.GetComponent<BaseBuild>();
        buildBeingBuilt.BeingBuilt = true;
        // Clearing the prefab means a second call resumes the new build instead of placing
        // another.
        NextBuildPrefab = null;
    }

    public void LeaveCurrBuildBeingBuilt()
    {
        // Only a villager currently in the building state releases its build, clearing the
        // BeingBuilt flag before dropping the reference.
        if (villagerStateMachine.CurrState == VillagerStateMachine.BUILDING_VILLAGER_STATE && buildBeingBuilt != null)
        {
            buildBeingBuilt.BeingBuilt = false;
            buildBeingBuilt = null;
        }
    }

    /// <summary>
    /// Returns false when no build is assigned; otherwise it asks the build whether its
    /// construction has ended.
    /// </summary>
    public bool CurrentBuildBeingBuiltFinished()
    {
        bool res = false;
        if (buildBeingBuilt != null)
            res = BuildBeingBuilt.HasEndedConstruction();
        return res;
    }
}

public class VillagerStateMachine : BaseStateMachine
{
    private Villager villagerRef;

    public VillagerStateMachine(Villager newVill)
    {
        VillagerRef = newVill;
    }

    #region PROPERTIES
    public override int InitialState { get { return VillagerStateMachine.IDLE_VILLAGER_STATE; } }
    public override int NumStates { get { return NUM_VILLAGER_STATES; } }

    public Villager VillagerRef { get { return villagerRef; } set { villagerRef = value; } }
    #endregion

    #region ENUMERATE_STATES
    /// <summary>
    /// State ids double as indices into the states array, so they must be distinct and cover 0 to
    /// NUM_VILLAGER_STATES - 1.
    /// </summary>
    public const int IDLE_VILLAGER_STATE = 0;
    public const int RUN_VILLAGER_STATE = 1;
    public const int GET_RESOURCE_VILLAGER_STATE = 2;
    public const int RETURN_RESOURCE_VILLAGER_STATE = 3;
    public const int BUILDING_VILLAGER_STATE = 4;
    public const int DYING_VILLAGER_STATE = 5;
    public const int DESTROY_VILLAGER_STATE = 6;

    public const int NUM_VILLAGER_STATES = 7; //Number of states, just to make sure that this number is correctly configured
    #endregion

    protected override void FillCustomStates()
    {
        // Each id gets one state instance bound to this machine and villager.
        states[IDLE_VILLAGER_STATE] = new IdleVillager(this, VillagerRef);
        states[RUN_VILLAGER_STATE] = new RunVillager(this, VillagerRef);
        states[GET_RESOURCE_VILLAGER_STATE] = new GetResourceVillager(this, VillagerRef);
        states[RETURN_RESOURCE_VILLAGER_STATE] = new ReturnResourceVillager(this, VillagerRef);
        states[BUILDING_VILLAGER_STATE] = new BuildingVillager(this, villagerRef);
        states[DYING_VILLAGER_STATE] = new DyingVillager(this, villagerRef);
        states[DESTROY_VILLAGER_STATE] = new DestroyVillager(this, villagerRef);
    }
}
