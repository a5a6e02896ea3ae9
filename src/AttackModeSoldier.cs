/*
 * Runs a soldier's melee attack on its current foe and decides when to leave it. It follows the
 * same flow as the knight attack state: raise the "Attacking" flag on entry, face and hit the foe
 * on a reload timer, and lower the flag on exit. Its MustChangeState gives death first priority,
 * then a player order, then a two-call chase. The sound manager is fetched once at construction
 * rather than on each entry.
 */
using UnityEngine;

public class AttackModeSoldier : BaseState
{
	private Soldier soldierRef;

	private int animationHash;

	/// <summary>
	/// Set when the foe is out of reach; consumed on the next MustChangeState call to start the
	/// run.
	/// </summary>
	private bool run;

	private float timerAttack;

	private SoundFXManager sfxMng;

	public override int TypeIdentifier => (int)StateIdentifiers.SoldierStates.ATTACK_MODE_SOLDIER;

	public AttackModeSoldier(BaseStateMachine stateMachine, Soldier newSol)
		: base(stateMachine)
	{
		soldierRef = newSol;
		animationHash = Animator.StringToHash("Attacking");
		// Whatever the registry returns here is kept for the whole lifetime of this state object.
		sfxMng = ObjRegistry.GetObj<SoundFXManager>();
	}

	public override void EnterState()
	{
		base.EnterState();
		soldierRef.Animator.SetBool(animationHash, true);
		soldierRef.PlayerOrderReceived = false;
		timerAttack = 0f;
	}

	public override void Update(float dt)
	{
		base.Update(dt);
		if (soldierRef.Enemy)
		{
			Vector3 forward = soldierRef.Enemy.transform.position - soldierRef.transform.position;
			soldierRef.transform.rotation = Quaternion.LookRotation(forward);
			// The increment comes before the check, so the first hit lands once the accumulated
			// time reaches timeAttackReload. timerAttack is zero only on the frame a hit resets
			// it, so the sound plays with each hit and not on entry.
			timerAttack += Time.deltaTime;
			if (timerAttack >= soldierRef.timeAttackReload)
			{
				timerAttack = 0f;
				soldierRef.Enemy.TakeDamage(soldierRef.damage);
			}
			if (timerAttack == 0f && sfxMng != null && soldierRef.onAttackSound != null)
			{
				sfxMng.PlaySound(soldierRef.onAttackSound, soldierRef.attackVolume);
			}
		}
	}

	public override void ExitState()
	{
		base.ExitState();
		soldierRef.Animator.SetBool(animationHash, false);
	}

	/// <summary>
	/// Chasing takes two calls. The first frees the obstacle once the foe is beyond its radius plus
	/// 0.75. The next sets the destination and switches to run.
	/// </summary>
	public override int MustChangeState()
	{
		if (soldierRef.Dead)
		{
			return (int)StateIdentifiers.SoldierStates.DYING_SOLDIER;
		}
		if (soldierRef.PlayerOrderReceived)
		{
			soldierRef.PlayerOrderReceived = false;
			return (int)StateIdentifiers.SoldierStates.RUN_SOLDIER;
		}
		if (soldierRef.Enemy)
		{
			if (run)
			{
				soldierRef.Moving = true;
				soldierRef.NewDestination = soldierRef.Enemy.transform.position;
				run = false;
				return (int)StateIdentifiers.SoldierStates.RUN_SOLDIER;
			}
			// Example: with a foe radius of 0.5, any distance above 1.25 disables the soldier's
			// obstacle and sets run.
			if (Vector3.Distance(soldierRef.transform.position, soldierRef.Enemy.transform.position) > soldierRef.Enemy.NavMeshObstacle.radius + 0.75f)
			{
				soldierRef.NavMeshObstacle.enabled = false;
				run = true;
			}
		}
		return TypeIdentifier;
	}
}
