/// <summary>
/// Placeholder creep state whose MustChangeState always reports staying in Night.
/// </summary>
public class NightCreep : BaseState
{
	private Creep creepRef;

	public override int TypeIdentifier => (int)CreepStates.Night;

	public NightCreep(BaseStateMachine stateMachine, Creep newCreep)
		: base(stateMachine)
	{
		creepRef = newCreep;
	}

	public override int MustChangeState()
	{
		return TypeIdentifier;
	}
}
