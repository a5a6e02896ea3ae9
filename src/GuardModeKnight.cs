/*
 * Knight guard behaviour. Update attacks a foe within reach and otherwise frees the obstacle and
 * chases it. MustChangeState handles death, then a player order confirmed by agent movement. While
 * returning it re-targets GuardPosition on every call and switches to Idle once stopped. A foe
 * that strays beyond maxDistToEnemies from the guard spot, or dies, makes checkEnemyOrGoBack
 * search near that spot or send the knight back.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The knight fights foes near GuardPosition and walks back to it, returning to idle once
/// stopped there.
/// </summary>
public class GuardModeKnight : BaseState
{
	private Knight knightRef;

	private int runAnimationHash;

	private int attackAnimationHash;

	private Vector3 enemyPreviousPosition;

	/// <summary>
	/// Set by checkEnemyOrGoBack when no foe remains; cleared on arrival or when a new foe is
	/// found.
	/// </summary>
	private bool goBackToGuardPosition;

	private float timerAttack;

	private SoundFXManager sfxMng;

	public override int TypeIdentifier => (int)KnightStates.GuardMode;

	public GuardModeKnight(BaseStateMachine stateMachine, Knight newKni)
		: base(stateMachine)
	{
		knightRef = newKni;
		runAnimationHash = Animator.StringToHash("Moving");
		attackAnimationHash = Animator.StringToHash("Attacking");
	}

	public override void EnterState()
	{
		base.EnterState();
		knightRef.Animator.SetBool(runAnimationHash, true);
		knightRef.PlayerOrderReceived = false;
		timerAttack = 0f;
		sfxMng = ObjRegistry.GetObj<SoundFXManager>();
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		if (knightRef.Enemy == null || knightRef.Enemy.Dead)
		{
			return;
		}
		// Reach here is the foe radius plus 0.75, for example 1.25 for a radius of 0.5.
		// checkEnemyOrGoBack instead adds both radii.
		if (Vector3.Distance(knightRef.transform.position, knightRef.Enemy.transform.position) <= knightRef.Enemy.NavMeshObstacle.radius + 0.75f)
		{
			Vector3 forward = knightRef.Enemy.transform.position - knightRef.transform.position;
			knightRef.transform.rotation = Quaternion.LookRotation(forward);
			knightRef.Animator.SetBool(attackAnimationHash, true);
			if (timerAttack >= knightRef.timeAttackReload)
			{
				timerAttack = 0f;
				knightRef.Enemy.TakeDamage(knightRef.damage);
			}
			// The check happens before the increment, so the sound plays on the first frame in
			// reach and on each frame a hit resets the timer.
			if (timerAttack == 0f && sfxMng != null && knightRef.onAttackSound != null)
			{
				sfxMng.PlaySound(knightRef.onAttackSound, knightRef.attackVolume);
			}
			// The timer advances only while in reach, so walking up does not bank reload time.
			timerAttack += Time.deltaTime;
		}
		else
		{
			knightRef.Animator.SetBool(attackAnimationHash, false);
			// With the obstacle off, the knight keeps re-targeting the foe each frame.
			if (!knightRef.NavMeshObstacle.enabled)
			{
				knightRef.Moving = true;
				knightRef.NewDestination = knightRef.Enemy.transform.position;
			}
			else if (enemyPreviousPosition != knightRef.Enemy.transform.position)
			{
				// With the obstacle on, the knight frees it only after the foe has moved since the
				// last frame.
				knightRef.NavMeshObstacle.enabled = false;
			}
		}
		enemyPreviousPosition = knightRef.Enemy.transform.position;
	}

	public override void ExitState()
	{
		base.ExitState();
		knightRef.Animator.SetBool(attackAnimationHash, false);
	}

	public override int MustChangeState()
	{
		if (knightRef.Dead)
		{
			return (int)KnightStates.Dead;
		}
		// A player order counts only once the agent is actually moving, so a pending order alone
		// does not leave guard mode.
		if (knightRef.PlayerOrderReceived && knightRef.NavMeshAgent.velocity.magnitude >= Mathf.Epsilon)
		{
			knightRef.PlayerOrderReceived = false;
			return (int)KnightStates.Run;
		}
		if (goBackToGuardPosition)
		{
			knightRef.Moving = true;
			// The destination is re-issued on every call while returning.
			knightRef.NewDestination = knightRef.GuardPosition;
		}
		// Arrival is detected as a near-zero agent speed.
		if (goBackToGuardPosition && knightRef.NavMeshAgent.velocity.magnitude <= Mathf.Epsilon)
		{
			goBackToGuardPosition = false;
			return (int)KnightStates.Idle;
		}
		if (knightRef.Enemy != null && !knightRef.PlayerOrderReceived)
		{
			if (Vector3.Distance(knightRef.GuardPosition, knightRef.Enemy.transform.position) > knightRef.maxDistToEnemies)
			{
				checkEnemyOrGoBack();
			}
			// A dead foe also triggers a new search. Enemy is checked for null again because the
			// call above may have cleared it.
			if (knightRef.Enemy != null && knightRef.Enemy.Dead)
			{
				checkEnemyOrGoBack();
			}
		}
		else if (!knightRef.PlayerOrderReceived)
		{
			checkEnemyOrGoBack();
		}
		return TypeIdentifier;
	}

	private void checkEnemyOrGoBack()
	{
		if (knightRef.SearchEnemy(knightRef.GuardPosition) && knightRef.Enemy != null)
		{
			if (Vector3.Distance(knightRef.transform.position, knightRef.Enemy.transform.position) > knightRef.NavMeshObstacle.radius + knightRef.Enemy.NavMeshObstacle.radius + 0.75f)
			{
				knightRef.NavMeshObstacle.enabled = false;
				// Offsetting by one unit up keeps the stored position from equalling the foe's
				// current position, so the moved check in Update passes.
				enemyPreviousPosition = knightRef.Enemy.transform.position + Vector3.up;
				knightRef.Animator.SetBool(attackAnimationHash, false);
				goBackToGuardPosition = false;
			}
		}
		else
		{
			// With no foe found, the obstacle is freed and the flag is set, so the next
			// MustChangeState call starts the walk back.
			knightRef.NavMeshObstacle.enabled = false;
			knightRef.Animator.SetBool(attackAnimationHash, false);
			knightRef.Enemy = null;
			goBackToGuardPosition = true;
		}
	}
}
