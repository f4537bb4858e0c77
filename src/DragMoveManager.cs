/*
 * Tracks which DragMover the mouse is over. Each frame it raycasts from the cursor, chooses the
 * hit to use, and moves the hover state and cursor between movers. It stops checking while the
 * hovered mover is being dragged.
 */
using UnityEngine;

public class DragMoveManager : SingletonBehaviour<DragMoveManager>
{
    public Camera cam => Camera.main;

    public LayerMask layerMask;
    private static int CameraLayer = 16;

    public Texture2D hoverCursor;
    public Texture2D defaultCursor;

    private DragMover _current;
    public DragMover currentDragMover => _current;
    public bool isHovering => _current != null;

    private RaycastHit[] _hitResults = new RaycastHit[5];
    public RaycastHit currentHit;
    
    private void Update()
    {
        // Hover stays locked on the dragged mover until the mouse button is released.
        if (_current && _current.isDragging) return;
        
        // The buffer holds up to five hits, so further hits along the ray are dropped.
        var hits = Physics.RaycastNonAlloc(cam.ScreenPointToRay(Input.mousePosition), _hitResults, 1000f, layerMask);
        if (hits > 0)
        {
            var hit = _hitResults[0];
            // Keeps the nearest of the returned hits.
            for (int i = 0; i < hits; i++)
            {
                if (_hitResults[i].distance < hit.distance)
                {
                    hit = _hitResults[i];
                }
            }
                
            // The nearest hit must carry a DragMover on its collider or its rigidbody; otherwise
            // hover is cleared.
            if (!hit.collider.GetComponent<DragMover>())
            {
                if (!hit.rigidbody ||
                    !hit.rigidbody.GetComponent<DragMover>())
                {
                    DidNotHit();
                    return;
                }
            }
            
            
            // Any hit on layer 16 then takes the place of the nearest one.
            for(int i = 0;i<hits;i++)
            {
                if (_hitResults[i].collider.gameObject.layer == CameraLayer)
                {
                    hit = _hitResults[i];
                    break;
                }
            }
                
            DragMover mover = hit.collider.GetComponent<DragMover>();
            // A DragMover on the rigidbody takes precedence over one on the collider.
            if (hit.rigidbody && hit.rigidbody.GetComponent<DragMover>())
            {
                mover = hit.rigidbody.GetComponent<DragMover>();
            }

            currentHit = hit;
            
            if (_current == mover)
            {
                return;
            }

            if (_current && _current != mover)
            {
                _current.ExitHover();
            }
            else if(!_current)
            {
                // The hover cursor is set only when entering from no hover, with its hotspot
                // centered; moving between movers keeps it.
                Cursor.SetCursor(hoverCursor, 
                    new Vector2(hoverCursor.width/2f, hoverCursor.height/2f), CursorMode.Auto);
            }
            
            _current = mover;
            _current.EnterHover();
        }
        else
        {
            DidNotHit();
        }
    }

    /// <summary>
    /// Leaves hover and restores the default cursor with a top-left hotspot; does nothing when no
    /// mover is hovered.
    /// </summary>
    private void DidNotHit()
    {
        if (_current != null)
        {
            _current.ExitHover();
            _current = null;
            Cursor.SetCursor(defaultCursor, new Vector2(0,0), CursorMode.Auto);
        }
    }
}
