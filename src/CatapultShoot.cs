/*
 * A standalone aim-and-throw behaviour. Pressing J turns on attack mode. From then on, each frame
 * moves a collider-less bullet copy to the terrain point under the mouse via the main camera. Each
 * left click throws a new bullet with a fixed one-second flight time. Unlike Catapult, it sets no
 * damage on the projectile.
 */
using UnityEngine;

public class CatapultShoot : MonoBehaviour
{
	public GameObject bullet;
	public Transform throwPosition;

	/// <summary>
	/// Only set to true in this class, so after the first J press aiming stays on.
	/// </summary>
	private bool attackState = false;

	private GameObject pointTo;

	public float fireAngle = 30f;
    public float yMax = 50f;
    public float vX = 10f;

	void Start () 
	{
		// As in Catapult, the marker's collider is off, so it never lands and destroys itself.
		pointTo = Instantiate(bullet, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		pointTo.GetComponent<SphereCollider>().enabled = false;
	}
	
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.J)) 
		{
			attackState = true;
		}
		
		DrawProjectile ();
		ThrowProjectile ();
	}

	void DrawProjectile ()
	{
		if (attackState) 
		{
			// Camera.main is looked up on every call.
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast (ray, out hit, RaycastPrefs.MaxRayDistToTerrain, RaycastPrefs.TerrainLayerMask)) 
			{
				pointTo.transform.position = hit.point;
			}
		}
	}

	//lanza los proyectiles segun el target calculando la física del impulso 
	void ThrowProjectile ()
	{
		if ( attackState && Input.GetMouseButtonDown (0) ) 
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast (ray, out hit, RaycastPrefs.MaxRayDistToTerrain, RaycastPrefs.TerrainLayerMask))
			{
				Vector3 target = hit.point;
				
				Vector3 dir = target - throwPosition.position;
				dir.Normalize();
				dir.y = 0.5f;

				// The flight time is fixed at one second. A target 10 units away at the same
				// height gets velocity (10 horizontal, +4.905 up).
				float time = 1f;
			
				//    target - dir * time^2/2 * g) / time = veocidad
				Vector3 projectileVelocity  = ( target - throwPosition.position - 0.5f * Physics.gravity * time * time) / time;

				GameObject myProjectile = Instantiate(bullet, throwPosition.position, Quaternion.identity) as GameObject;
				myProjectile.GetComponent<Rigidbody>().AddForce(projectileVelocity, ForceMode.VelocityChange);
			}
		}
	}
}
