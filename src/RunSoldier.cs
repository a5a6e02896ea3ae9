/*
 * Moves a soldier and steers it toward its enemy each frame if it has one. MustChangeState enters
 * attack mode once the distance is within both obstacle radii plus 0.75, and falls back to idle
 * when the agent stops.
 */
using UnityEngine;

public class RunSoldier : BaseState
{
	private Soldier soldierRef;
	private int animationHash;


	public RunSoldier(BaseStateMachine stateMachine, Soldier newSol) : base(stateMachine)
	{
		soldierRef		= newSol;
		animationHash	= Animator.StringToHash("Moving");
			
	}



	public override int TypeIdentifier { get { return (int)StateIdentifiers.SoldierStates.RUN_SOLDIER; } }


	public override void EnterState()
	{
		base.EnterState();
		soldierRef.Animator.SetBool(animationHash, true);
		// Clearing the flag on entry consumes the order that started the run.
		soldierRef.PlayerOrderReceived = false;
	}

	public override void Update(float dt)
	{
		base.Update(dt);

		if(soldierRef.Enemy != null)
		{
			soldierRef.NavMeshAgent.destination = soldierRef.Enemy.transform.position;
		}

	}

	public override int MustChangeState()
	{
		if (soldierRef.Dead)
			return (int)StateIdentifiers.SoldierStates.DYING_SOLDIER;


		if(soldierRef.Enemy != null)
		{
			//Go to AttackMode State if you are close enought from the enemy
			if(Vector3.Distance(soldierRef.transform.position, soldierRef.Enemy.transform.position) <= soldierRef.Enemy.NavMeshObstacle.radius + soldierRef.NavMeshObstacle.radius + .75f)
			{
				return (int)StateIdentifiers.SoldierStates.ATTACK_MODE_SOLDIER;
			}
		}

		// A velocity at or below Mathf.Epsilon counts as stopped, so a soldier that reaches its
		// destination without an enemy in reach becomes idle.
		return soldierRef.NavMeshAgent.velocity.magnitude <= Mathf.Epsilon ? (int)StateIdentifiers.SoldierStates.IDLE_SOLDIER : TypeIdentifier;
	}


}
