/*
 * Runs a first-person character each frame. Mouse input first turns the body about the vertical
 * axis and tilts the camera. Keyboard axes then move the CharacterController relative to the
 * body's new facing. FinalMovement is kept between frames, so a fall keeps the horizontal motion
 * captured on leaving the ground and adds gravity on top of it.
 */
using UnityEngine;

namespace AudioBubbles.Examples
{
    [RequireComponent(typeof(CharacterController))]
    public class Player : MonoBehaviour
    {
        public Camera Camera;

        [Space]

        public float Speed = 5.0f;

        public bool MouseLocked = true;
        public float MouseSensitivity = 1.0f;
        /// <summary>
        /// x is yaw and y is pitch. Pitch is clamped to ±90 degrees so the camera can't tip over
        /// backwards.
        /// </summary>
        private Vector2 LookAngles = Vector3.zero;
        private Vector3 FinalMovement = Vector3.zero;
        private bool OldIsGrounded = true;

        private CharacterController Controller;

        private void Start()
        {
            Controller = GetComponent<CharacterController>();
        }

        private void Update()
        {
            DoMouse();
            DoMovement();
        }

        // Mouse logic.
        private void DoMouse()
        {
            // Mouse locking.
            Cursor.lockState = MouseLocked ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = !MouseLocked;

            // Mouse look.
            LookAngles = new Vector2(LookAngles.x + Input.GetAxis("Mouse X") * MouseSensitivity, Mathf.Clamp(LookAngles.y + Input.GetAxis("Mouse Y") * MouseSensitivity, -90, 90));
            transform.eulerAngles = new Vector3(0, LookAngles.x, 0);
            // Pitch is negated so that moving the mouse up tilts the view upward.
            Camera.transform.localEulerAngles = new Vector3(-LookAngles.y, 0, 0);
        }

        // Movement logic.
        private void DoMovement()
        {
            // Get input direction
            Vector3 dir = Vector3.zero;
            dir += new Vector3(Input.GetAxis("Horizontal"), 0.0f, Input.GetAxis("Vertical")) * Speed;
            dir = transform.TransformVector(dir);

            if (Controller.isGrounded)
            {
                FinalMovement = Vector3.zero;
                FinalMovement += dir * Time.deltaTime;
                // While grounded, the controller is also pushed down by stepOffset so it stays in
                // contact with slopes and steps.
                FinalMovement += Vector3.down * Controller.stepOffset;
            }
            else
            {
                if (OldIsGrounded)
                {
                    // On the first airborne frame, the downward push is dropped and the horizontal
                    // motion is frozen for the rest of the fall.
                    FinalMovement = new Vector3(dir.x, 0, dir.z) * Time.deltaTime;
                }

                // FinalMovement is a per-frame displacement, so gravity grows it by g·dt² each
                // frame. At dt 0.02 that adds about -0.0039 per frame.
                FinalMovement += Physics.gravity * (Time.deltaTime * Time.deltaTime);
            }

            // This is stored after the branch so the next frame can detect the ground-to-air
            // transition.
            OldIsGrounded = Controller.isGrounded;
            Controller.Move(FinalMovement);
        }
    }
}
