/*
 * Lets a soldier defend a guard position: Update attacks an enemy within reach on a reload timer
 * and otherwise chases it, while MustChangeState searches around GuardPosition, drops enemies that
 * stray past maxDistToEnemies or die, and walks back when none remain. checkEnemyOrGoBack sets the
 * shared goBackToGuardPosition flag, and the soldier turns idle only after returning and stopping.
 */
using UnityEngine;

public class GuardModeSoldier : BaseState
{
	private Soldier soldierRef;
	private int runAnimationHash;
	private int attackAnimationHash;
    private Vector3 enemyPreviousPosition;
    private bool goBackToGuardPosition;
    private float timerAttack;
	private SoundFXManager sfxMng;


	public GuardModeSoldier(BaseStateMachine stateMachine, Soldier newSol) : base(stateMachine)
	{
		soldierRef		= newSol;
		runAnimationHash	= Animator.StringToHash("Moving");
		attackAnimationHash	= Animator.StringToHash("Attacking");
		sfxMng = ObjRegistry.GetObj<SoundFXManager>();

	}



	public override int TypeIdentifier { get { return (int)StateIdentifiers.SoldierStates.GUARD_MODE_SOLDIER; } }


	public override void EnterState()
	{
		base.EnterState();
		soldierRef.Animator.SetBool(runAnimationHash, true);
		soldierRef.PlayerOrderReceived = false;
        timerAttack = 0;
    }

	public override void Update(float dt)
	{
		base.Update(dt);

        if (soldierRef.Enemy != null && !soldierRef.Enemy.Dead)
        {

			//Attack the enemy if it is inside the attack range -------------------------------------------------
			if (Vector3.Distance(soldierRef.transform.position, soldierRef.Enemy.transform.position) <= soldierRef.Enemy.NavMeshObstacle.radius + .75f)
			{
				Vector3 targetDirection = soldierRef.Enemy.transform.position - soldierRef.transform.position;
				soldierRef.transform.rotation = Quaternion.LookRotation(targetDirection);
				soldierRef.Animator.SetBool(attackAnimationHash, true);

				// The timer is checked before it advances: with a 1.1 s reload and 0.5 s frames,
				// the hit lands on the fourth frame in reach.
				if (timerAttack >= soldierRef.timeAttackReload)
				{
					timerAttack = 0;
					soldierRef.Enemy.TakeDamage(soldierRef.damage);
				}


				// The sound plays whenever the timer is exactly zero, which happens on the first
				// frame in reach and on each frame a hit resets it.
				if(timerAttack == 0 && sfxMng != null && soldierRef.onAttackSound != null)
				{
					sfxMng.PlaySound(soldierRef.onAttackSound, soldierRef.attackVolume);
				}
				timerAttack += Time.deltaTime;
			}
			//Got to the enemy -------------------------------------------------------------------------
			else
			{
				soldierRef.Animator.SetBool(attackAnimationHash, false);
				// With the obstacle off the soldier is already free to move, so its destination
				// tracks the enemy; with it on, it is switched off only once the enemy is seen to
				// move.
				if (!soldierRef.NavMeshObstacle.enabled)
				{
					soldierRef.Moving = true;
					soldierRef.NewDestination = soldierRef.Enemy.transform.position;
				}
				else if(enemyPreviousPosition != soldierRef.Enemy.transform.position)
				{
					soldierRef.NavMeshObstacle.enabled = false;
				}
			}
			enemyPreviousPosition = soldierRef.Enemy.transform.position;
        }
	}

	public override void ExitState()
	{
		base.ExitState();
		soldierRef.Animator.SetBool(attackAnimationHash, false);
	}

	public override int MustChangeState()
	{
		if (soldierRef.Dead)
			return (int)StateIdentifiers.SoldierStates.DYING_SOLDIER;
		// An order takes effect only once the agent actually moves; until then the enemy checks
		// below are skipped.
		if (soldierRef.PlayerOrderReceived)
		{
			if (soldierRef.NavMeshAgent.velocity.magnitude >= Mathf.Epsilon)
			{
				soldierRef.PlayerOrderReceived = false;
				return (int)StateIdentifiers.SoldierStates.RUN_SOLDIER;
			}
		}

        if(goBackToGuardPosition)
        {
            soldierRef.Moving = true;
            soldierRef.NewDestination = soldierRef.GuardPosition;
        }

        //Go Back To Guard Position
        if (goBackToGuardPosition)
        {
            // The soldier returns to idle only after it has headed back and its speed has dropped
            // to zero.
            if (soldierRef.NavMeshAgent.velocity.magnitude <= Mathf.Epsilon)
            {
                goBackToGuardPosition = false;
                return (int)StateIdentifiers.SoldierStates.IDLE_SOLDIER;
            }
        }
        //SEARCH FOR ENEMIES --------------------------------------------------------
        if (soldierRef.Enemy != null && !soldierRef.PlayerOrderReceived)
        {
            //if enemy goes too far from the guard position
            if (Vector3.Distance(soldierRef.GuardPosition, soldierRef.Enemy.transform.position) > soldierRef.maxDistToEnemies)
            {
                checkEnemyOrGoBack();

            }
            //If the enemy that you had is dead, look for another one or go back
            if (soldierRef.Enemy != null && soldierRef.Enemy.Dead)
            {
                checkEnemyOrGoBack();
            }
        }
        //If no enemy has been detected
        else if (!soldierRef.PlayerOrderReceived)
        {
            checkEnemyOrGoBack();
        }
		return TypeIdentifier;
	}


    void checkEnemyOrGoBack()
    {
        if (soldierRef.SearchEnemy(soldierRef.GuardPosition) && soldierRef.Enemy != null)
        {
            // This reach adds both obstacle radii plus 0.75. A farther enemy gets the obstacle
            // disabled so that Update chases it, and the stored position is offset upward so that
            // it does not match the enemy's current position.
            if (Vector3.Distance(soldierRef.transform.position, soldierRef.Enemy.transform.position) > soldierRef.NavMeshObstacle.radius + soldierRef.Enemy.NavMeshObstacle.radius + .75f)
            {
                soldierRef.NavMeshObstacle.enabled = false;
                enemyPreviousPosition = soldierRef.Enemy.transform.position + Vector3.up;
                soldierRef.Animator.SetBool(attackAnimationHash, false);
                goBackToGuardPosition = false;
            }

        }
        //There is no enemy in range anymore
        else
        {
            // Clearing Enemy and setting the flag makes the next MustChangeState send the soldier
            // back to GuardPosition.
            soldierRef.NavMeshObstacle.enabled = false;
            soldierRef.Animator.SetBool(attackAnimationHash, false);
            soldierRef.Enemy = null;
            goBackToGuardPosition = true;
        }
    }






}
