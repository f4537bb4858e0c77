/*
 * Computes an employee's chemistryBoost from the occupied desks bordering its desk on the
 * placement grid. The boost starts at 1, or 1.75 for Adventurous, adds the pairwise chemistry of
 * each distinct neighbour and is clamped at zero. Coloured lines mark pairs whose chemistry is not
 * negligible. A static set of id pairs lets only one of the two employees draw a shared line. Grid
 * change events only set a flag, and Update performs the rescan; an ability change rescans at once
 * and also refreshes the neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Office;

public class EmployeeChemistryManager : MonoBehaviour
{
    /// <summary>
    /// Raised when a newly drawn line has chemistry above 0.01.
    /// </summary>
    public static Action onGoodChemistryAppear;

    public Employee employee;

    public LineRenderer[] lineRenderers;

    /// <summary>
    /// Each pair is stored as (smaller id, larger id), so A–B and B–A are the same key. The set is
    /// shared by all instances, and each one removes its recorded pairs before rescanning.
    /// </summary>
    public static readonly HashSet<Vector2Int> ConnectedLines = new();
    /// <summary>
    /// Six slots, indexed in parallel with lineRenderers and _linePositions. _adjacentCnt counts
    /// the used ones.
    /// </summary>
    private Employee[] _adjacentEmployees = new Employee[6];
    private int _adjacentCnt;

    /// <summary>
    /// Null while the employee has no desk.
    /// </summary>
    GridItem _gridItem => employee.desk?.gridItem;
    private Vector3[][] _linePositions = new Vector3[6][];
    public float chemistryBoost = 1f;

    private MaterialPropertyBlock _materialPropertyBlock;
    private static readonly int Color1 = Shader.PropertyToID("_Color");
    
    private void Awake()
    {
        for (int i = 0; i < 6; ++i)
        {
            _linePositions[i] = new Vector3[2];
        }
        
        _materialPropertyBlock = new();
    }

    /// <summary>
    /// Subscribes to every placer. Several grid changes in one frame collapse into a single rescan.
    /// </summary>
    public void OnEnable()
    {
        foreach (var placer in ItemPlaceManager.singleton.itemPlacers)
        {
            placer.onGridChanged += Refresh;
        }
    }

    private bool _shouldRefresh;

    public void Refresh()
    {
        _shouldRefresh = true;
    }

    /// <summary>
    /// Ability at the last rescan. A mismatch in Update means the chemistry values are stale.
    /// </summary>
    private int _ability;
    private void Update()
    {
        if (employee && employee.employeeData.ability != _ability)
        {
            // Refreshes the previously recorded neighbours before this employee's own rescan.
            RefreshAdjacent();
            RefreshImmediately();
        }
        
        if (_shouldRefresh)
        {
            RefreshImmediately();
        }
    }

    public void RefreshImmediately()
    {
        // Without a desk, or while the desk is only a placement preview, nothing runs. The refresh
        // flag stays set, so the rescan is retried every frame.
        if (!_gridItem || _gridItem.isPreview)
            return;

        _ability = employee.employeeData.ability;
        
        _shouldRefresh = false;

        chemistryBoost = employee.employeeData.personality == (int)Personality.Adventurous ? 1.75f : 1f; //大胆

        //先去掉已经添加的东西（从邻接表中）
        for (int i = 0; i < _adjacentCnt; ++i)
        {
            var first = Mathf.Min(employee.id,
                _adjacentEmployees[i].id);
            var second = Mathf.Max(employee.id,
                _adjacentEmployees[i].id);
            ConnectedLines.Remove(new Vector2Int(first, second));
        }

        _adjacentCnt = 0;
        // Walks the ring one cell outside the desk's area. For a 2×1 area at (0,0), x runs -1 to 2
        // and y -1 to 1, and without the four corners this leaves 6 cells.
        for (int i = _gridItem.area.xMin - 1; i < _gridItem.area.xMax + 1; ++i)
        {
            for (int j = _gridItem.area.yMin - 1; j < _gridItem.area.yMax + 1; ++j)
            {
                if (i == _gridItem.area.xMin - 1 || i == _gridItem.area.xMax || j == _gridItem.area.yMin - 1 ||
                    j == _gridItem.area.yMax)
                {
                    // Diagonal corner cells are skipped, so only edge neighbours count.
                    if (i == _gridItem.area.xMin - 1 && j == _gridItem.area.yMin - 1 ||
                        i == _gridItem.area.xMin - 1 && j == _gridItem.area.yMax ||
                        i == _gridItem.area.xMax && j == _gridItem.area.yMin - 1 ||
                        i == _gridItem.area.xMax && j == _gridItem.area.yMax)
                        continue;
                    var item = _gridItem.parentPlacer.GetItem(i, j);
                    if (item)
                    {
                        var adjacentDesk = item.GetComponent<WorkDesk>();
                        // A neighbouring desk spanning several ring cells is counted once.
                        if (adjacentDesk && adjacentDesk.employeeOnDesk && !IsAlreadyAdjacent(adjacentDesk.employeeOnDesk))
                        {
                            _adjacentEmployees[_adjacentCnt] = adjacentDesk.employeeOnDesk;
                            var chemistry = EmployeeManager.singleton.GetChemistry(employee.employeeData, adjacentDesk.employeeOnDesk.employeeData);
                            chemistryBoost += chemistry;
                            var first = Mathf.Min(employee.id,
                                adjacentDesk.employeeOnDesk.id);
                            var second = Mathf.Max(employee.id,
                                adjacentDesk.employeeOnDesk.id);
                            var line = new Vector2Int(first, second);
                            // The line is drawn only if the chemistry is non-negligible and the
                            // pair has no line yet. Otherwise this slot's renderer is hidden, but
                            // the neighbour's chemistry still counts.
                            if (Math.Abs(chemistry) > 0.001 && !ConnectedLines.Contains(line))
                            {
                                ConnectedLines.Add(line);
                                lineRenderers[_adjacentCnt].gameObject.SetActive(true);
                                _linePositions[_adjacentCnt][0] = employee.desk.transform.position;
                                _linePositions[_adjacentCnt][1] = adjacentDesk.transform.position;
                                // Both ends sit at a fixed height of 1.2, whatever the desk
                                // heights.
                                _linePositions[_adjacentCnt][0].y = 1.2f;
                                _linePositions[_adjacentCnt][1].y = 1.2f;
                                lineRenderers[_adjacentCnt].SetPositions(_linePositions[_adjacentCnt]);
                                if (chemistry > 0.01f)
                                {
                                    onGoodChemistryAppear?.Invoke();
                                }

                                var color = UI.ColorPalette.singleton.normalColor;
                                // Thresholds: 0.6 or more is amazing, 0.3 or more good, 0.1 or
                                // more ok, -0.1 or less bad, anything else normal. For example,
                                // 0.45 is good.
                                if (chemistry >= 0.6f)
                                {
                                    color = UI.ColorPalette.singleton.amazingColor;
                                }
                                else if (chemistry >= 0.3)
                                {
                                    color = UI.ColorPalette.singleton.goodChemistryColor;
                                }
                                else if (chemistry >= 0.1)
                                {
                                    color = UI.ColorPalette.singleton.okChemistryColor;
                                }
                                else if (chemistry <= -0.1f)
                                {
                                    color = UI.ColorPalette.singleton.badChemistryColor;
                                }

                                _materialPropertyBlock.SetColor(Color1, color);
                                lineRenderers[_adjacentCnt].SetPropertyBlock(_materialPropertyBlock);
                            }
                            else
                            {
                                lineRenderers[_adjacentCnt].gameObject.SetActive(false);
                            }

                            _adjacentCnt++;
                        }
                    }
                }
            }
        }

        // Strongly negative neighbours can push the sum below zero. The clamp keeps the factor in
        // Employee.boostMultiplier non-negative.
        if (chemistryBoost < 0)
            chemistryBoost = 0;

        // Clears the unused slots so stale neighbours and lines from a larger earlier ring
        // disappear.
        for (int i = _adjacentCnt; i < 6; ++i)
        {
            _adjacentEmployees[i] = null;
            lineRenderers[i].gameObject.SetActive(false);
        }
    }

    public void RefreshAdjacent()
    {
        //刷新所有相邻的人
        for (int i = 0; i < _adjacentCnt; ++i)
        {
            // Uses the list from this instance's last rescan, so it reaches the neighbours as they
            // were then.
            _adjacentEmployees[i].employeeChemistryManager.RefreshImmediately();
        }
    }

    //已经添加过该邻接的人了
    bool IsAlreadyAdjacent(Employee emp)
    {
        for (int i = 0; i < _adjacentCnt; i++)
        {
            if (emp == _adjacentEmployees[i])
                return true;
        }
        
        return false;
    }

    void OnDisable()
    {
        // Skips unsubscribing when the manager is already null or destroyed.
        if (ItemPlaceManager.singleton)
        {
            foreach (var placer in ItemPlaceManager.singleton.itemPlacers)
            {
                placer.onGridChanged -= Refresh;
            }
        }
    }
}
