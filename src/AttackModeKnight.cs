/*
 * Runs a knight's melee attack on its current foe and decides when to leave it. EnterState raises
 * the "Attacking" animator flag, clears any pending player order and resets the reload timer.
 * Update turns the knight toward the foe and deals damage whenever the timer reaches
 * timeAttackReload. ExitState lowers the flag. MustChangeState checks death first, then a player
 * order, then starts a two-call chase when the foe drifts out of reach.
 */
using UnityEngine;

public class AttackModeKnight : BaseState
{
	private Knight knightRef;

	private int animationHash;

	/// <summary>
	/// Set when the foe is out of reach; the next MustChangeState call reads it, clears it and
	/// switches to run.
	/// </summary>
	private bool run;

	private float timerAttack;

	private SoundFXManager sfxMng;

	public override int TypeIdentifier => (int)KnightStates.AttackMode;

	public AttackModeKnight(BaseStateMachine stateMachine, Knight newKni)
		: base(stateMachine)
	{
		knightRef = newKni;
		animationHash = Animator.StringToHash("Attacking");
	}

	public override void EnterState()
	{
		base.EnterState();
		knightRef.Animator.SetBool(animationHash, true);
		knightRef.PlayerOrderReceived = false;
		timerAttack = 0f;
		sfxMng = ObjRegistry.GetObj<SoundFXManager>();
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		if (knightRef.Enemy)
		{
			Vector3 forward = knightRef.Enemy.transform.position - knightRef.transform.position;
			knightRef.transform.rotation = Quaternion.LookRotation(forward);
			// The reload check comes before the increment, so timerAttack is zero on the first
			// frame after entering and on any frame where a hit just reset it.
			if (timerAttack >= knightRef.timeAttackReload)
			{
				timerAttack = 0f;
				knightRef.Enemy.TakeDamage(knightRef.damage);
			}
			// The attack sound plays on both of those frames, including entry, before any damage
			// is dealt.
			if (timerAttack == 0f && sfxMng != null && knightRef.onAttackSound != null)
			{
				sfxMng.PlaySound(knightRef.onAttackSound, knightRef.attackVolume);
			}
			timerAttack += Time.deltaTime;
		}
	}

	public override void ExitState()
	{
		base.ExitState();
		knightRef.Animator.SetBool(animationHash, false);
	}

	/// <summary>
	/// Chasing takes two calls. The first frees the obstacle once the foe is beyond its radius plus
	/// 0.75. The next sets the destination and switches to run.
	/// </summary>
	public override int MustChangeState()
	{
		if (knightRef.Dead)
		{
			return (int)KnightStates.Dead;
		}
		if (knightRef.PlayerOrderReceived)
		{
			knightRef.PlayerOrderReceived = false;
			return (int)KnightStates.Run;
		}
		if (knightRef.Enemy)
		{
			if (run)
			{
				knightRef.Moving = true;
				knightRef.NewDestination = knightRef.Enemy.transform.position;
				run = false;
				return (int)KnightStates.Run;
			}
			// Example: a foe obstacle radius of 0.5 gives a threshold of 1.25. At distance 1.3 the
			// knight's own obstacle is disabled and run is set, so the switch to Run comes one
			// call later.
			if (Vector3.Distance(knightRef.transform.position, knightRef.Enemy.transform.position) > knightRef.Enemy.NavMeshObstacle.radius + 0.75f)
			{
				knightRef.NavMeshObstacle.enabled = false;
				run = true;
			}
		}
		return TypeIdentifier;
	}
}
