/*
 * Snapshots Unity mouse and keyboard input into fields that other code reads through properties.
 * The owner must call UpdateInputs once per frame with the frame time, and every value keeps its
 * reading until the next call. Scroll spacing and left-button hold time accumulate across calls.
 */
using UnityEngine;

public class PlayerInput
{
    //Mouse inputs
    private Vector3 mousePosition = Vector3.zero;
    private bool mouseRightClick;
    private bool mouseLeftClick;
    private bool mouseRightClickReleased;
    private bool mouseLeftClickReleased;
    /// <summary>
    /// Seconds the left button has been held without a break. It resets to 0 on the first frame the
    /// button is not held, so on the release frame, when MouseLeftClickReleased is true, it already
    /// reads 0.
    /// </summary>
    private float mouseLeftClickTimePressed;
    private float mouseScroll;

    // keyboardInputs
    private float horAxis;
    private float verAxis;
    private float minTimeBetweenScrolls = 0.4f;
    private float timeBetweenScrolls = 0.1f;

    #region PROPERTIES
    public Vector3 MousePosition { get { return mousePosition; } }
    public bool MouseRightClick { get { return mouseRightClick; } }
    public bool MouseLeftClick { get { return mouseLeftClick; } }
    public float MouseLeftClickTimePressed { get { return mouseLeftClickTimePressed; } }
    public bool MouseRightClickReleased { get { return mouseRightClickReleased; } }
    public bool MouseLeftClickReleased { get { return mouseLeftClickReleased; } }
    public float MouseScroll { get { return mouseScroll; } }
    public float HorAxis { get { return horAxis; } }
    public float VerAxis { get { return verAxis; } }
    public float MinTimeBetweenScrolls { get { return minTimeBetweenScrolls; } set { minTimeBetweenScrolls = value; } }
    public float TimeBetweenScrolls { get { return timeBetweenScrolls; } set { timeBetweenScrolls = value; } }
    #endregion

    public void UpdateInputs(float dt)
    {
        UpdateMousePosition();
        UpdateMouseScroll(dt);
        UpdateMouseClicks(dt);
        UpdateHorAxis();
        UpdateVerAxis();
    }

    private void UpdateMousePosition()
    {
        mousePosition = Input.mousePosition;
    }

    private void UpdateMouseScroll(float dt)
    {
        timeBetweenScrolls += dt;
        // Accumulates and saturates at minTimeBetweenScrolls. With the defaults 0.1 and 0.4 and a
        // dt of 0.1, it reads 0.2, 0.3, 0.4 and then stays at 0.4 until set through
        // TimeBetweenScrolls.
        timeBetweenScrolls = Mathf.Clamp(timeBetweenScrolls, 0f, minTimeBetweenScrolls);
        mouseScroll = Input.GetAxis("Mouse ScrollWheel");
    }

    private void UpdateMouseClicks(float dt)
    {
        mouseLeftClick = Input.GetMouseButton(0);
        mouseRightClick = Input.GetMouseButton(1);
        mouseLeftClickReleased = Input.GetMouseButtonUp(0);
        mouseRightClickReleased = Input.GetMouseButtonUp(1);

        if (mouseLeftClick)
        {
            mouseLeftClickTimePressed += dt;
        }
        else
        {
            mouseLeftClickTimePressed = 0;
        }
    }

    private void UpdateHorAxis()
    {
        horAxis = Input.GetAxis("Horizontal");
    }

    private void UpdateVerAxis()
    {
        verAxis = Input.GetAxis("Vertical");
    }
}
