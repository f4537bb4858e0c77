/*
 * Sets up a play session. Awake shows only the map child chosen by the saved mapIndex. Start
 * resets static state, waits for the environment, furniture and placement managers, then either
 * builds a new game or hands off to SaveManager.Load. A missing money key marks a new game. In
 * that case the employee id list is topped up, one default desk is placed per employee within the
 * map's desk limit, and the employees are hired in the same order. Desks and employees beyond the
 * limit go to the warehouse or the backup list when those are available.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Office;
using ToolBox.Serialization;
using UI;
using UnityEngine;

public class GameStarter : SingletonBehaviour<GameStarter>
{
    public static bool isNewGame;

    public List<int> defaultEmployeeIds;
    /// <summary>
    /// Desk limit per map, chosen by _mapIndex.
    /// </summary>
    public int[] maxDeskCntByMapIndex = new[] { 5, 13 };
    public Vector3Int[] defaultDeskPositions = new[]
    {
        new Vector3Int(1, 0, 0),
        new Vector3Int(0, 3, 1),
        new Vector3Int(2, 3, 1),
        new Vector3Int(4, 0, 0),
        new Vector3Int(4, 3, 1)
    };

    public GameTextureManager backup;

    public Transform maps;
    private int _mapIndex;

    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < maps.childCount; i++)
        {
            maps.GetChild(i).gameObject.SetActive(false);
        }

        // The saved index must name an existing child of maps.
        _mapIndex = DataSerializer.Load("mapIndex", 0);
        maps.GetChild(_mapIndex).gameObject.SetActive(true);
    }

    IEnumerator Start()
    {
        // Static fields outlive scene reloads, so they are reset before anything else.
        ResetStaticVariables();
        yield return new WaitUntil(() => EnvironmentManager.singleton);
        yield return new WaitUntil(() => OfficeFurnitureManager.singleton &&
                                         ItemPlaceManager.singleton);
        // One more frame passes before checking whether a GameTextureManager has registered.
        yield return null;
        if (!GameTextureManager.singleton)
        {
            // A fallback texture manager is activated when no other instance exists.
            backup.gameObject.SetActive(true);
        }

        isNewGame = !DataSerializer.HasKey("money");

        if (isNewGame)
        {
            if (DataSerializer.HasKey2("SelectedEmployees"))
            {
                // Choices saved under SelectedEmployees replace the inspector defaults.
                defaultEmployeeIds = DataSerializer.Load2<int[]>("SelectedEmployees", null).ToList();
            }

            var startEmp = Util.GetInt("startEmp", 3);
            if (defaultEmployeeIds.Count < startEmp)
            {
                var extra = startEmp - defaultEmployeeIds.Count;
                // Fills in with the smallest unused ids. With ids {1,4} and startEmp 3, id 0 is
                // added, giving {1,4,0}.
                for (var i = 0; extra > 0; i++)
                {
                    if (defaultEmployeeIds.Contains(i))
                        continue;
                    defaultEmployeeIds.Add(i);
                    extra--;
                }
            }

            // Desks are placed before hiring, and both loops walk defaultEmployeeIds in the same
            // order, so employee i matches desk i.
            PlaceFurniture();
            HireEmployees();
            SalesmanManager.singleton.Init();
        }
        else
        {
            SaveManager.singleton.Load();
        }
    }

    private void ResetStaticVariables()
    {
        OverlapChecker.overlapCnt = 0;
        EmployeeChemistryManager.ConnectedLines.Clear();
        SelectableObject.currentSelection = null;
        StatAdditionManager.Init();
    }

    public void Save()
    {
        
    }

    private void HireEmployees()
    {
        var abilities = DataSerializer.Load2<List<int>>("EmpAbilities", null);
        var types = DataSerializer.Load2<List<EmployeeType>>("EmpJobs", null);
        
        for (var i = 0; i < defaultEmployeeIds.Count; i++)
        {
            var targetId = defaultEmployeeIds[i];
            if(i<maxDeskCntByMapIndex[_mapIndex])
            {
                EmployeeManager.singleton.HireEmployee(targetId, true, false);
                // Saved abilities and job types are applied by position to the employee just
                // hired, when the saved lists are long enough.
                if (abilities != null && abilities.Count > i)
                    EmployeeManager.singleton.hiredEmployees.Last().employeeData.ability = abilities[i];
                if (types != null && types.Count > i)
                    EmployeeManager.singleton.hiredEmployees.Last().employeeData.type = types[i];
            }
            else if(EmployeeManager.singleton.haveBackup)
            {
                EmployeeManager.singleton.backupEmployees.Add(EmployeeManager.singleton.allEmployees[targetId]);
                MessageUI.singleton.ShowMessage(Util.Loc("addedExtraToBackup"), 15f);
            }
        }
    }

    private bool PlaceFurniture()
    {
        for (int i = 0; i < defaultEmployeeIds.Count; i++)
        {
            // Every default desk is the first furniture prefab.
            var gridItem = OfficeFurnitureManager.singleton.allFurniturePrefabs[0];

            if (maxDeskCntByMapIndex[_mapIndex] > i)
            {
                var position = defaultDeskPositions[i];
                for (var index = 0; index < ItemPlaceManager.singleton.itemPlacers.Length; index++)
                {
                    // The desk is placed only on the first placer that is active in the hierarchy.
                    if (ItemPlaceManager.singleton.itemPlacers[index].gameObject.activeInHierarchy)
                    {
                        ItemPlaceManager.singleton.itemPlacers[index].TryPlaceItem(
                            gridItem, position.x, position.y, position.z);
                        break;
                    }
                }
            }
            else if(Util.HasKey("warehouse"))
            {
                WarehouseManager.singleton.AddGridItemToWarehouse(gridItem);
            }
        }

        return true;
    }

    private bool TraverseGridToPlace(GridItem gridItem, bool isPrefab = true)
    {
        // Tries each cell of each placer, rows outer and columns inner, and returns at the first
        // successful placement.
        foreach (var itemPlacer in ItemPlaceManager.singleton.itemPlacers)
        {
            for (var y = 0; y < itemPlacer.height; y++)
            for (var x = 0; x < itemPlacer.width; x++)
                if (itemPlacer.TryPlaceItemWithRotation(gridItem, x, y, isPrefab))
                    return true;
        }

        return false;
    }
}
