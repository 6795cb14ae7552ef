using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ExampleWheelController : MonoBehaviour
    {
        public float acceleration;
        public Renderer motionVectorRenderer;
        private Rigidbody m_Rigidbody;

        static class Uniforms
        {
            internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
        }

        // Use this for initialization
        void Start()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
            // Raises the physics angular speed cap so the wheel can spin fast enough to show the
            // blur.
            m_Rigidbody.maxAngularVelocity = 100.0f;
        }

        // Update is called once per frame
        void Update()
        {
            // VelocityChange adds the acceleration straight to the angular velocity every frame
            // the key is held, without regard to mass.
            if (Input.GetKey(KeyCode.UpArrow))
                m_Rigidbody.AddRelativeTorque(new Vector3(-1.0f * acceleration, 0.0f, 0.0f), ForceMode.VelocityChange);
            else if (Input.GetKey(KeyCode.DownArrow))
                m_Rigidbody.AddRelativeTorque(new Vector3(1.0f * acceleration, 0.0f, 0.0f), ForceMode.VelocityChange);

            Vector3 localAngularVelocity = m_Rigidbody.angularVelocity;
            // Maps spin to the shader amount: -10 rad/s about x gives 0.1. The clamp caps it at
            // ±0.25, which is reached at 25 rad/s.
            float wheelMotion = -localAngularVelocity.x / 100.0f;

            // Since we are not using shared materials here we have to access the material directly
            // In real use cases where C# scripts manipulate the same material(s) for many objects
            // you should instantiate and use a shared material to avoid draw call batching breaking
            if (motionVectorRenderer)
                motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(wheelMotion, -0.25f, 0.25f));
        }
    }
}
