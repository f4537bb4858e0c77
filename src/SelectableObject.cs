/*
 * Per-object hover and click selection with an outline highlight, driven by SelectionManager's
 * raycast calls. The static currentSelection keeps at most one object selected: selecting another
 * deselects the previous one, and clicking the selected object deselects it. Hover lights the
 * outline at hoverWidth only when the object is not selected, and selection widens it to
 * selectWidth.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectableObject : MonoBehaviour
{
    public enum SelectState
    {
        None,
        Hovered,
        Selected
    }

    private SelectState _selectState;
    
    public float hoverWidth=2;
    public float selectWidth= 3;

    public Action<SelectState> onStateChanged;

    public SelectState selectState
    {
        get =>  _selectState;
        // Every assignment invokes onStateChanged, even when the state stays the same.
        set
        {
            _selectState = value;
            onStateChanged?.Invoke(_selectState);
        }
    }

    public bool clickToSelect = true;
    public bool isActive = true;

    public static SelectableObject currentSelection;
    public Outline outline;

    public Action onSelected;
    public Action onDeselected;

    public Action onMouseDown;
    public Action onMouseUp;

    /// <summary>
    /// Reset runs in the editor when the component is added or reset and picks up an existing
    /// Outline; Awake adds one if none is assigned.
    /// </summary>
    private void Reset()
    {
        outline = GetComponent<Outline>();
    }

    private void Awake()
    {
        if (!outline)
        {
            outline = gameObject.AddComponent<Outline>();
        }
    }

    public void OnMouseHover()
    {
        if (!isActive)
            return;
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        
        if (selectState == SelectState.Selected)
            return;
        
        outline.enabled = true;
        outline.OutlineWidth = hoverWidth;
        selectState = SelectState.Hovered;
    }

    public void OnLeftMouseDown()
    {
        onMouseDown?.Invoke();
    }

    public void OnLeftMouseUp()
    {
        // onMouseUp fires before any check, so listeners hear every release even when the object
        // is inactive, not click-selectable, or under UI.
        onMouseUp?.Invoke();
        
        if (!clickToSelect)
            return;

        if (!isActive)
            return;

        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        
        if (selectState == SelectState.Selected)
        {
            Deselect();
            currentSelection = null;
            
            return;
        }
        
        if (currentSelection!=null)
        {
            currentSelection.Deselect();
        }

        Select();
        currentSelection = this;
    }

    public void OnMouseExitHover()
    {
        if (!isActive)
            return;
        // A selected object keeps its outline when the pointer leaves.
        if (selectState == SelectState.Selected)
            return;

        outline.enabled = false;
        selectState = SelectState.None;
    }

    private void Deselect()
    {
        selectState = SelectState.None;
        outline.enabled = false;
        onDeselected?.Invoke();
    }

    private void Select()
    {
        selectState = SelectState.Selected;
        outline.OutlineWidth = selectWidth;
        outline.enabled = true;
        onSelected?.Invoke();
    }

    public static void Clear()
    {
        // Unity's bool test also treats a destroyed object as absent.
        if (currentSelection)
        {
            currentSelection.Deselect();
            currentSelection = null;
        }
    }
}
