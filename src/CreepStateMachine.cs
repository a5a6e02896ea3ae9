public class CreepStateMachine : BaseStateMachine
{
	private Creep creepRef;

	public override int InitialState => 0;

	public override int NumStates => 5;

	public CreepStateMachine(Creep newCreep)
	{
		creepRef = newCreep;
	}

	/// <summary>
	/// Each state is stored at the index equal to its TypeIdentifier, because MustChangeState
	/// returns indices into this array.
	/// </summary>
	protected override void FillCustomStates()
	{
		states[0] = new DayCreep(this, creepRef);
		states[1] = new NightCreep(this, creepRef);
		states[2] = new DyingCreep(this, creepRef);
		states[3] = new DestroyCreep(this, creepRef);
		states[4] = new GuardModeCreep(this, creepRef);
	}
}
