// Stand-in for the standard assets' first-person controller: the camera and the mouse look, no movement or physics.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class RigidbodyFirstPersonController : MonoBehaviour
    {
        public Camera cam;
        public MouseLook mouseLook = new MouseLook();

        private void Start()
        {
            mouseLook.Init(transform, cam ? cam.transform : null);
        }

        private void Update()
        {
            mouseLook.LookRotation(transform);
        }
    }
}
