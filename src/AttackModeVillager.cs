/*
 * Runs a villager's melee attack: while an enemy is set, each Update faces it and deals damage
 * once per reload interval, and MustChangeState leaves for dying, a player order or a chase. A
 * chase takes two calls: one finds the enemy out of reach and sets run, and the next sends the
 * villager toward it.
 */
using UnityEngine;

public class AttackModeVillager : BaseState
{
	private Villager villagerRef;
	private int animationHash;
	private bool run;
    private float timerAttack;


	public AttackModeVillager(BaseStateMachine stateMachine, Villager newVill) : base(stateMachine)
	{
		villagerRef		= newVill;
		animationHash	= Animator.StringToHash("Attacking");
	}



	public override int TypeIdentifier { get { return (int)StateIdentifiers.VillagerStates.ATTACK_MODE_VILLAGER; } }


	public override void EnterState()
	{
		base.EnterState();
		villagerRef.Animator.SetBool(animationHash, true);
		// Clearing the flag here means only orders given during the attack make MustChangeState
		// switch to running.
		villagerRef.PlayerOrderReceived = false;
        timerAttack = 0;
    }

	public override void Update(float dt)
	{
		base.Update(dt);
        if (villagerRef.Enemy != null)
        {
            
            Vector3 targetDirection = villagerRef.Enemy.transform.position - villagerRef.transform.position;
            villagerRef.transform.rotation = Quaternion.LookRotation(targetDirection);
            timerAttack += Time.deltaTime;

            // With a reload of 1 second, damage lands on the first frame the timer reaches 1, then
            // the count restarts from zero.
            if (timerAttack >= villagerRef.timeAttackReload)
            {
                timerAttack = 0;
                villagerRef.Enemy.TakeDamage(villagerRef.damage);
            }
        }

    }

	public override void ExitState()
	{
		base.ExitState();
		villagerRef.Animator.SetBool(animationHash, false);
	}

	public override int MustChangeState()
	{
		if (villagerRef.Dead)
			return (int)StateIdentifiers.VillagerStates.DYING_VILLAGER;
		if (villagerRef.PlayerOrderReceived)
		{
			villagerRef.PlayerOrderReceived = false;
			return (int)StateIdentifiers.VillagerStates.RUN_VILLAGER;
		}
		if (villagerRef.Enemy == null)
			return TypeIdentifier;

		if (run)
		{
			villagerRef.Moving = true;
			villagerRef.NewDestination = villagerRef.Enemy.transform.position;
			run = false;
			return (int)StateIdentifiers.VillagerStates.RUN_VILLAGER;
		}

        // Reach is the enemy obstacle radius plus 0.75; with a radius of 0.5, a villager more than
        // 1.25 units away starts to chase.
        if(Vector3.Distance(villagerRef.transform.position, villagerRef.Enemy.transform.position) > villagerRef.Enemy.NavMeshObstacle.radius + .75f)
        {
            villagerRef.NavMeshObstacle.enabled = false;
            run         = true;
        }

		return TypeIdentifier;
	}



}
