/// <summary>
/// One state of a BaseStateMachine. TypeIdentifier is the state's index in the machine's table,
/// and MustChangeState returns the index of the state to run next (its own to stay).
/// </summary>
public abstract class BaseState
{
    protected BaseStateMachine stateMachine;

    protected BaseState(BaseStateMachine stateMachine)
    {
        this.stateMachine = stateMachine;
    }

    public abstract int TypeIdentifier { get; }

    public virtual void EnterState()
    {
    }

    public virtual void Update(float dt)
    {
    }

    public virtual void ExitState()
    {
    }

    public abstract int MustChangeState();
}
