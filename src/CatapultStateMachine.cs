/*
 * Plugs the five catapult states into BaseStateMachine's states array, each at its
 * CatapultStateEnum index. CatapultStateEnum.Count sets NumStates, and IdleCatapult is the initial
 * state. Every state receives the stored catapult through its constructor.
 */
using UnityEngine;


public class CatapultStateMachine : BaseStateMachine
{
    Catapult catapultRef;

    public override int InitialState
    {
        get { return (int)CatapultStateEnum.IdleCatapult; }
    }

    public override int NumStates
    {
        get { return (int)CatapultStateEnum.Count; }
    }

    public CatapultStateMachine(Catapult newCat)
    {
        catapultRef = newCat;
    }

    protected override void FillCustomStates()
    {
        // Each slot's index must match that state's TypeIdentifier, since transitions return those
        // enum values.
        states[(int)CatapultStateEnum.IdleCatapult] = new IdleCatapult(this, catapultRef);
        states[(int)CatapultStateEnum.RunCatapult] = new RunCatapult(this, catapultRef);
        states[(int)CatapultStateEnum.DyingCatapult] = new DyingCatapult(this, catapultRef);
        states[(int)CatapultStateEnum.DestroyCatapult] = new DestroyCatapult(this, catapultRef);
        states[(int)CatapultStateEnum.ShootModeCatapult] = new ShootModeCatapult(this, catapultRef);
    }
}
