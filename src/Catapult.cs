/*
 * A catapult unit driven by a CatapultStateMachine, which Start creates and Update ticks each
 * frame. ButtonClicked raises ShootButtonClicked, and the idle and run states read it to switch
 * into shoot mode. In shoot mode, InstantiateDummy creates a collider-less copy of the bullet as
 * an aim marker. DrawProjectile moves the marker to the terrain under the cursor. ThrowProjectile
 * launches a real bullet on left click and copies this unit's damage onto its CatapultStone.
 * DestroyDummy removes the marker when shoot mode exits.
 */
using UnityEngine;


public class Catapult : BaseUnit
{
	public Player playerRef;
    public GameObject bullet;
	public Transform throwPosition;

	public float fireAngle = 30f;
    public float yMax = 50f;
    public float vX = 10f;

	/// <summary>
	/// These bounds clamp the flight time that ThrowProjectile computes.
	/// </summary>
	public float maxTime = 5.0f;
	public float minTime = 1.0f;

    private GameObject pointTo;

	private CatapultStateMachine catapultStateMachine;

	private bool shootButtonClicked = false;

    public override ClickableTypes ClickableType { get { return ClickableTypes.Catapult; } }

    public bool ShootButtonClicked
    {
        get { return shootButtonClicked; }
        set { shootButtonClicked = value; }
    }

	
	protected override void Start()
    {
        base.Start();
		catapultStateMachine = new CatapultStateMachine(this);
    }

    protected override void Update()
    {
        base.Update();
		float dt = Time.deltaTime;
		catapultStateMachine.Update(dt);
    }

    public void ButtonClicked() {
        ShootButtonClicked = true;
    }

	public void InstantiateDummy()
	{
		pointTo = Instantiate(bullet, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		// With its collider off, the marker never fires CatapultStone's collision handling, so it
		// stays until DestroyDummy.
		pointTo.GetComponent<SphereCollider>().enabled = false;
	}

	public void DestroyDummy()
	{
		Destroy(pointTo);
	}

	public void DrawProjectile (Ray ray, RaycastHit hit)
	{
		// The hit argument arrives by value and is overwritten by this raycast.
		if (Physics.Raycast (ray, out hit, RaycastPrefs.MaxRayDistToTerrain, RaycastPrefs.TerrainLayerMask)) 
		{
			pointTo.transform.position = hit.point;
		}
	}

	//lanza los proyectiles segun el target calculando la física del impulso 
	public void ThrowProjectile (Ray ray, RaycastHit hit)
	{
		if ( Input.GetMouseButtonDown (0) ) 
		{
			if (Physics.Raycast (ray, out hit, RaycastPrefs.MaxRayDistToTerrain, RaycastPrefs.TerrainLayerMask))
			{
				Vector3 target = hit.point;
				
				Vector3 dir = target - throwPosition.position;
				dir.Normalize();
				dir.y = 0.5f;

				float height = Vector3.Distance( target, throwPosition.position );
				// Time is maxTime divided by the straight-line distance, so farther targets get
				// shorter times. For example, a distance of 2 gives 2.5 s, while any distance of 5
				// or more gives 1 or less and is clamped up to minTime.
				float time = maxTime / height;

				time = Mathf.Clamp( time, minTime, maxTime );

			
				//    target - dir * time^2/2 * g) / time = veocidad
				Vector3 projectileVelocity  = ( target - throwPosition.position - 0.5f * Physics.gravity * time * time) / time;

				GameObject myProjectile = Instantiate(bullet, throwPosition.position, Quaternion.identity) as GameObject;
				// VelocityChange sets the velocity directly regardless of mass, which the formula
				// above assumes.
				myProjectile.GetComponent<Rigidbody>().AddForce(projectileVelocity, ForceMode.VelocityChange);
				myProjectile.GetComponent<CatapultStone>().damage = damage;
			}
		}
	}
}
