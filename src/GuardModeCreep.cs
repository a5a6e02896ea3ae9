/*
 * Creep guard behaviour. Update attacks a foe within reach, or else chases it once its own
 * obstacle has been freed. MustChangeState drops the foe when it strays more than maxDistToEnemies
 * from GuardPosition, looking for another near that spot or walking back. Arriving back, detected
 * as a stopped agent, returns the creep to Day.
 */
using UnityEngine;

/// <summary>
/// The creep chases and hits a foe near GuardPosition. It returns to idle once back at that
/// spot with no foe left.
/// </summary>
public class GuardModeCreep : BaseState
{
	private Creep creepRef;

	private Vector3 enemyPreviousPosition;

	/// <summary>
	/// True while walking back to GuardPosition; MustChangeState uses it to detect arrival.
	/// </summary>
	private bool goBackToGuardPosition;

	private float timerAttack;

	public override int TypeIdentifier => (int)CreepStates.GuardMode;

	public GuardModeCreep(BaseStateMachine stateMachine, Creep newCreep)
		: base(stateMachine)
	{
		creepRef = newCreep;
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		if (creepRef.Enemy == null || creepRef.Enemy.Dead)
		{
			return;
		}
		// Reach adds both obstacle radii plus 1.5. Example: radii of 0.5 and 0.5 give 2.5.
		if (Vector3.Distance(creepRef.transform.position, creepRef.Enemy.transform.position) <= creepRef.NavMeshObstacle.radius + creepRef.Enemy.NavMeshObstacle.radius + 1.5)
		{
			Vector3 targetDirection = creepRef.Enemy.transform.position - creepRef.transform.position;
			if (targetDirection != Vector3.zero)
			{
				creepRef.transform.rotation = Quaternion.LookRotation(targetDirection);
			}
			creepRef.Animation.Play("Attack");
			// Uses Time.deltaTime rather than dt, and only advances while in reach.
			timerAttack += Time.deltaTime;
			if (timerAttack >= creepRef.timeAttackReload)
			{
				timerAttack = 0f;
				creepRef.Enemy.TakeDamage(creepRef.damage);
			}
		}
		else if (!creepRef.NavMeshObstacle.enabled)
		{
			// With its obstacle off, the creep keeps re-targeting the foe's current position every
			// frame.
			creepRef.Moving = true;
			creepRef.NewDestination = creepRef.Enemy.transform.position;
		}
		else if (enemyPreviousPosition != creepRef.Enemy.transform.position)
		{
			// While the obstacle is still on, it is freed only once the foe has moved since the
			// last frame, and the chase starts on the next frame.
			creepRef.NavMeshObstacle.enabled = false;
		}
		// Stored every frame so the comparison above measures one frame of movement.
		enemyPreviousPosition = creepRef.Enemy.transform.position;
	}

	public override int MustChangeState()
	{
		if (creepRef.Dead)
		{
			return (int)CreepStates.Dead;
		}
		// A near-zero agent speed while returning counts as arrival.
		if (goBackToGuardPosition && creepRef.NavMeshAgent.velocity.magnitude <= Mathf.Epsilon)
		{
			goBackToGuardPosition = false;
			creepRef.Animation.Play("Idle");
			return (int)CreepStates.Day;
		}
		if (creepRef.Enemy != null)
		{
			if (Vector3.Distance(creepRef.GuardPosition, creepRef.Enemy.transform.position) > creepRef.maxDistToEnemies)
			{
				// A foe beyond maxDistToEnemies from the guard spot triggers a new search around
				// that spot.
				checkEnemyOrGoBack();
			}
		}
		else
		{
			checkEnemyOrGoBack();
		}
		return TypeIdentifier;
	}

	private void checkEnemyOrGoBack()
	{
		// A found foe that is already within reach needs nothing here, because Update attacks it.
		// A missing or unfound foe sends the creep home.
		if (creepRef.SearchEnemyCreep(creepRef.GuardPosition) && creepRef.Enemy != null)
		{
			if (Vector3.Distance(creepRef.transform.position, creepRef.Enemy.transform.position) > creepRef.NavMeshObstacle.radius + creepRef.Enemy.NavMeshObstacle.radius + 1.5)
			{
				creepRef.Moving = true;
				creepRef.NewDestination = creepRef.Enemy.transform.position;
				creepRef.Animation.Play("Run");
				goBackToGuardPosition = false;
			}
		}
		else
		{
			creepRef.Moving = true;
			creepRef.NewDestination = creepRef.GuardPosition;
			creepRef.Enemy = null;
			goBackToGuardPosition = true;
		}
	}
}
