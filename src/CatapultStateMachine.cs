using UnityEngine;


public class CatapultStateMachine : BaseStateMachine
{
    Catapult catapultRef;

    public override int InitialState
    {
        get { return 0; }
    }

    public override int NumStates
    {
        get { return 5; }
    }

    public CatapultStateMachine(Catapult newCat)
    {
        catapultRef = newCat;
    }

    /// <summary>
    /// The array slot numbers must match CatapultStateEnum, because states return those values as
    /// indices.
    /// </summary>
    protected override void FillCustomStates()
    {
        states[0] = new IdleCatapult(this, catapultRef);
        states[1] = new RunCatapult(this, catapultRef);
        states[2] = new DyingCatapult(this, catapultRef);
        states[3] = new DestroyCatapult(this, catapultRef);
        states[4] = new ShootModeCatapult(this, catapultRef);
    }
}
