using UnityEngine;

public class IdleKnight : BaseState
{
	private Knight knightRef;

	private int animationHash;

	private bool run;

	public override int TypeIdentifier => (int)KnightStates.Idle;

	public IdleKnight(BaseStateMachine stateMachine, Knight newKni)
		: base(stateMachine)
	{
		knightRef = newKni;
		animationHash = Animator.StringToHash("Moving");
	}

	public override void EnterState()
	{
		base.EnterState();
		knightRef.Animator.SetBool(animationHash, false);
	}

	public override void Update(float dt)
	{
		base.Update(dt);
	}

	/// <summary>
	/// As in creep idle, engaging takes two calls: spot and free the obstacle, then record the
	/// guard spot and switch to guard.
	/// </summary>
	public override int MustChangeState()
	{
		if (knightRef.Dead)
		{
			return (int)KnightStates.Dead;
		}
		if (run)
		{
			if (knightRef.Enemy != null)
			{
				knightRef.Moving = true;
				knightRef.NewDestination = knightRef.Enemy.transform.position;
				run = false;
				knightRef.GuardPosition = knightRef.transform.position;
				return (int)KnightStates.GuardMode;
			}
			// The foe vanished between calls, so the obstacle is restored.
			run = false;
			knightRef.NavMeshObstacle.enabled = true;
		}
		if (knightRef.SearchEnemy(knightRef.transform.position))
		{
			run = true;
			knightRef.NavMeshObstacle.enabled = false;
		}
		// Any agent movement, such as a move order, switches the knight to run.
		if (knightRef.NavMeshAgent.velocity.magnitude >= Mathf.Epsilon)
		{
			return (int)KnightStates.Run;
		}
		return TypeIdentifier;
	}
}
