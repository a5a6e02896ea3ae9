/*
 * The moving catapult state. Its transitions are checked in priority order: death goes to dying,
 * the shoot button goes to shoot mode, and agent speed at or below Mathf.Epsilon goes back to
 * idle.
 */
using UnityEngine;

public class RunCatapult : BaseState
{
    public override int TypeIdentifier { get { return (int)CatapultStateEnum.RunCatapult; } }

    Catapult catapultRef = null;

    public RunCatapult(BaseStateMachine stateMachine, Catapult newCat) : base(stateMachine)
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
        // As in IdleCatapult, death outranks the shoot button.
        if (catapultRef.Dead)
        {
            return (int)CatapultStateEnum.DyingCatapult;
        }

        else if (catapultRef.ShootButtonClicked == true)
        {
            return (int)CatapultStateEnum.ShootModeCatapult;
        }

        else if (catapultRef.NavMeshAgent.velocity.magnitude <= Mathf.Epsilon)
        {
            return (int)CatapultStateEnum.IdleCatapult;
        }

        return TypeIdentifier;
    }
}
