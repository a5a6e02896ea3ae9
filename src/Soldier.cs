/*
 * Makes a soldier unit: Start sets a 1.1 second attack reload and builds its state machine, and
 * Update advances that machine by the frame time.
 */
using UnityEngine;

public class Soldier : BaseUnit
{
	private SoldierStateMachine soldierStateMachine;


	public override ClickableTypes ClickableType { get { return ClickableTypes.Soldier; } }


	protected override void Start()
	{
        timeAttackReload = 1.1f;
        base.Start();
		soldierStateMachine = new SoldierStateMachine(this);
	}

	protected override void Update()
	{
		base.Update();

		float dt = Time.deltaTime;
		soldierStateMachine.Update(dt);
	}
}
