/*
 * Demo controls. Holding Left or Right spins the optional Target and every Rotator transform about
 * their local Y axis at Speed degrees per second, in opposite directions. Holding Up or Down moves
 * this object along world forward at 5 units per second. Every change is scaled by Time.deltaTime,
 * so speeds do not depend on frame rate.
 */
using UnityEngine;

namespace OToon
{
    public class CameraController : MonoBehaviour
    {
        public Transform Target;
        public float Speed = 50.0f;
        public Transform[] Rotator;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

            if (Input.GetKey(KeyCode.LeftArrow))
            {
                if (Target)
                    Target.Rotate(new Vector3(0.0f, Speed, 0.0f) * Time.deltaTime);
                foreach (Transform R in Rotator)
                    R.Rotate(new Vector3(0.0f, Speed, 0.0f) * Time.deltaTime);
            }

            if (Input.GetKey(KeyCode.RightArrow))
            {
                if (Target)
                    Target.Rotate(new Vector3(0.0f, -Speed, 0.0f) * Time.deltaTime);
                foreach (Transform R in Rotator)
                    R.Rotate(new Vector3(0.0f, -Speed, 0.0f) * Time.deltaTime);
            }

            if (Input.GetKey(KeyCode.UpArrow))
                transform.position += Vector3.forward * 5.0f * Time.deltaTime;

            if (Input.GetKey(KeyCode.DownArrow))
                transform.position -= Vector3.forward * 5.0f * Time.deltaTime;
        }
        
    }
}
