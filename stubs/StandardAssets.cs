// Stand-in for Unity's Standard Assets (not the real ones): the first-person controller, which
// walks by the "Horizontal"/"Vertical" axes and turns by "Mouse X", and the image effects, which
// here only hold their settings.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        public float m_WalkSpeed = 5;
        public float cameraSensitivity = 2;

        void Update()
        {
            Vector3 move = transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal");
            transform.position += move * m_WalkSpeed * Time.deltaTime;
            transform.Rotate(Vector3.up, Input.GetAxis("Mouse X") * cameraSensitivity);
        }
    }

    public class MouseLook { }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour { }

    public class DepthOfField : MonoBehaviour { }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity;
    }
}
