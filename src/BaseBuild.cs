/*
 * Runs a building through timed construction stages. Start shows the first-stage mesh and calls
 * the child Healthbar's TakeDamage with its full MaxHp. While beingBuilt is true, each Update adds
 * ten times the frame time to buildProgress, which is clamped to 0–100, and calls TakeDamage with
 * the same amount negated. The child mesh switches to the second model once progress reaches 50
 * and to the finished model at 100. HasEndedConstruction reports whether progress has reached 100.
 */
using UnityEngine;


public class BaseBuild : Clickable
{
    public Mesh firstConstructionPrefab;
    public Mesh secondConstructionPrefab;
    public Mesh finishedConstructionPrefab;

    public override ClickableTypes ClickableType { get { return ClickableTypes.BaseBuild; } }

    public bool BeingBuilt
    {
        get { return beingBuilt; }
        set { beingBuilt = value; }
    }

    public enum BuildState
    {
        Invalid = -1,
        First,
        Second,
        Finished,
        Count
    }

    public BuildState ConstructionState
    {
        get { return constructionState; }
        set { constructionState = value; }
    }

    /// <summary>
    /// Never assigned in the code shown, so it starts at the enum's zero value, First, which
    /// matches the mesh that Start shows.
    /// </summary>
    BuildState constructionState;
    bool beingBuilt = true;

    protected float buildProgress = 0f;

    Healthbar hpBar;

    protected override void Start()
    {
        base.Start();
        GetComponentInChildren<MeshFilter>().mesh = firstConstructionPrefab;
        hpBar = GetComponentInChildren<Healthbar>();
        hpBar.MaxHp = maxHp;
        // The amount equals MaxHp and has the opposite sign to the per-frame call in
        // UpdateConstruction, so the bar and buildProgress move together.
        hpBar.TakeDamage(hpBar.MaxHp);
    }

    protected override void Update()
    {
        base.Update();

        float dt = Time.deltaTime;
        // Construction runs ten times faster than real time. A full 0–100 build takes about 10
        // seconds, with the stage-two mesh at about 5 seconds.
        dt *= 10f;
        if (beingBuilt) { UpdateConstruction(dt); }
    }

    protected void UpdateConstruction(float dt)
    {
        // After the clamp, progress never goes above 100. A finished or paused build returns here
        // and does no further mesh or health work.
        if (buildProgress >= 100 || !beingBuilt) { return; }

        buildProgress += dt;
        buildProgress = Mathf.Clamp(buildProgress, 0, 100);
        hpBar.TakeDamage(-dt);

        switch (constructionState)
        {
            case BuildState.First:
            {
                if (buildProgress >= 50)
                {
                    GetComponentInChildren<MeshFilter>().mesh = secondConstructionPrefab;
                    constructionState = BuildState.Second;
                }
                break;
            }
            case BuildState.Second:
            {
                if (buildProgress >= 100)
                {
                    GetComponentInChildren<MeshFilter>().mesh = finishedConstructionPrefab;
                    constructionState = BuildState.Finished;
                }
                break;
            }
            case BuildState.Finished:
            {
                break;
            }
            default:
                // This is reached for Invalid, Count or any cast value outside First..Finished.
                Debug.Log("The construction state of the build is in a wrong state! " + constructionState);
                break;
        }
    }



    public bool HasEndedConstruction()
    {
        // The check uses progress, not constructionState.
        return buildProgress >= 100 ? true : false;
    }
}
