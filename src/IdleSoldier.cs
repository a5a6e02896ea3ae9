/*
 * Holds a soldier at rest and watches for enemies near its current position. A found enemy is
 * engaged over two MustChangeState calls: the first disables the obstacle and sets run, and the
 * second sends the soldier after it in guard mode.
 */
using UnityEngine;

public class IdleSoldier : BaseState
{
	private Soldier soldierRef;
	private int animationHash;
	private bool run;


	public IdleSoldier(BaseStateMachine stateMachine, Soldier newSol) : base(stateMachine)
	{
		soldierRef		= newSol;
		animationHash	= Animator.StringToHash("Moving");
	}



	public override int TypeIdentifier { get { return (int)StateIdentifiers.SoldierStates.IDLE_SOLDIER; } }


	public override void EnterState()
	{
		base.EnterState();
		soldierRef.Animator.SetBool(animationHash, false);
	}

	public override void Update(float dt)
	{
		base.Update(dt);
	}

	public override int MustChangeState()
	{
		if (soldierRef.Dead)
			return (int)StateIdentifiers.SoldierStates.DYING_SOLDIER;

        if (run)
        {
            if (soldierRef.Enemy != null)
            {
                soldierRef.Moving = true;
                soldierRef.NewDestination = soldierRef.Enemy.transform.position;
                run = false;

                // The spot where the soldier stood becomes the post that guard mode later returns
                // to.
                soldierRef.GuardPosition = soldierRef.transform.position;
                return (int)StateIdentifiers.SoldierStates.GUARD_MODE_SOLDIER;
            }
            else
            {
                run = false;
                // If the enemy vanished between the two calls, the obstacle is restored and the
                // soldier stays put.
                soldierRef.NavMeshObstacle.enabled = true;
            }
        }

		//SEARCH FOR ENEMIES --------------------------------------------------------
		if (soldierRef.SearchEnemy(soldierRef.transform.position))
		{
            run = true;
			soldierRef.NavMeshObstacle.enabled = false;
		}

		// Any agent velocity, such as from a move order, switches to running.
		return soldierRef.NavMeshAgent.velocity.magnitude >= Mathf.Epsilon ? (int)StateIdentifiers.SoldierStates.RUN_SOLDIER : TypeIdentifier;
	}



}
