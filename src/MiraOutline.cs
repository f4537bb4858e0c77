/*
 * Adds an Outline component on Awake and each frame moves its width toward outlineWidth at
 * fadeSpeed units per second, so changing outlineWidth animates the outline in or out.
 */
using UnityEngine;

public class MiraOutline : MonoBehaviour
{
    public float outlineWidth;
    public float fadeSpeed = 10f;
    private Outline outline;

    private void Awake()
    {
        outline = gameObject.AddComponent<Outline>();
    }

    private void Update()
    {
        // The tolerance check stops the updates once the width is within 0.0001 of the target.
        if (!Util.RoughEquals(outlineWidth, outline.OutlineWidth, 0.0001f))
        {
            outline.OutlineWidth = Mathf.MoveTowards(outline.OutlineWidth, outlineWidth, fadeSpeed * Time.deltaTime);
        }
    }
}
