/*
 * The catapult's aiming state. On entry it holds the catapult in place and spawns the aim marker.
 * Each update, unless the pointer is over UI, it raycasts from the player's camera to the terrain.
 * It then turns the catapult toward the hit point, moves the marker there and throws on left
 * click. On exit it clears the shoot flag and destroys the marker. It leaves on death, on
 * deselection, or when the agent starts moving.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShootModeCatapult : BaseState
{
    public override int TypeIdentifier { get { return (int)CatapultStateEnum.ShootModeCatapult; } }
    Catapult catapultRef = null;

    /// <summary>
    /// Reused every frame and then passed into Catapult's draw and throw calls.
    /// </summary>
    Ray ray;
    RaycastHit hit;

    public ShootModeCatapult(BaseStateMachine stateMachine, Catapult newCat) : base(stateMachine)
    {
        catapultRef = newCat;
    }

    public override void EnterState()
    {
        base.EnterState();

        catapultRef.Moving = true;
        catapultRef.NewDestination = catapultRef.transform.position;
        // Zeroing the velocity stops MustChangeState from jumping straight to RunCatapult on the
        // first check.
        catapultRef.NavMeshAgent.velocity = Vector3.zero;
        catapultRef.InstantiateDummy();

    }

    public override void Update(float dt)
    {
        base.Update(dt);
        // Clicks on UI elements neither aim nor fire.
        if (!EventSystem.current.IsPointerOverGameObject()) {

            ray = catapultRef.playerRef.UnitController.PlayerCam.ScreenPointToRay(catapultRef.playerRef.PlayerInput.MousePosition);

            if (Physics.Raycast(ray, out hit, RaycastPrefs.MaxRayDistToTerrain, RaycastPrefs.TerrainLayerMask))
            {
                Vector3 lookDir = hit.point - catapultRef.transform.position;
                // lookDir keeps its vertical part, so the catapult also pitches toward targets
                // above or below it.
                catapultRef.transform.rotation = Quaternion.LookRotation(lookDir);
                catapultRef.DrawProjectile(ray, hit);
                catapultRef.ThrowProjectile(ray, hit);
            }
        }
    }

    public override void ExitState()
    {
        base.ExitState();
        // Without this reset, Idle or Run would switch straight back into shoot mode.
        catapultRef.ShootButtonClicked = false;
        catapultRef.DestroyDummy();
    }

    public override int MustChangeState()
    {
        if (catapultRef.Dead)
        {
            return (int)CatapultStateEnum.DyingCatapult;
        }

        // Deselecting the catapult cancels aiming.
        if(catapultRef.Selected == false)
        {
            return (int)CatapultStateEnum.IdleCatapult;
        }

        else if (catapultRef.NavMeshAgent.velocity.magnitude >= Mathf.Epsilon)
        {
            return (int)CatapultStateEnum.RunCatapult;
        }

        return TypeIdentifier;
    }
}
