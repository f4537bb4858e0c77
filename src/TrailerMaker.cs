/*
 * One frame after start, fills every placement grid with random furniture and hires a random free
 * employee for each successful placement, then scatters more items. Per grid, width*height/6 tries
 * draw from the first five prefabs and width*height/18 tries draw from the rest, so a 12 by 9 grid
 * gives 18 and 6 tries. Random spots can clash, so fewer items than tries may be placed.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using Office;
using UnityEngine;
using Object = System.Object;
using Random = UnityEngine.Random;

// 这个类不参与游戏功能，只是方便录制游戏宣传片
public class TrailerMaker : MonoBehaviour
{
    IEnumerator Start()
    {
        // Defers the work by one frame.
        yield return null;
        // 结座位
        foreach (var itemPlacer in ItemPlaceManager.singleton.itemPlacers)
        {
            var count = itemPlacer.width * itemPlacer.height / 6;
            for (int i = 0; i < count; i++)
            {
                var place = new Vector2Int(Random.Range(0, itemPlacer.width),
                    Random.Range(0, itemPlacer.height));
                if (itemPlacer.TryPlaceItemWithRotation(
                    OfficeFurnitureManager.singleton.allFurniturePrefabs[Random.Range(0,5)],
                    place.x,
                    place.y,true))
                {
                    // ElementAt picks a random entry of freeEmployees and hires it by its id.
                    EmployeeManager.singleton.TryHireEmployee(EmployeeManager.singleton.freeEmployees.ElementAt(Random.Range(0, 
                        EmployeeManager.singleton.freeEmployees.Count)).Value.id);
                }
            }
            
            // 摆盆栽
            count = itemPlacer.width * itemPlacer.height / 18;
            for (int i = 0; i < count; i++)
            {
                var place = new Vector2Int(Random.Range(0, itemPlacer.width),
                    Random.Range(0, itemPlacer.height));
                itemPlacer.TryPlaceItemWithRotation(
                    OfficeFurnitureManager.singleton.allFurniturePrefabs[Random.Range(5,OfficeFurnitureManager.singleton.allFurniturePrefabs.Length)],
                    place.x,
                    place.y,true);
            }
        }
    }
}
