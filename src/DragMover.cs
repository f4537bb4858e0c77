/*
 * Turns mouse drags over this object into Slider2D values. DragMoveManager calls EnterHover and
 * ExitHover, and a left press while hovered starts a drag. Each raycast hit during the drag, in
 * parent space, is mapped to a ratio between bottomLeft and topRight.
 */
using UI;
using UnityEngine;

public class DragMover : MonoBehaviour
{
    public Slider2D slider2D;
    public Outline outline;

    public Transform bottomLeft;
    public Transform topRight;
    
    public RoundnessShaper roundnessShaper;
    public Vector2 size;

    public LayerMask layerMask;
    
    private bool _isHovering;
    private bool _isDragging;
    public bool isDragging => _isDragging;

    private RaycastHit _hitInfo;
    private Vector3 _dragOffset;
    
    public void ExitHover()
    {
        outline.enabled = false;
        _isHovering = false;
    }

    public void EnterHover()
    {
        outline.enabled = true;
        _isHovering = true;
    }

    void Update()
    {
        if (_isHovering && !isDragging  && Input.GetMouseButtonDown(0))
        {
            _isDragging = true;
            // The offset between the object's position and the hit point keeps it from jumping to
            // the cursor; a missed ray starts the drag with no offset.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),
                    out _hitInfo, 1000f, layerMask))
            {
                _dragOffset = transform.localPosition - transform.parent.InverseTransformPoint(_hitInfo.point);
            }
            else
            {
                _dragOffset = Vector3.zero;
            }
        }
        
        if (_isDragging && Input.GetMouseButtonUp(0))
        {
            _isDragging = false;
        }

        // Frames whose ray misses layerMask leave the slider unchanged.
        if (_isDragging && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),
                out _hitInfo, 1000f, layerMask))
        {
            var localPos = transform.parent.InverseTransformPoint(_hitInfo.point) + _dragOffset;
            if (roundnessShaper)
            {
                // With a RoundnessShaper attached, its width and height replace size.
                size = new Vector2(roundnessShaper.width, roundnessShaper.height);
            }
            var ratio = Util.GetRatioByPos(localPos, bottomLeft, topRight, size.x, size.y);
            slider2D.SetX(ratio.x, true);
            slider2D.SetY(ratio.y, true);
        }
    }
}
