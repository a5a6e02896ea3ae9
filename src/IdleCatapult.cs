/*
 * The resting catapult state. It does no per-frame work. Its transitions are checked in priority
 * order: death, then the shoot button, then any agent movement.
 */
using UnityEngine;

public class IdleCatapult : BaseState
{
    public override int TypeIdentifier { get { return (int)CatapultStateEnum.IdleCatapult; } }

    Catapult catapultRef = null;

    public IdleCatapult(BaseStateMachine stateMachine, Catapult newCat) : base(stateMachine)
    {
        catapultRef = newCat;
    }

    public override void EnterState()
    {
        base.EnterState();
    }

    public override void Update(float dt)
    {
        base.Update(dt);
    }

    public override int MustChangeState()
    {
        // Death is checked first, so a dead catapult goes to dying even with the shoot button
        // raised.
        if(catapultRef.Dead)
        {
            return (int)CatapultStateEnum.DyingCatapult;
        }

        else if(catapultRef.ShootButtonClicked == true)
        {
            return (int)CatapultStateEnum.ShootModeCatapult;
        }

        else if(catapultRef.NavMeshAgent.velocity.magnitude >= Mathf.Epsilon)
        {
            // Any speed of at least Mathf.Epsilon counts as moving.
            return (int)CatapultStateEnum.RunCatapult;
        }

        return TypeIdentifier;
    }
}
