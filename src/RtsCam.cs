using UnityEngine;

/// <summary>
/// The player's camera. It zooms by jumping between the scrolling points, children of the camera
/// rig, so it follows the rig when the rig moves.
/// </summary>
public class RtsCam : MonoBehaviour
{
    public Transform[] scrollingPoints;
    public int selectedScrollingPoint;

    /// <summary>
    /// Steps one point per call in the scroll's direction (positive goes to the next point),
    /// clamped to the array, and moves the camera onto that point.
    /// </summary>
    public void GoSelectedScrollingPoint(float scroll)
    {
        int step = (int)Mathf.Sign(scroll);
        selectedScrollingPoint = Mathf.Clamp(selectedScrollingPoint + step, 0, scrollingPoints.Length - 1);

        Transform point = scrollingPoints[selectedScrollingPoint];
        transform.position = point.position;
        transform.rotation = point.rotation;
    }
}
