using UnityEngine;

/// <summary>
/// Both lifecycle methods are empty, so the component does nothing.
/// </summary>
public class Cricket : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
