/*
 * A creep unit. Start caches its legacy Animation and builds a CreepStateMachine, which Update
 * ticks after BaseUnit's update. SearchEnemyCreep scans the player's units list and sets Enemy to
 * the nearest unit that is not a Creep. It applies no range limit and no Dead check.
 */
using UnityEngine;

public class Creep : BaseUnit
{
    public Player player;

    private CreepStateMachine creepStateMachine;

    public override ClickableTypes ClickableType { get { return ClickableTypes.Creep; } }

    Animation animation;

    public Animation Animation
    {
        get
        {
            return animation;
        }

        set
        {
            animation = value;
        }
    }

    protected override void Start()
    {
        base.Start();
        animation = GetComponent<Animation>();

        creepStateMachine = new CreepStateMachine(this);
    }

    protected override void Update()
    {
        base.Update();

        creepStateMachine.Update(Time.deltaTime);
    }

    public bool SearchEnemyCreep(Vector3 position)
    {
        Transform candidate = null;

        float smallestDist = float.PositiveInfinity;
        Vector3 myPosition = transform.position;
        // Distances below are measured from this creep's own transform.
        foreach(BaseUnit enemy in player.units)
        {
            // Skips Creeps, so the spiders that SpiderNest adds to the same list never target one
            // another.
            if (enemy.GetComponent<BaseUnit>() != null && enemy.GetComponent<Creep>() == null)
            {
                float dist = Vector3.Distance(enemy.transform.position, myPosition);
                if(dist < smallestDist)
                {
                    candidate = enemy.transform;
                    smallestDist = dist;
                }
            }
        }

        if (candidate != null)
        {
            Enemy = candidate.GetComponent<BaseUnit>();
            return true;
        }
        // Enemy is left unchanged when no candidate is found.
        return false;
    }
}
