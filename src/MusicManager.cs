/*
 * Keeps its game object alive across scene loads and registers itself in ObjRegistry on Start,
 * unregistering when destroyed.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// Not static, so after Start each component's Instance refers only to itself; before Start it
    /// is null.
    /// </summary>
    MusicManager instance;

    public MusicManager Instance
    {
        get { return instance; }
    }

    // Use this for initialization
    private void Start()
    {
        if (instance == null || instance != this)
        {
            instance = this;
        }
        DontDestroyOnLoad(gameObject);

        ObjRegistry.RegisterObj(instance);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnDestroy()
    {
        ObjRegistry.UnregisterObj(instance);
    }
}
