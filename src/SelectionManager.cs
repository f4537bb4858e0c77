/*
 * Each frame, raycasts from the mouse into the scene to find the SelectableObject under the cursor
 * and forwards hover, exit and left-button events to it. While a UI panel, the dialog or item
 * placement is active, the hover is dropped and nothing else is processed.
 */
using UI;
using UnityEngine;

public class SelectionManager : MonoBehaviour
{
    [SerializeField] private LayerMask layerMask;
    [SerializeField] private Camera cam;
    private SelectableObject _selection;    
    private RaycastHit _hit;

    void Update()
    {
        if (UIManager.singleton.currentShowing.Count > 0 || Dialog.singleton.gameObject.activeSelf || ItemPlaceManager.singleton.isPlacing)
        {
            if (_selection != null)
            {
                _selection.OnMouseExitHover();
                _selection = null;
            }

            return;
        }
        
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

        // Clicks are handled before this frame's raycast, so they go to the object hovered as of
        // the previous frame; releasing over nothing clears the current selection.
        if (Input.GetMouseButtonUp(0))
        {
            if (_selection)
            {
                _selection.OnLeftMouseUp();
            }
            else
            {
                if (SelectableObject.currentSelection != null)
                {
                    SelectableObject.Clear();
                }
            }
        }

        if (_selection && Input.GetMouseButtonDown(0))
        {
            _selection.OnLeftMouseDown();
        }
        
        
        // raycast
        if (Physics.Raycast(ray, out _hit, 1000, layerMask))
        {
            SelectableObject selectableObject = _hit.collider.GetComponent<SelectableObject>();

            // Hitting a collider without a SelectableObject leaves the previous hover in place.
            if (selectableObject)
            {
                if (_selection)
                {
                    _selection.OnMouseExitHover();
                }

                _selection = selectableObject;
                
                if (selectableObject.selectState == SelectableObject.SelectState.None)
                {
                    selectableObject.OnMouseHover();

                }
            }
        }
        else
        {
            if (_selection)
            {
                _selection.OnMouseExitHover();
                _selection = null;
            }
        }
    }
}
