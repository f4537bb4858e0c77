/*
 * On every physics step, resets the outline width of all MiraOutline objects found at Start to 0.
 * It then raycasts from the mouse up to 10 units through layerMask and sets width 2 on each hit
 * collider carrying a MiraOutline.
 */
using UnityEngine;

public class HoverOutline : MonoBehaviour
{
    private Camera _main;
    private MiraOutline[] _miraOutlines;
    /// <summary>
    /// RaycastNonAlloc fills at most these five slots, so any hits beyond five along the ray get no
    /// outline.
    /// </summary>
    private RaycastHit[] _results = new RaycastHit[5];
    public LayerMask layerMask;

    private void Start()
    {
        _miraOutlines = FindObjectsByType<MiraOutline>(FindObjectsSortMode.None);
        _main = Camera.main;
    }

    private void FixedUpdate()
    {
        foreach (var miraOutline in _miraOutlines)
        {
            miraOutline.outlineWidth = 0f;
        }
        
        var size = Physics.RaycastNonAlloc(_main.ScreenPointToRay(Input.mousePosition), _results, 10f, layerMask);
        if (size <= 0) return;

        for (var i = 0; i < size; i++)
        {
            var hit = _results[i];
            if (hit.transform && hit.collider.GetComponent<MiraOutline>())
            {
                hit.collider.GetComponent<MiraOutline>().outlineWidth = 2f;
            }
        }

    }
}
