/// <summary>
/// Builds the knight's state table, with one state per KnightStates slot (Idle, Run, Dead, Destroy,
/// AttackMode, GuardMode), all bound to the same knight. The table size is KnightStates.Count and
/// the machine starts in Idle.
/// </summary>
public class KnightStateMachine : BaseStateMachine
{
	private Knight knightRef;

	public override int InitialState => (int)KnightStates.Idle;

	public override int NumStates => (int)KnightStates.Count;

	public KnightStateMachine(Knight newKni)
	{
		knightRef = newKni;
	}

	protected override void FillCustomStates()
	{
		states[(int)KnightStates.Idle] = new IdleKnight(this, knightRef);
		states[(int)KnightStates.Run] = new RunKnight(this, knightRef);
		states[(int)KnightStates.Dead] = new DyingKnight(this, knightRef);
		states[(int)KnightStates.Destroy] = new DestroyKnight(this, knightRef);
		states[(int)KnightStates.AttackMode] = new AttackModeKnight(this, knightRef);
		states[(int)KnightStates.GuardMode] = new GuardModeKnight(this, knightRef);
	}
}
