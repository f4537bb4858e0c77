/*
 * Fades colliders entering this trigger to hideOpacity via their HideTrigger and shows them again
 * on exit.
 */
using UnityEngine;

public class ObjectFader : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float hideOpacity = 0.4f;
    
    private void OnTriggerEnter(Collider other)
    {
        other.GetComponent<HideTrigger>().Hide(hideOpacity);
    }

    private void OnTriggerExit(Collider other)
    {
        other.GetComponent<HideTrigger>().Show();
    }
}
