/*
 * Shows the application version, prefixed with V, once at start.
 */
using TMPro;
using UnityEngine;

namespace UI
{
    public class VersionUI : MonoBehaviour
    {
        public TextMeshProUGUI version;
        void Start()
        {
            version.text = "V" + Application.version;
        }
    }
}
