using TMPro;
using UnityEngine;

namespace UI
{
    public class DialogUI : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
