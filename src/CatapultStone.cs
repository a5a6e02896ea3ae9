using UnityEngine;

public class CatapultStone : MonoBehaviour
{
	public float damage;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Any collision damages a unit found in the parents. The stone then lingers 2 s and may hit
	/// more units before it is removed.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
        BaseUnit unit = collision.gameObject.GetComponentInParent<BaseUnit>();
		if(unit)
		{
            unit.TakeDamage(damage);
		}
		Destroy (gameObject, 2.0f);
	}
}
