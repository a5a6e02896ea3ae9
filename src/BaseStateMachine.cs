/// <summary>
/// Runs a table of states indexed by their TypeIdentifier. The table is filled on the first
/// Update, not in the constructor, so derived machines can set their unit reference first.
/// </summary>
public abstract class BaseStateMachine
{
    protected BaseState[] states;

    private int currState;
    private bool initialized;

    public abstract int InitialState { get; }
    public abstract int NumStates { get; }

    public int CurrState { get { return currState; } }

    protected abstract void FillCustomStates();

    public void Update(float dt)
    {
        if (!initialized)
        {
            states = new BaseState[NumStates];
            FillCustomStates();
            initialized = true;
            currState = InitialState;
            states[currState].EnterState();
        }

        states[currState].Update(dt);

        int nextState = states[currState].MustChangeState();
        if (nextState != currState)
        {
            // CurrState still reads the old index while the old state exits.
            states[currState].ExitState();
            currState = nextState;
            states[currState].EnterState();
        }
    }
}
