// Small working replacements of outside code that can't be had here (an outline effect, the
// post-processing utilities, a sample pause menu and the place-target sample's character), written
// from how this project's scripts call them; not that code.

namespace cakeslice
{
    /// <summary>The selection outline: a component that the selection switches on and off.</summary>
    public class Outline : UnityEngine.MonoBehaviour { }
}

namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>Destroys the object it is given.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}

/// <summary>The pause menu of the menu UI: MenuOff turns it off.</summary>
public class PauseMenu : UnityEngine.MonoBehaviour
{
    public void MenuOff()
    {
        gameObject.SetActive(false);
    }
}

/// <summary>The character that the place-target sample moves: SetTarget sends its agent to the target.</summary>
public class TargetFollower : UnityEngine.MonoBehaviour
{
    public void SetTarget(UnityEngine.Transform target)
    {
        GetComponent<UnityEngine.AI.NavMeshAgent>().destination = target.position;
    }
}
