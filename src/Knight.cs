/// <summary>
/// Knight unit. It sets a 1.3-second attack reload before the base Start runs, builds its state
/// machine, and then advances that machine once per frame after the base Update.
/// </summary>
public class Knight : BaseUnit
{
	private KnightStateMachine knightStateMachine;

	public override ClickableTypes ClickableType => ClickableTypes.Knight;

	protected override void Start()
	{
		timeAttackReload = 1.3f;
		base.Start();
		knightStateMachine = new KnightStateMachine(this);
	}

	protected override void Update()
	{
		base.Update();
		float dt = UnityEngine.Time.deltaTime;
		// The state machine runs after base.Update within the same frame.
		knightStateMachine.Update(dt);
	}
}
