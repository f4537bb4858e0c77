/*
 * Keeps one rectangular grid of GridItem cells anchored at the object's starting position and
 * handles placement on it. The manager's raycast calls OnHovering, which turns the hit point into
 * a cell, makes sure a preview exists, computes the footprint and tints the preview by validity. A
 * left click in Update then places it, either directly or after a desk-swap dialog. Every
 * placement writes the item into all cells it covers, calls GetPlaced, and raises onGridChanged
 * and onItemPlaced. The current item, the moving item, the preview cache and the hovered placer
 * all live on the ItemPlaceManager singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using Office;
using ToolBox.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class ItemPlacer : MonoBehaviour
{
    /// <summary>
    /// Cell counts; the grid array is sized from these in Awake, so later changes do not resize it.
    /// </summary>
    public int width = 8;
    public int height = 8;
    public float gridSize = 1f;

    public Action onGridChanged;
    public Action<GridItem> onItemPlaced;

    public Vector3 hideSpot = new(0, -100f, 0);

    public Material previewMat;

    private static readonly int Color1 = Shader.PropertyToID("_Color");
    private static readonly int BaseColor = Shader.PropertyToID("_BaseColor");

    /// <summary>
    /// A multi-cell item is referenced from every cell it covers.
    /// </summary>
    private GridItem[,] _grid;
    private bool _isBought;

    public BoxCollider boxCollider;

    /// <summary>
    /// Captured in Awake; all conversions between cells and world positions use it, so moving the
    /// object later does not move the grid.
    /// </summary>
    private Vector3 _startPos;

    /// <summary>
    /// Written by the last CheckCanPlace call and read by TryPlacePreviewItem on click.
    /// </summary>
    public bool canPlace;

    private Vector2Int _currentPos = new(-1, -1);

    /// <summary>
    /// Footprint shared between OnHovering, CheckCanPlace, TryPlaceItemWithRotation and
    /// PlacePreviewInternal, so whichever ran last decides which cells get written.
    /// </summary>
    private RectInt _currentArea;

    public ItemPlacer currentHovered => ItemPlaceManager.singleton.currentHovered;
    public Dictionary<int, GridItem> previewItems => ItemPlaceManager.singleton.previewItems;
    /// <summary>
    /// Set by the manager after R rotates the preview, and cleared by OnHovering once the area is
    /// recomputed.
    /// </summary>
    public bool isDirty;
    public GridItem itemToPlace => ItemPlaceManager.singleton.itemToPlace;
    public GridItem currentPreview => ItemPlaceManager.singleton.currentPreview;
    private GridItem _movingItem => ItemPlaceManager.singleton.movingItem;

    public Dictionary<Vector2Int, SaveData> saveData = new Dictionary<Vector2Int, SaveData>();

    private void Awake()
    {
        _startPos = transform.position;
        _grid = new GridItem[width, height];
    }

    public GridItem GetItem(int x, int y)
    {
        // Coordinates outside the grid give null instead of an index error.
        if (x < 0 || x >= width || y < 0 || y >= height) return null;
        return _grid[x, y];
    }

    [Serializable]
    public struct SaveData
    {
        public int x;
        public int y;
        public int furnitureId;
        public int rotation;
    }

    private void Start()
    {
        boxCollider.enabled = true;
        OnValidate();
        // The collider stays active so hover works, but Update stays off until the manager calls
        // StartPlacing.
        enabled = false;
    }

    /// <summary>
    /// Tries the item at (i, j), turning it once after each failed check, for up to four attempts.
    /// </summary>
    public bool TryPlaceItemWithRotation(GridItem item, int i, int j, bool isPrefab = true)
    {
        for (var k = 0; k < 4; k++)
        {
            _currentArea = GetCurrentArea(item, i, j);
            // Desk swaps are disallowed here, so any occupied cell counts as blocked.
            if (CheckCanPlace(item, false))
            {
                TryPlaceItem(item, i, j, 0, isPrefab);
                if (isPrefab && k > 0)
                {
                    // After k turns, 4 − k more makes four Rotate calls in total, the same count
                    // the loop uses as one full cycle, so the prefab ends where it began while the
                    // clone keeps the turned state.
                    for (var t = k; t < 4; t++)
                    {
                        item.Rotate();
                    }
                }

                return true;
            }

            item.Rotate();
        }

        return false;
    }

    public void Buy()
    {
        _isBought = true;
    }

    public bool isBought => _isBought;

    /// <summary>
    /// Scans every cell, because a multi-cell item occupies several.
    /// </summary>
    public void DeleteItem(GridItem item)
    {
        for (var k = 0; k < width; k++)
        {
            for (var j = 0; j < height; j++)
            {
                if (_grid[k, j] == item) _grid[k, j] = null;
            }
        }

        onGridChanged?.Invoke();
    }

    private void OnDestroy()
    {
    }

    private void OnValidate()
    {
        // Sized in local units; a width of 8 gives center x 3.5, spanning −0.5 to 7.5, so cells
        // 0–7 sit centered on whole coordinates.
        boxCollider.size = new Vector3(width, 0.1f, height);
        boxCollider.center = new Vector3(width / 2f - 0.5f, 0.4f, height / 2f - 0.5f);
    }

    private void Update()
    {
        if (!itemToPlace) return;

        // Places only when this placer holds hover, the area is fresh after any rotation, the
        // button went down this frame and the pointer is not over UI.
        if (currentHovered == this && !isDirty && currentPreview && Input.GetMouseButtonDown(0) &&
            !EventSystem.current.IsPointerOverGameObject())
        {
            TryPlacePreviewItem(currentPreview);
        }
    }

    public void OnHovering(RaycastHit hit)
    {
        // An unbought placer neither claims hover nor moves the preview.
        if (!itemToPlace || !_isBought) return;
        ItemPlaceManager.singleton.currentHovered = this;
        var point = hit.point;
        // Rounds to the nearest cell: with start x 10 and gridSize 1, a hit at x 12.6 gives cell
        // 3.
        var x = Mathf.RoundToInt((point.x - _startPos.x) / gridSize);
        var y = Mathf.RoundToInt((point.z - _startPos.z) / gridSize);
        if (!currentPreview)
        {
            AddPreviewItem(itemToPlace);
        }

        isDirty = false;

        _currentArea = GetCurrentArea(currentPreview, x, y);

        CheckCanPlace(currentPreview);

        _currentPos = new Vector2Int(x, y);
        currentPreview.transform.position =
            new Vector3(_startPos.x + x * gridSize, _startPos.y, _startPos.z + y * gridSize);
    }

    private RectInt GetCurrentArea(GridItem item, int i, int j)
    {
        // localCenter is the anchor cell inside the item. A 2×3 item with localCenter (1, 1) at
        // cell (4, 5) covers x 3–4 and y 4–6; RectInt's xMax 5 and yMax 7 are exclusive.
        var currentMinX = i - item.localCenter.x;
        var currentMinY = j - item.localCenter.y;
        return new RectInt(currentMinX, currentMinY, item.width, item.height);
    }

    private bool CheckCanPlace(GridItem preview, bool allowDeskSwap = true)
    {
        // Because xMax and yMax are exclusive, a footprint ending exactly at width or height still
        // fits.
        if (!preview || _currentArea.xMax > width || _currentArea.yMax > height || _currentArea.xMin < 0 ||
            _currentArea.yMin < 0)
        {
            previewMat.SetColor(BaseColor, ItemPlaceManager.singleton.cannotPlaceColor);
            canPlace = false;
            return false;
        }

        for (var k = _currentArea.xMin; k < _currentArea.xMax; k++)
        {
            for (var j = _currentArea.yMin; j < _currentArea.yMax; j++)
            {
                if (_grid[k, j])
                {
                    // Cells held by the item being moved count as free, so it can shift over its
                    // own old footprint.
                    if (_movingItem && _grid[k, j] == _movingItem)
                    {
                        continue;
                    }

                    if (!_movingItem && allowDeskSwap)
                    {
                        // A new desk may take the place of an existing desk only when their
                        // footprints match exactly.
                        if (preview.IsDesk() && _grid[k, j].IsDesk() && _currentArea.Equals(_grid[k, j].area))
                        {
                            previewMat.SetColor(BaseColor, ItemPlaceManager.singleton.canPlaceColor);
                            canPlace = true;
                            return true;
                        }
                    }

                    {
                        // Every other occupant blocks placement.
                        previewMat.SetColor(BaseColor, ItemPlaceManager.singleton.cannotPlaceColor);
                        canPlace = false;
                        return false;
                    }
                }
            }
        }

        previewMat.SetColor(BaseColor, ItemPlaceManager.singleton.canPlaceColor);
        canPlace = true;
        return true;
    }

    /// <summary>
    /// Places without any validity check, overwriting occupied cells. It is used for loading and
    /// for returning a moved item, and it shifts the anchor so the footprint stays inside the grid.
    /// </summary>
    public void TryPlaceItem(GridItem itemPrefab, int x, int y, int rotation = 0, bool isInstantiate = true)
    {
        var worldPos = new Vector3(_startPos.x + x * gridSize, _startPos.y, _startPos.z + y * gridSize);
        var instantiated = isInstantiate
            ? Instantiate(itemPrefab, worldPos, itemPrefab.transform.rotation)
            : itemPrefab;

        // Turning happens before localCenter, width and height are read, because the footprint
        // comes from them.
        for (var k = 0; k < rotation; k++)
        {
            instantiated.Rotate();
        }

        var xMin = x - instantiated.localCenter.x;
        var xMax = xMin + instantiated.width - 1;
        var yMin = y - instantiated.localCenter.y;
        var yMax = yMin + instantiated.height - 1;

        if (xMin < 0)
        {
            x = x - xMin;
        }

        if (yMin < 0)
        {
            y = y - yMin;
        }

        if (xMax >= width)
        {
            // For example, with width 8, a 3-wide item with localCenter x 1 anchored at x 7 gets
            // xMax 8, so x becomes 6 and it covers cells 5–7.
            x = x - (xMax - width + 1);
        }

        if (yMax >= height)
        {
            y = y - (yMax - height + 1);
        }

        instantiated.transform.position = new Vector3(_startPos.x + x * gridSize, _startPos.y, _startPos.z + y * gridSize);
        var currentArea = GetCurrentArea(instantiated, x, y);

        for (var k = currentArea.xMin; k < currentArea.xMax; k++)
        {
            for (var j = currentArea.yMin; j < currentArea.yMax; j++)
            {
                _grid[k, j] = instantiated;
            }
        }

        instantiated.GetPlaced(this, currentArea);

        onGridChanged?.Invoke();

        onItemPlaced?.Invoke(instantiated);
    }

    private void TryPlacePreviewItem(GridItem preview)
    {
        if (!preview || !canPlace) return;


        // With no moving item, an occupied anchor cell can only pass CheckCanPlace as a matching
        // desk swap, so that cell holds the desk to replace.
        if (_movingItem == null && _grid[_currentArea.xMin, _currentArea.yMin])
        {
            var desk = _grid[_currentArea.xMin, _currentArea.yMin].GetComponent<WorkDesk>();
            var text = WarehouseManager.singleton.haveWarehouse ? "swapToWarehouse" : "sureSwap";
            Dialog.singleton.Show(LocalizationManager.Localize("swap"),
                string.Format(LocalizationManager.Localize(text,
                    LocalizationManager.Localize(desk.gridItem.furName), LocalizationManager.Localize(preview.furName))),
                LocalizationManager.Localize("swap"),
                () => { PlacePreviewInternal(preview, desk); }, LocalizationManager.Localize("cancel"),
                () => { ItemPlaceManager.singleton.Cancel(); });


            return;
        }

        PlacePreviewInternal(preview);
    }

    private void PlacePreviewInternal(GridItem preview, WorkDesk deskToDelete = null)
    {
        var pos = preview.transform.position;
        // A move reuses the existing object; a new placement clones itemToPlace at the preview's
        // pose.
        var instantiated = _movingItem
            ? _movingItem
            : Instantiate(itemToPlace, pos, preview.transform.rotation);
        if (deskToDelete)
        {
            if (deskToDelete.employeeOnDesk)
            {
                // The employee moves to the new desk before the old desk is stored or deleted.
                deskToDelete.employeeOnDesk.AssignDesk(instantiated.GetComponent<WorkDesk>());
            }

            if (WarehouseManager.singleton.haveWarehouse)
            {
                WarehouseManager.singleton.AddGridItemToWarehouse(deskToDelete.gridItem);
            }
            else deskToDelete.gridItem.Delete();
        }

        if (_movingItem)
        {
            _movingItem.SetPreview(false);
            _movingItem.transform.position = pos;
            _movingItem.transform.rotation = preview.transform.rotation;
        }

        // Disables only this placer; the manager disables the rest when onItemPlaced reaches it.
        Hide();

        // Starting at zero scale lets the 0.2 s OutBack tween below pop the item in.
        instantiated.transform.localScale = Vector3.zero;
        instantiated.CopyFrom(preview);
        // The old cells are cleared before the new ones are written, using the old parentPlacer
        // before GetPlaced runs. When source and target are the same placer, clearing afterward
        // would erase the new cells.
        if (_movingItem) _movingItem.parentPlacer.ClearMovingItem();
        for (var k = _currentArea.xMin; k < _currentArea.xMax; k++)
        {
            for (var j = _currentArea.yMin; j < _currentArea.yMax; j++)
            {
                _grid[k, j] = instantiated;
            }
        }

        instantiated.GetPlaced(this, _currentArea);
        if (_movingItem) _movingItem.onPositionSwapped?.Invoke();
        onGridChanged?.Invoke();

        instantiated.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        // Reaches ItemPlaceManager.OnItemPlaced, which ends the session.
        onItemPlaced?.Invoke(instantiated);
    }

    public void ClearMovingItem()
    {
        if (!_movingItem) return;
        for (var k = 0; k < width; k++)
        {
            for (var j = 0; j < height; j++)
            {
                if (_grid[k, j] == _movingItem) _grid[k, j] = null;
            }
        }
    }

    public void Hide()
    {
        if (!itemToPlace)
        {
            Debug.LogError("?");
        }

        enabled = false;
    }

    public void AddPreviewItem(GridItem item)
    {
        // Only one preview is built per furniture id; later sessions reuse it.
        if (previewItems.ContainsKey(item.furnitureId)) return;
        var instantiated = Instantiate(item, hideSpot, item.transform.rotation);
        foreach (var meshRenderer in instantiated.GetComponentsInChildren<MeshRenderer>())
        {
            var materials = new Material[meshRenderer.materials.Length];
            for (var k = 0; k < materials.Length; k++)
            {
                // Every material slot points to the shared previewMat, so the color set by
                // CheckCanPlace tints the whole preview.
                materials[k] = previewMat;
            }

            meshRenderer.materials = materials;
        }

        foreach (var cmp in instantiated.GetComponentsInChildren<Component>())
        {
            // Strips everything but the mesh, transform and GridItem, so the preview has no
            // colliders or behaviours of its own.
            if (cmp is not MeshRenderer and not Transform and not MeshFilter and not GridItem) Destroy(cmp);
        }

        instantiated.SetPreview(true);

        previewItems.Add(item.furnitureId, instantiated);
    }

    public void StartPlacing(GridItem item)
    {
        enabled = true;
    }

    /// <summary>
    /// Scans x first, then y, and returns the first free cell; −1000 on every axis means the grid
    /// is full.
    /// </summary>
    public Vector3 GetEmptySpot()
    {
        for (var k = 0; k < width; k++)
        {
            for (var j = 0; j < height; j++)
            {
                if (_grid[k, j] == null)
                {
                    return new Vector3(_startPos.x + k * gridSize, _startPos.y, _startPos.z + j * gridSize);
                }
            }
        }

        return new Vector3(-1000, -1000, -1000);
    }

    public GridItem[,] grid
    {
        get { return _grid; }
    }

    public void Save(int index)
    {
        if (!gameObject.activeInHierarchy) return;
        saveData.Clear();
        // The array bounds are 0 to width − 1 and 0 to height − 1, since the grid is built with
        // zero-based dimensions in Awake.
        var maxX = _grid.GetUpperBound(0);
        var maxY = _grid.GetUpperBound(1);
        for (var x = _grid.GetLowerBound(0); x <= maxX; x++)
        {
            for (var y = _grid.GetLowerBound(1); y <= maxY; y++)
            {
                var item = _grid[x, y];
                if (item)
                {
                    // A multi-cell item appears in several cells; keying by gridCoord keeps one
                    // record per item.
                    if (!saveData.ContainsKey(item.gridCoord))
                    {
                        saveData.TryAdd(item.gridCoord, new SaveData()
                        {
                            x = item.gridCoord.x,
                            y = item.gridCoord.y,
                            furnitureId = item.furnitureId,
                            rotation = item.rotation
                        });
                    }
                }
            }
        }

        // Saved under the key grid plus this placer's index, which is its position in the
        // manager's array.
        DataSerializer.Save($"grid{index}", saveData.Values.ToArray());
    }

    public void Load(int index)
    {
        if (!gameObject.activeInHierarchy) return;
        var loadedItems = DataSerializer.Load<SaveData[]>($"grid{index}", null);
        foreach (var loadedItem in loadedItems)
        {
            // furnitureId indexes allFurniturePrefabs, rotation replays that many Rotate calls,
            // and x and y go back in as the anchor passed to TryPlaceItem.
            TryPlaceItem(OfficeFurnitureManager.singleton.allFurniturePrefabs[loadedItem.furnitureId], loadedItem.x,
                loadedItem.y, loadedItem.rotation);
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (!gameObject.activeInHierarchy) return;
        for (var k = 0; k < width; k++)
        {
            for (var j = 0; j < height; j++)
            {
                // Draws a flat outline at each occupied cell in the editor while the object is
                // selected.
                if (_grid[k, j])
                {
                    var worldPos = new Vector3(_startPos.x + k * gridSize, _startPos.y, _startPos.z + j * gridSize);
                    Gizmos.DrawWireCube(worldPos, new Vector3(gridSize, 0, gridSize));
                }
            }
        }
    }
}
