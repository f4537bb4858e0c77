/*
 * Keeps a fixed 50-degree X tilt while the yaw swings between -50 and 50 degrees following a sine
 * of elapsed time. Elapsed resets to zero after 100 seconds.
 */
using UnityEngine;

namespace OToon
{
    public class Rotator : MonoBehaviour
    {

        public Vector3 Rotation;

        private float Elapsed = 0.0f;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            Elapsed += Time.deltaTime;
            if (Elapsed >= 100.0f)
                Elapsed = 0.0f;
            transform.rotation = Quaternion.Euler(50.0f, 50.0f * Mathf.Sin(Elapsed * 2.0f), 0.0f);
        }
    }
}
