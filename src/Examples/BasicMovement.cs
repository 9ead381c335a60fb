/*
 * Moves an object back and forth between its start position and start plus Movement, and spins it
 * by Torque degrees per second.
 */
using UnityEngine;

namespace AudioBubbles.Examples
{
    public class BasicMovement : MonoBehaviour
    {
        public Vector3 Torque = Vector3.zero;
        public Vector3 Movement = Vector3.zero;
        public float Frequency = 1.0f;
        public float TimeOffset = 0.0f;

        private Vector3 Origin = Vector3.zero;

        private void Start()
        {
            Origin = transform.position;
        }

        private void Update()
        {
            // The sine is remapped from -1..1 to 0..1, and one cycle takes 2/Frequency seconds. At
            // Frequency 1 the object reaches Origin+Movement at t=0.5 and returns to Origin at
            // t=1.5.
            float scalar = (Mathf.Sin((Time.time + TimeOffset) * (Frequency * Mathf.PI)) + 1.0f) / 2.0f;
            transform.position = Origin + Movement * scalar;
            transform.Rotate(Torque * Time.deltaTime);
        }
    }
}
