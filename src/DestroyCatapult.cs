/*
 * The catapult's final state. On entry it destroys the nav agent and every ragdoll joint and
 * rigidbody. Each update then sinks the body by speedDissapearing per second and destroys the
 * GameObject once timeToDissapear has passed. MustChangeState always returns this state, so it is
 * never left.
 */
using UnityEngine;

public class DestroyCatapult : BaseState
{
    public override int TypeIdentifier { get { return (int)CatapultStateEnum.DestroyCatapult; } }

    Catapult catapultRef = null;
    float destroyTimer = 0f;

    public DestroyCatapult(BaseStateMachine stateMachine, Catapult newCat) : base(stateMachine)
    {
        catapultRef = newCat;
    }

    public override void EnterState()
    {
        base.EnterState();
        // BaseUnit.Update and OnTriggerEnter test the agent before using it, so they skip it once
        // it is gone.
        Object.Destroy(catapultRef.NavMeshAgent);
        for (int i = 0; i < catapultRef.RagdollCharacterJoint.Length; ++i)
        {
            Object.Destroy(catapultRef.RagdollCharacterJoint[i]);
        }
        for (int i = 0; i < catapultRef.RagdollRigidBody.Length; ++i)
        {
            Object.Destroy(catapultRef.RagdollRigidBody[i]);
        }
    }

    public override void Update(float dt)
    {
        base.Update(dt);
        
        destroyTimer += dt;
        // With defaults of (0, −1, 0) and 3 s, the body drops about 3 units before removal.
        catapultRef.transform.position += catapultRef.speedDissapearing * dt;

        if (destroyTimer >= catapultRef.timeToDissapear)
        {
            Object.Destroy(catapultRef.gameObject);
        }
    }

    public override int MustChangeState()
    {
        return TypeIdentifier;
    }
}
