/*
 * Spins a rigidbody about its local X axis while the up or down arrow is held, and feeds its
 * clamped spin speed to a material float.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow)) m_Rigidbody.AddRelativeTorque(new Vector3(-1 * acceleration, 0, 0), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow)) m_Rigidbody.AddRelativeTorque(new Vector3(1 * acceleration, 0, 0), ForceMode.Acceleration);

        // Dividing by 100, the raised angular cap, then clamping: an angular velocity of -30 gives
        // 0.3, which is clamped to 0.25.
        float motion = (-m_Rigidbody.angularVelocity.x / 100);

        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motion, -0.25f, 0.25f));
        }
    }

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
