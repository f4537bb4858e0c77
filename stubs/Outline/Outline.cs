// Stand-in for the global-namespace Outline component (a mesh outline effect) that GridItem,
// SelectableObject, DragMover and MiraOutline add and drive: it holds its width; nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
    [SerializeField] private float outlineWidth = 2f;

    public float OutlineWidth { get => outlineWidth; set => outlineWidth = value; }
}
