/*
 * Knight movement state. It raises the "Moving" flag and clears any pending order on entry. While
 * a foe exists, Update keeps the agent's destination on the foe. MustChangeState picks death
 * first, then attack when in reach, then idle once the agent stops.
 */
using UnityEngine;

public class RunKnight : BaseState
{
	private Knight knightRef;

	private int animationHash;

	public override int TypeIdentifier => (int)KnightStates.Run;

	public RunKnight(BaseStateMachine stateMachine, Knight newKni)
		: base(stateMachine)
	{
		knightRef = newKni;
		animationHash = Animator.StringToHash("Moving");
	}

	public override void EnterState()
	{
		base.EnterState();
		knightRef.Animator.SetBool(animationHash, true);
		knightRef.PlayerOrderReceived = false;
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		if (knightRef.Enemy)
		{
			// Re-targeting every frame keeps the chase on a foe that is moving.
			knightRef.NavMeshAgent.destination = knightRef.Enemy.transform.position;
		}
	}

	public override int MustChangeState()
	{
		if (knightRef.Dead)
		{
			return (int)KnightStates.Dead;
		}
		// The knight is in reach within both obstacle radii plus 0.75, which switches it to attack.
		if (knightRef.Enemy && Vector3.Distance(knightRef.transform.position, knightRef.Enemy.transform.position) <= knightRef.Enemy.NavMeshObstacle.radius + knightRef.NavMeshObstacle.radius + 0.75f)
		{
			// Example: with both radii at 0.5, any distance up to 1.75 switches the knight to
			// attack.
			return (int)KnightStates.AttackMode;
		}
		if (knightRef.NavMeshAgent.velocity.magnitude <= Mathf.Epsilon)
		{
			// This runs after the reach test, so a knight that stops next to its foe attacks
			// rather than idling.
			return (int)KnightStates.Idle;
		}
		return TypeIdentifier;
	}
}
