/*
 * Recursively cuts a size.x by size.y grid into rooms, marks each cell with its room id and spawns
 * one RoomGenerator per room. StartSplitting allocates a fresh grid and splits the whole area.
 * Split stops once both sides are at most rectSizeRange.y. Otherwise it cuts a side that does not
 * fit yet, picking at random when neither fits, and recurses into both parts.
 */
using System.Collections.Generic;
using UnityEngine;

public class RectangleSplitter : SingletonBehaviour<RectangleSplitter>
{
    public List<RoomGenerator> roomGenerators = new List<RoomGenerator>();
    public RoomGenerator roomPrefab;
    public Vector2Int size = new Vector2Int(50, 50);
    public Vector2Int rectSizeRange = new Vector2Int(2, 8);
    public int[,] grid;
    /// <summary>
    /// Holds the next room id. StartSplitting does not reset it, so ids continue from its current
    /// value.
    /// </summary>
    public int id;

    public void StartSplitting()
    {
        grid = new int[size.x, size.y];
        Split(0, size.x - 1, 0, size.y - 1);
    }

    // Function to split a given rectangle defined by its dimensions
    void Split(int x1, int x2, int y1, int y2)
    {
        if (IsInRange(x2 - x1 + 1) && IsInRange(y2 - y1 + 1))
        {
            for (int col = x1; col <= x2; col++)
            {
                for (int row = y1; row <= y2; row++)
                {
                    if (col < 0 || row < 0 || col >= size.x || row >= size.y)
                    {
                        Debug.LogError(string.Format("error splitting i:{0} j:{1}", col, row));
                        Debug.Break();
                    }
                    grid[col, row] = id;
                }
            }

            // 部屋の生成
            RoomGenerator room = Instantiate(roomPrefab, transform);
            room.transform.localPosition = new Vector3((x1 + x2) / 2f, 0, (y1 + y2) / 2f);
            room.Init(id, x1, y1, x2 - x1 + 1, y2 - y1 + 1);
            roomGenerators.Add(room);
            id++;
            return;
        }

        bool isHorizontal = Random.Range(0, 2) == 0;

        if (IsInRange(x2 - x1 + 1))
            isHorizontal = false;
        if (IsInRange(y2 - y1 + 1))
            isHorizontal = true;

        if (isHorizontal) // 横切り
        {
            // This branch cuts the x span. On the full 50-wide grid the cut lands between 2 and
            // 41, which leaves a left part of 3 to 42 cells and a right part of at least 8.
            int cutX = Random.Range(x1 + rectSizeRange.x, x2 - rectSizeRange.y + 1);

            Split(x1, cutX, y1, y2);
            Split(cutX + 1, x2, y1, y2);
        }
        else // 縦切り
        {
            int cutY = Random.Range(y1 + rectSizeRange.x, y2 - rectSizeRange.y + 1);

            Split(x1, x2, y1, cutY);
            Split(x1, x2, cutY + 1, y2);
        }
    }

    private bool IsInRange(int val)
    {
        return val <= rectSizeRange.y;
    }
}
