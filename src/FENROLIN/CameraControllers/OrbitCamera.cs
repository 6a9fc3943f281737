/*
 * Turns mouse movement into a smoothed camera rotation each frame, clamps pitch and yaw, then
 * places the camera distance units back along its view direction from the target, or from the
 * world origin without one. The stored mouse position makes only the per-frame delta count.
 */
using UnityEngine;

namespace FENROLIN.CameraControllers {
    public class OrbitCamera : MonoBehaviour
    {
        public GameObject target;

        public float distance = 10.0f;

        public float xSpeed = 2f;
        public float ySpeed = 4f;

        public float yMinLimit = 40f;
        public float yMaxLimit = 50f;

        public float xMinLimit = 25;
        public float xMaxLimit = 35;

        private float curX, curY;

        Vector3 previousMousePosition;
        Vector3 currRotation;

        private float x = 0.0f;
        private float y = 0.0f;
        float prevDistance = 0.0f;

        // Use this for initialization
        void Start()
        {
            Vector3 angles = transform.eulerAngles;
            x = angles.y;
            y = angles.x;

            curX = x;
            curY = y;
            // Seeding here keeps the first frame from reading a large delta.
            previousMousePosition = Input.mousePosition;
            currRotation = Vector3.zero;
        }

        void LateUpdate()
        {
            Vector3 velocity = Vector3.zero;

            // Vertical mouse motion drives pitch and horizontal motion drives yaw; unscaled time
            // keeps this working while timeScale is zero.
            velocity = new Vector3(
                (Input.mousePosition.y - previousMousePosition.y) * xSpeed,
                -1.0f * (Input.mousePosition.x - previousMousePosition.x) * ySpeed,
                0f) * Time.unscaledDeltaTime;

            // A steady velocity v gives 0.1v after one frame and 0.19v after two, and rotation
            // decays once the mouse stops.
            currRotation = 0.9f * currRotation + 0.1f * velocity;

            Vector3 angles = transform.eulerAngles - currRotation;
            // The default limits keep pitch between 25 and 35 degrees.
            if (angles.x > xMaxLimit)
                angles.x = xMaxLimit;
            else if (angles.x < xMinLimit)
                angles.x = xMinLimit;

            if (angles.y > yMaxLimit)
                angles.y = yMaxLimit;
            else if (angles.y < yMinLimit)
                angles.y = yMinLimit;

            transform.eulerAngles = angles;
            if (target != null)
            {
                transform.position = target.transform.position - transform.forward * distance;
            }
            else
            {
                transform.position = Vector3.zero - transform.forward * distance;
            }

            previousMousePosition = Input.mousePosition;
        }

        /// <summary>
        /// Shifts the angle by one turn when it is past ±360, then clamps it.
        /// </summary>
        private static float ClampAngle(float angle, float min, float max)
        {
            if (angle < -360F)
                angle += 360F;
            if (angle > 360F)
                angle -= 360F;
            return Mathf.Clamp(angle, min, max);
        }
    }
}
