/// <summary>
/// Builds a soldier's state set: FillCustomStates puts one instance of each of the six soldier
/// states at the slot matching its identifier, all sharing the same soldier, with idle as the
/// initial state and NumStates reported from NUM_STATES.
/// </summary>
public class SoldierStateMachine : BaseStateMachine
{
    private Soldier soldierRef;


    public SoldierStateMachine(Soldier newSol)
    {
        soldierRef = newSol;
    }


    public override int InitialState { get { return (int)StateIdentifiers.SoldierStates.IDLE_SOLDIER; } }
    public override int NumStates { get { return (int)StateIdentifiers.SoldierStates.NUM_STATES; } }


    protected override void FillCustomStates()
    {
        states[(int)StateIdentifiers.SoldierStates.IDLE_SOLDIER] = new IdleSoldier(this, soldierRef);
		states[(int)StateIdentifiers.SoldierStates.RUN_SOLDIER] = new RunSoldier(this, soldierRef);
		states[(int)StateIdentifiers.SoldierStates.DYING_SOLDIER] = new DyingSoldier(this, soldierRef);
		states[(int)StateIdentifiers.SoldierStates.DESTROY_SOLDIER] = new DestroySoldier(this, soldierRef);
		states[(int)StateIdentifiers.SoldierStates.ATTACK_MODE_SOLDIER] = new AttackModeSoldier(this, soldierRef);
		states[(int)StateIdentifiers.SoldierStates.GUARD_MODE_SOLDIER] = new GuardModeSoldier(this, soldierRef);
	}
}
