/*
 * A placeable furniture piece that covers a width-by-height rectangle on an ItemPlacer's grid. The
 * placer sets its area through GetPlaced. localCenter is the cell of that area under the
 * transform, so rotating swaps width and height and remaps localCenter to match. Selection events
 * from the attached SelectableObject drive the selection UI and a button hint, and a pause clears
 * the selection. Delete notifies listeners, removes the item from its placer, then shrinks it away
 * before destroying it.
 */
using System;
using Beans;
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.Serialization;

public class GridItem : MonoBehaviour
{
    public AwardItem.Rarity rarity;
    public string furName;
    public string description;
    public int furnitureId;
    public int width = 1;
    public int height = 1;
    public Action onPositionSwapped;
    public bool isPreview = false;
    public MeshRenderer[] renderers;
    public Outline outline;
    public ItemPlacer parentPlacer;
    public RectInt area;
    [FormerlySerializedAs("center")]
    public Vector2Int localCenter = Vector2Int.zero;
    public SelectableObject selectableObject;
    public Action<GridItem> onDeleted;

    public Vector2Int gridCoord => area.position + localCenter;

    /// <summary>
    /// Counts quarter turns around y; an angle just under 360 rounds to 4 rather than 0.
    /// </summary>
    public int rotation => Mathf.RoundToInt(transform.rotation.eulerAngles.y / 90f);

    /// <summary>
    /// World position of the footprint's middle. With width 3 and localCenter.x 0, x shifts by +1.
    /// </summary>
    public Vector3 geoCenter =>
        transform.position + new Vector3(-localCenter.x + (width - 1) / 2.0f,
            0,
            -localCenter.y + (height - 1) / 2.0f);

    public void SetPreview(bool isPre)
    {
        isPreview = isPre;
        // Previews cannot be selected.
        selectableObject.isActive = !isPreview;
    }

    private void Awake()
    {
        renderers = GetComponentsInChildren<MeshRenderer>();
        outline = GetComponent<Outline>();
        selectableObject = GetComponent<SelectableObject>();
        selectableObject.onSelected += OnSelected;
        selectableObject.onDeselected += OnDeselected;
    }

    private void Start()
    {
        GameManager.singleton.onGameSpeedChanged += OnGameSpeedChanged;
    }

    private void OnGameSpeedChanged()
    {
        // Previews ignore speed changes.
        if (isPreview)
            return;
        //game paused, hide furniture selection ui
        if (GameManager.singleton.gameSpeed <= 0 && selectableObject.selectState == SelectableObject.SelectState.Selected)
        {
            SelectableObject.Clear();
        }
    }

    private void OnDestroy()
    {
        selectableObject.onSelected -= OnSelected;
        selectableObject.onDeselected -= OnDeselected;
        GameManager.singleton.onGameSpeedChanged -= OnGameSpeedChanged;
    }

    public void GetPlaced(ItemPlacer parent, RectInt placedArea)
    {
        parentPlacer = parent;
        area = placedArea;
    }
    

    private void OnDeselected()
    {
        GridItemSelectionUI.singleton?.Deselect();
        if (ButtonHint.singleton != null)
        {
            ButtonHint.singleton.Hide();
        }
    }

    private void OnSelected()
    {
        GridItemSelectionUI.singleton?.SelectGridItem(this);
        if (ButtonHint.singleton != null)
        {
            // The hint is anchored one unit below the item's position.
            ButtonHint.singleton.Show(CanvasManager.singleton.WorldPosToCanvasPos(transform.position + Vector3.down * 1), description, true);
        }
    }

    public void Rotate()
    {
        var temp = height;
        height = width;
        width = temp;
        (localCenter.y, localCenter.x) = (localCenter.x, localCenter.y);
        // The center is transposed, then mirrored along the new height. A 2-by-1 item with
        // localCenter (1,0) becomes 1-by-2 with (0,0). area is left unchanged here.
        localCenter.y = height - 1 - localCenter.y;
        transform.Rotate(Vector3.up, 90);
    }

    public void CopyFrom(GridItem source)
    {
        width = source.width;
        height = source.height;
        // Copies only the footprint, not rotation or area.
        localCenter = source.localCenter;
    }

    public void Delete()
    {
        // Listeners run before the placer removes the item. The object is destroyed only after the
        // 0.2-second shrink tween completes.
        onDeleted?.Invoke(this);
        parentPlacer.DeleteItem(this);
        transform.DOScale(Vector3.zero, 0.2f).OnComplete(() => Destroy(gameObject));
    }
}
