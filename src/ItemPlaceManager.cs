/*
 * Runs item placement across several ItemPlacer grids. StartPlacing places a new item and MoveItem
 * moves a placed one; both enable this component and every placer, pause the game, hide the menu
 * and show the rotate hint and the cancel button. FixedUpdate sends mouse hover to the ItemPlacer
 * under the cursor, and R rotates the shared preview. A session ends when a placer reports a
 * placement through OnItemPlaced or when it is cancelled. Both paths resume the game, park the
 * preview at hideSpot and clear the stored callbacks.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using Office;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

[DefaultExecutionOrder(-1)]
public class ItemPlaceManager : SingletonBehaviour<ItemPlaceManager>
{
    /// <summary>
    /// Holds one preview per furniture id; ItemPlacer.AddPreviewItem fills it, and entries are
    /// parked at hideSpot rather than removed.
    /// </summary>
    public Dictionary<int, GridItem> previewItems = new Dictionary<int, GridItem>();

    public GridItem itemToPlace;
    /// <summary>
    /// Raised for every placement, including those made from code while no session is running.
    /// </summary>
    public Action<GridItem> onItemPlaced;
    

    public Camera cam;
    public ItemPlacer[] itemPlacers;
    
    private Action _onCanceled;
    private Action _onPlaced;

    public LayerMask targetLayer;

    public Color canPlaceColor = new(0.52f, 0.83f, 0.52f);
    public Color cannotPlaceColor = new(0.79f, 0.47f, 0.47f);
    
    public Vector3 hideSpot = new(0, -100f, 0);

    /// <summary>
    /// Editor-only: fills the list from child placers when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        itemPlacers = GetComponentsInChildren<ItemPlacer>();
    }

    /// <summary>
    /// The array index is each placer's save key, so the order of itemPlacers must match between
    /// Save and Load.
    /// </summary>
    public void Save()
    {
        for (var i = 0; i < itemPlacers.Length; i++)
        {
            var itemPlacer = itemPlacers[i];
            itemPlacer.Save(i);
        }
    }

    public void Load()
    {
        for (var i = 0; i < itemPlacers.Length; i++)
        {
            var itemPlacer = itemPlacers[i];
            itemPlacer.Load(i);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        
        if (!cam) cam = Camera.main;
    }

    private void Start()
    {
        foreach (var placer in itemPlacers)
        {
            placer.onItemPlaced += OnItemPlaced;
        }
    }

    private void OnItemPlaced(GridItem item)
    {
        if (!isPlacing) { onItemPlaced?.Invoke(item); return; } // placed from code (new game, load): not the end of a player's placement
        WarehouseManager.singleton.HideWarehouseButton();
        
        GameManager.singleton.ResumeGame();
        enabled = false;
        CancelButton.singleton.Hide();
        onItemPlaced?.Invoke(item);
        _onPlaced?.Invoke();
        UIManager.singleton.ShowMenu();
        Hint.singleton.Hide();
        isPlacing = false;

        // Guards against a placement that arrives with no item set, so only an existing preview is
        // parked.
        if (itemToPlace && previewItems.TryGetValue(itemToPlace.furnitureId, out var existing))
        {
            existing.transform.position = hideSpot;
        }
        itemToPlace = null;
        movingItem = null;
        // Clearing both callbacks keeps a finished session's handlers from firing on a later
        // placement or cancel.
        _onPlaced = _onCanceled = null;
    }

    public void Buy(ItemPlacer itemPlacer)
    {
        itemPlacer.Buy();
    }

    public void StartPlacing(GridItem item, Action onSuccess, Action onCanceled = null)
    {
        enabled = true;

        _onCanceled = onCanceled;
        _onPlaced = onSuccess;
        itemToPlace = item;

        WarehouseManager.singleton.ShowWarehouseButton();
        
        foreach (var itemPlacer in itemPlacers)
        {
            itemPlacer.StartPlacing(item);
        }
        
        CancelButton.singleton.Show(CancelClicked);
        
        Hint.singleton.Show(LocalizationManager.Localize("pressRToRotate"));
        GameManager.singleton.PauseGame();
        UIManager.singleton.HideMenu();
        isPlacing = true;
    }

    /// <summary>
    /// Cancel(true) ends the session like a cancel but runs the success callback instead of the
    /// cancel one.
    /// </summary>
    public void Cancel(bool callSuccess = false)
    {
        OnCanceled(callSuccess);
    }

    public void CancelClicked()
    {
        OnCanceled();
    }

    private void OnCanceled(bool callSuccess = false)
    {
        WarehouseManager.singleton.HideWarehouseButton();
        
        GameManager.singleton.ResumeGame();
        enabled = false;
        CancelButton.singleton.Hide();
        Hint.singleton.Hide();
        foreach (var itemPlacer in itemPlacers)
        {
            itemPlacer.Hide();
        }

        // The preview stays cached for its furniture id and is only moved out of sight.
        if (previewItems.TryGetValue(itemToPlace.furnitureId, out var existing))
        {
            existing.transform.position = hideSpot;
        }

        itemToPlace = null;
        if (callSuccess) _onPlaced?.Invoke();
        else _onCanceled?.Invoke();
        UIManager.singleton.ShowMenu();
        isPlacing = false;
        movingItem = null;
        _onPlaced = _onCanceled = null;
    }

    public ItemPlacer currentHovered { get; set; }

    public GridItem currentPreview
    {
        get
        {
            // Null when nothing is being placed or when no preview has been built yet for that
            // furniture id.
            if (!itemToPlace) return null;
            return previewItems.GetValueOrDefault(itemToPlace.furnitureId);
        }
    }

    private void FixedUpdate()
    {
        
        // While a dialog such as the swap confirmation is open, hover is frozen, so the confirmed
        // area cannot change.
        if (!enabled || Dialog.singleton.gameObject.activeSelf) return;
        
        if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit, 100, targetLayer))
        {
            // Any collider on targetLayer is treated as an ItemPlacer grid box within 100 units of
            // the camera.
            hit.collider.GetComponent<ItemPlacer>().OnHovering(hit);
        }
        else
        {
            // With nothing under the cursor, clearing currentHovered blocks placers' clicks and
            // the preview is hidden.
            currentHovered = null;
            if (currentPreview) currentPreview.transform.position = hideSpot;
        }
    }

    private void Update()
    {
        if (enabled && currentPreview && Input.GetKeyDown(KeyCode.R))
        {
            currentPreview.Rotate();
            foreach (var itemPlacer in itemPlacers)
            {
                // Marking every placer dirty blocks clicks until the next OnHovering recomputes
                // the area for the turned footprint.
                itemPlacer.isDirty = true;
            }
        }
    }

    public Vector3 GetEmptySpot()
    {
        foreach (var placer in itemPlacers)
        {
            var result = placer.GetEmptySpot();
            // A full placer returns -1000 in y, below this -100 threshold, so the first placer
            // with a free cell wins.
            if (result.y >= -100f) return result;
        }

        return Vector3.one * -1000F;
    }

    public GridItem movingItem;
    public bool isPlacing;

    /// <summary>
    /// Moves an item already on a grid; unlike StartPlacing it stores no success or cancel
    /// callbacks and shows no warehouse button.
    /// </summary>
    public void MoveItem(GridItem gridItem)
    {
        enabled = true;

        GameManager.singleton.PauseGame();
        UIManager.singleton.HideMenu();
        itemToPlace = gridItem;
        movingItem = gridItem;
        foreach (var itemPlacer in itemPlacers)
        {
            itemPlacer.StartPlacing(gridItem);
        }

        Hint.singleton.Show(LocalizationManager.Localize("pressRToRotate"));

        isPlacing = true;

        CancelButton.singleton.Show(() =>
        {
            CancelButton.singleton.Hide();
            // Cancelling a move puts the item back at its gridCoord on its old placer without
            // cloning it. That placer's onItemPlaced reaches OnItemPlaced with isPlacing still
            // true, which ends the session.
            movingItem.parentPlacer.TryPlaceItem(movingItem, movingItem.gridCoord.x, movingItem.gridCoord.y, 0, false);
        });
    }
}
