public class KnightStateMachine : BaseStateMachine
{
	private Knight knightRef;

	public override int InitialState => 0;

	public override int NumStates => 6;

	public KnightStateMachine(Knight newKni)
	{
		knightRef = newKni;
	}

	/// <summary>
	/// Each state's index must equal its TypeIdentifier, since transitions return these indices.
	/// </summary>
	protected override void FillCustomStates()
	{
		states[0] = new IdleKnight(this, knightRef);
		states[1] = new RunKnight(this, knightRef);
		states[2] = new DyingKnight(this, knightRef);
		states[3] = new DestroyKnight(this, knightRef);
		states[4] = new AttackModeKnight(this, knightRef);
		states[5] = new GuardModeKnight(this, knightRef);
	}
}
