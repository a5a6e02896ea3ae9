/*
 * Base for mobile units. Start caches the nav agent, nav obstacle, ragdoll rigidbodies and joints,
 * and the animator. It makes every ragdoll body kinematic, clears Enemy and stores the spawn point
 * as GuardPosition. Each Update, a unit that is nearly stopped within 1 unit of its destination,
 * and not following a pivot, drops its path and switches from NavMeshAgent to NavMeshObstacle.
 * Touching another unit's trigger runs the same arrival check. SearchEnemy finds the nearest
 * collider on the enemy layer around a point and, if that unit is alive, stores it as Enemy. The
 * public properties let the state classes drive and dismantle the unit.
 */
using UnityEngine;
using UnityEngine.AI;

public abstract class BaseUnit : Clickable
{
    public AudioClip[] onSelectedQuotes;
    public AudioClip[] onOrderQuotes;
    public AudioClip onAttackSound;

    public float timeDieAnimation = 8f; //just in case we have a dieing animation
    public float timeToDissapear = 3.0f;
    /// <summary>
    /// Used by DestroyCatapult as a per-second offset. The defaults sink the body 1 unit per
    /// second, so about 3 units over the 3 second timeToDissapear.
    /// </summary>
    public Vector3 speedDissapearing = new Vector3(0, -1.0f, 0);
    public float timeAttackReload = 1.0f;
    public float damage = 5.0f;
    /// <summary>
    /// The radius of the OverlapSphere in SearchEnemy.
    /// </summary>
    public float maxDistToEnemies = 15.0f;

    NavMeshAgent navMeshAgent;
    NavMeshObstacle navMeshObstacle;
    Rigidbody[] ragdollRigidbody;
    CharacterJoint[] ragdollCharacterJoint;
    UnitsGroup groupReference;
    Animator animator;

    public float speed = 5f;
    public float attackVolume = 0.05f;

    bool moving;
    Vector3 newDestination;
    bool playerOrderReceived = false;
    bool followingPivot;

    /// <summary>
    /// Serialized so it shows in the inspector, but Start sets it to null anyway.
    /// </summary>
    [SerializeField] BaseUnit enemy;

    Vector3 guardPosition;

    public NavMeshAgent NavMeshAgent
    {
        get { return navMeshAgent; }
        set { navMeshAgent = value; }
    }

    public Rigidbody[] RagdollRigidBody
    {
        get { return ragdollRigidbody; }
        set { ragdollRigidbody = value; }
    }

    public Animator Animator
    {
        get { return animator; }
        set { animator = value; }
    }

    public CharacterJoint[] RagdollCharacterJoint
    {
        get { return ragdollCharacterJoint; }
        set { ragdollCharacterJoint = value; }
    }

    public NavMeshObstacle NavMeshObstacle
    {
        get { return navMeshObstacle; }
        set { navMeshObstacle = value; }
    }

    public bool Moving
    {
        get { return moving; }
        set { moving = value; }
    }

    public UnitsGroup GroupReference
    {
        get { return groupReference; }
        set { groupReference = value; }
    }

    public Vector3 NewDestination
    {
        get { return newDestination; }
        set { newDestination = value; }
    }

    public bool PlayerOrderReceived
    {
        get { return playerOrderReceived; }
        set { playerOrderReceived = value; }
    }

    public BaseUnit Enemy
    {
        get { return enemy; }
        set { enemy = value; }
    }

    public Vector3 GuardPosition
    {
        get { return guardPosition; }
        set { guardPosition = value; }
    }

    public bool FollowingPivot
    {
        get { return followingPivot; }
        set { followingPivot = value; }
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        navMeshAgent = GetComponent<NavMeshAgent>();
        navMeshObstacle = GetComponent<NavMeshObstacle>();
        ragdollRigidbody = GetComponentsInChildren<Rigidbody>();
        RagdollCharacterJoint = GetComponentsInChildren<CharacterJoint>();
        animator = GetComponent<Animator>();
        groupReference = null; //set in the allocate function


        // Copied once, so later changes to speed do not reach the agent.
        navMeshAgent.speed = speed;

        //ragdolls are enabled initially, make them kinematic so we can move the capsule around
        for (int i = 0; i < ragdollRigidbody.Length; ++i)
        {
            ragdollRigidbody[i].isKinematic = true;
        }

        Enemy = null;

        // Records where the unit spawned, not where it later stands.
        GuardPosition = transform.position;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if (navMeshAgent != null)
        {
            // When the unit moves at 2 or more with no path (for example after ResetPath or when
            // pushed), it turns to face its motion.
            if (navMeshAgent.velocity.magnitude >= 2 && !navMeshAgent.hasPath)
            {
                transform.forward = navMeshAgent.velocity.normalized;
            }

            // Thresholds are speed at most 1 and distance under 1 unit. Disabling the agent before
            // enabling the obstacle means the two are never on together. Whoever gives the next
            // move must undo this, as SetupVillagerToBuild does by disabling the obstacle.
            if (NavMeshAgent.velocity.magnitude <= 1 && NavMeshAgent.enabled)
            {
                if ((transform.position - NavMeshAgent.destination).magnitude < 1 && !FollowingPivot)
                {
                    NavMeshAgent.ResetPath();
                    NavMeshAgent.enabled = false;
                    NavMeshObstacle.enabled = true;
                }


            }
        }
    }

    
    /// <summary>
    /// The same arrival swap as Update, but with no speed check. A unit bumped by another near its
    /// goal settles at once.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.GetComponentInParent<BaseUnit>() != null)
        {
            // Unity's bool conversion on the agent fails once DestroyCatapult has destroyed it, so
            // this branch is skipped for a dismantled catapult.
            if (navMeshAgent)
            {
                if ((transform.position - NavMeshAgent.destination).magnitude < 1 && !FollowingPivot)
                {
                    NavMeshAgent.ResetPath();
                    NavMeshAgent.enabled = false;
                    NavMeshObstacle.enabled = true;
                }
            }
        }
    }

    public bool SearchEnemy(Vector3 position)
    {
        // The sphere is centred on the given position, but the distances below are measured from
        // this unit's own transform.
        Collider[] collisions = Physics.OverlapSphere(position, maxDistToEnemies, RaycastPrefs.EnemyLayerMask);
        Transform candidate = null;

        float smallestDist = float.PositiveInfinity;
        Vector3 myPosition = transform.position;
        foreach (Collider enemy in collisions)
        {
            float dist = Vector3.Distance(enemy.transform.position, myPosition);
            if (dist < smallestDist)
            {
                candidate = enemy.transform;
                smallestDist = dist;
            }
        }

        if (candidate != null)
        {
            // Only the single nearest candidate is checked for Dead. If it is dead, the method
            // returns false without trying the next one.
            BaseUnit enemyUnit = candidate.GetComponent<BaseUnit>();
            if (enemyUnit.Dead == false)
            {
                Enemy = candidate.GetComponent<BaseUnit>();
                return true;
            }
            else
            { 
                return false;
            }
        }
        else
        {
            // Nothing in range. In both false paths Enemy keeps its previous value.
            return false;
        }
    }
}
