// Stand-in for Standard Assets' FirstPersonController (UnityStandardAssets.Characters.FirstPerson):
// it walks its object by the input axes and stops at solid colliders. There is no mouse look here.
// Written for this project from what its scripts call; not the Standard Assets' code.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        public float walkSpeed = 5;
        public float runSpeed = 10;

        void Update()
        {
            var move = transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal");
            if (move.magnitude > 1) move = move.normalized;
            var step = move * (Input.GetKey(KeyCode.LeftShift) ? runSpeed : walkSpeed) * Time.deltaTime;
            var body = GetComponent<Collider>();
            // Blocked on the way, it slides along the one axis that is free.
            foreach (var tryStep in new[] { step, new Vector3(step.x, 0, 0), new Vector3(0, 0, step.z) })
                if (!Physics.Blocked(body, transform.position + tryStep)) {
                    transform.position += tryStep;
                    return;
                }
        }

        /// <summary>Aligns the look with the given transform.</summary>
        public void SetRotation(Transform target)
        {
            transform.rotation = target.rotation;
        }
    }
}
