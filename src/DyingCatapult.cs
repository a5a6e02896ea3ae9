/*
 * Switches a dead catapult to ragdoll physics. On entry it destroys the Animator, disables the nav
 * agent and makes every ragdoll rigidbody non-kinematic. It counts time and hands over to
 * DestroyCatapult once timeDieAnimation has elapsed (8 s by default).
 */
using UnityEngine;

public class DyingCatapult : BaseState
{
    public override int TypeIdentifier { get { return (int)CatapultStateEnum.DyingCatapult; } }

    Catapult catapultRef = null;
    float deadTimer = 0f;

    public DyingCatapult(BaseStateMachine stateMachine, Catapult newCat) : base(stateMachine)
    {
        catapultRef = newCat;
    }

    public override void EnterState()
    {
        base.EnterState();
        // Removing the Animator stops it posing the bones the ragdoll now moves.
        Object.Destroy(catapultRef.Animator);
        catapultRef.NavMeshAgent.enabled = false;

        for (int i = 0; i < catapultRef.RagdollRigidBody.Length; ++i)
        {
            catapultRef.RagdollRigidBody[i].isKinematic = false;
        }
    }

    public override void Update(float dt)
    {
        base.Update(dt);
        deadTimer += dt;
        //lasting some time after death. can add more logic here.
    }

    public override int MustChangeState()
    {
        // Checked every update, so with the default 8 s the switch happens on the first update at
        // or past 8 s.
        return deadTimer >= catapultRef.timeDieAnimation ? (int)CatapultStateEnum.DestroyCatapult : TypeIdentifier;
    }


}
