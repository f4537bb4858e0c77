// Stand-in for the global-namespace Outline component (a mesh outline effect) that GridItem,
// SelectableObject, DragMover and MiraOutline add and drive: it holds its width and colour; nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
    [SerializeField] private float outlineWidth = 2f;
    [SerializeField] private Color outlineColor = Color.white;

    public float OutlineWidth { get => outlineWidth; set => outlineWidth = value; }
    public Color OutlineColor { get => outlineColor; set => outlineColor = value; }
}
