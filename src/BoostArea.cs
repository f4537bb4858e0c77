/*
 * Gives a flat boostAmount to every WorkDesk in the ring of grid cells touching this item's placed
 * area, excluding the diagonal corner cells, and draws a coloured line from each boosted desk to
 * this object. It re-scans whenever any item placer reports a grid change. It removes every boost
 * it gave before applying new ones, so each desk carries this area's amount at most once.
 */
using System.Collections.Generic;
using DG.Tweening;
using Office;
using UI;
using UnityEngine;

[SelectionBase]
public class BoostArea : MonoBehaviour
{
    public float boostAmount;

    private GridItem _gridItem;
    /// <summary>
    /// Each boosted desk maps to its pooled line. The entries survive OnDisable, so OnEnable can
    /// restore their boosts.
    /// </summary>
    private Dictionary<WorkDesk, LineRenderer> _boostTargets = new Dictionary<WorkDesk, LineRenderer>();

    private static readonly int Color1 = Shader.PropertyToID("_Color");

    private MaterialPropertyBlock _materialPropertyBlock;

    public GridItem gridItem
    {
        get => _gridItem;
        // Assigning a new item re-scans its neighbours straight away.
        set
        {
            _gridItem = value;
            Refresh();
        }
    }

    void Reset()
    {
        gridItem = GetComponent<GridItem>();
    }

    private void Awake()
    {
        _materialPropertyBlock = new MaterialPropertyBlock();
    }

    private void OnEnable()
    {
        // OnDisable took these boosts away but kept the entries. Adding them back first keeps the
        // totals balanced when Refresh subtracts them again below.
        foreach (var pair in _boostTargets)
        {
            pair.Key.boostMultiplier += boostAmount;
        }

        gridItem = GetComponent<GridItem>();
        foreach (var itemPlacer in ItemPlaceManager.singleton.itemPlacers)
        {
            itemPlacer.onGridChanged += Refresh;
        }

        if (gridItem)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        // Preview items and unplaced objects give no boost.
        if (!gridItem || gridItem.isPreview)
        {
            return;
        }

        foreach (var pair in _boostTargets)
        {
            pair.Value.gameObject.SetActive(false);
            pair.Key.boostMultiplier -= boostAmount;
        }

        _boostTargets.Clear();
        // For an area with x 2..4 and y 5..6, x runs 1..3 and y runs 4..5. That visits the
        // surrounding cells: the item's own cells are neither border, and the corners are skipped.
        for (int x = gridItem.area.xMin - 1; x < gridItem.area.xMax + 1; x++)
        {
            for (int y = gridItem.area.yMin - 1; y < gridItem.area.yMax + 1; y++)
            {
                bool isLeftOrRightBorder = x == gridItem.area.xMin - 1 || x == gridItem.area.xMax;
                bool isTopOrDownBorder = y == gridItem.area.yMin - 1 || y == gridItem.area.yMax;
                if (isLeftOrRightBorder && isTopOrDownBorder)
                {
                    continue;
                }

                if (isLeftOrRightBorder || isTopOrDownBorder)
                {
                    GridItem item = gridItem.parentPlacer.GetItem(x, y);
                    if (item)
                    {
                        WorkDesk workDesk = item.GetComponent<WorkDesk>();
                        // A desk that covers several border cells is boosted only once.
                        if (workDesk && !_boostTargets.ContainsKey(workDesk))
                        {
                            Color color = ColorPalette.singleton.normalColor;
                            // Colour tier by strength: 1 or more is amazing, 0.5 to 1 is good,
                            // 0.01 to 0.5 is ok, and anything lower is normal. For example, 0.3
                            // gives the ok colour.
                            if (boostAmount >= 1)
                            {
                                color = ColorPalette.singleton.amazingColor;
                            }
                            else if (boostAmount >= 0.5f)
                            {
                                color = ColorPalette.singleton.goodChemistryColor;
                            }
                            else if (boostAmount >= 0.01f)
                            {
                                color = ColorPalette.singleton.okChemistryColor;
                            }

                            workDesk.boostMultiplier += boostAmount;
                            var lineFx = ObjectPooler.SharedInstance
                                .GetPooledObject(ObjectPooler.ObjectType.FloatingText)
                                .GetComponent<LineRenderer>();
                            lineFx.SetPosition(0, workDesk.transform.position + Vector3.up * 0.5f);
                            lineFx.SetPosition(1, transform.position + Vector3.up * 0.5f);
                            // The one property block is reused; its colour is set just before each
                            // SetPropertyBlock call.
                            _materialPropertyBlock.SetColor(Color1, color);
                            lineFx.SetPropertyBlock(_materialPropertyBlock);
                            lineFx.gameObject.SetActive(true);
                            _boostTargets.Add(workDesk, lineFx);
                        }
                    }
                }
            }
        }
    }

    private void OnDisable()
    {
        // The manager may already be gone, for example during teardown.
        if (ItemPlaceManager.singleton)
        {
            foreach (var itemPlacer in ItemPlaceManager.singleton.itemPlacers)
            {
                itemPlacer.onGridChanged -= Refresh;
            }
        }

        foreach (var pair in _boostTargets)
        {
            // Lines or desks may already be destroyed, so each is checked before use.
            if (pair.Value)
            {
                pair.Value.gameObject.SetActive(false);
            }

            if (pair.Key)
            {
                pair.Key.boostMultiplier -= boostAmount;
            }
        }
    }
}
