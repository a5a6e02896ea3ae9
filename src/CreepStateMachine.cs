/// <summary>
/// Builds the creep's state table with one state object per CreepStates slot, each bound to the
/// same creep. The table size is CreepStates.Count and the machine starts in Day.
/// </summary>
public class CreepStateMachine : BaseStateMachine
{
	private Creep creepRef;

	public override int InitialState => (int)CreepStates.Day;

	public override int NumStates => (int)CreepStates.Count;

	public CreepStateMachine(Creep newCreep)
	{
		creepRef = newCreep;
	}

	protected override void FillCustomStates()
	{
		states[(int)CreepStates.Day] = new DayCreep(this, creepRef);
		states[(int)CreepStates.Night] = new NightCreep(this, creepRef);
		states[(int)CreepStates.Dead] = new DyingCreep(this, creepRef);
		states[(int)CreepStates.Destroy] = new DestroyCreep(this, creepRef);
		states[(int)CreepStates.GuardMode] = new GuardModeCreep(this, creepRef);
	}
}
