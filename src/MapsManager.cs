using DG.Tweening;
using ToolBox.Serialization;
using UnityEngine;

public class MapsManager : MonoBehaviour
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
