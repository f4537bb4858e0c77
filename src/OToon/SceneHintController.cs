/*
 * Hides its own GameObject on the first frame, so this hint object is inactive once play starts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace OToon
{
    public class SceneHintController : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            gameObject.SetActive(false);
        }
    }
}
