using UnityEngine;

public class DayCreep : BaseState
{
	private Creep creepRef;

	private Vector3 enemyPreviousPosition;

	private bool enemy;

	private float timerAttack;

	public override int TypeIdentifier => (int)CreepStates.Day;

	public DayCreep(BaseStateMachine stateMachine, Creep newCreep)
		: base(stateMachine)
	{
		creepRef = newCreep;
		enemy = false;
	}

	public override void EnterState()
	{
		base.EnterState();
		creepRef.Animation.Play("Run");
		creepRef.PlayerOrderReceived = false;
	}

	public override void Update(float dt)
	{
		base.Update(dt);
	}

	/// <summary>
	/// Engaging takes two calls. The first frees the obstacle. The next records the guard spot and
	/// switches to guard mode if the foe still exists.
	/// </summary>
	public override int MustChangeState()
	{
		if (creepRef.Dead)
		{
			return (int)CreepStates.Dead;
		}
		if (enemy)
		{
			if (creepRef.Enemy != null)
			{
				enemy = false;
				creepRef.Moving = true;
				creepRef.NewDestination = creepRef.Enemy.transform.position;
				creepRef.GuardPosition = creepRef.transform.position;
				creepRef.Animation.Play("Run");
				return (int)CreepStates.GuardMode;
			}
			// The foe vanished between calls, so the obstacle is restored and the creep stays in
			// this state.
			enemy = false;
			creepRef.NavMeshObstacle.enabled = true;
		}
		if (creepRef.SearchEnemyCreep(creepRef.transform.position))
		{
			enemy = true;
			creepRef.NavMeshObstacle.enabled = false;
		}
		return TypeIdentifier;
	}
}
