/*
 * Writes a transform's position and a radius into this renderer's shared material every frame,
 * also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RaymarchTest : MonoBehaviour
{
    public Transform skyPos;
    public float radius;
    Renderer rend;

    void Start()
    {
        rend = GetComponent<Renderer>();
        rend.sharedMaterial.SetVector("_SkyCenter", skyPos.position);
        rend.sharedMaterial.SetFloat("_Radius", radius);
    }

    void Update()
    {
        // Writing the shared material means every renderer that uses it sees these values.
        rend.sharedMaterial.SetVector("_SkyCenter", skyPos.position);
        rend.sharedMaterial.SetFloat("_Radius", radius);
    }
}
