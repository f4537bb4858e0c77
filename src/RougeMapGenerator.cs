/*
 * Builds the room map and handles unlocking rooms on it. Awake runs the rectangle splitter, whose
 * grid maps each cell to an index into its room list. Start buys the room covering the grid's
 * centre for free and then its neighbours until the free area reaches 24 cells. Each Buy calls
 * back UnlockAdjacentPreview, which previews hidden rooms touching the bought room's edges.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RougeMapGenerator : SingletonBehaviour<RougeMapGenerator>
{
    public RectangleSplitter rectangleSplitter;

    int _initialRoomSize;


    protected override void Awake()
    {
        base.Awake();
        rectangleSplitter.StartSplitting();
    }

    void Start()
    {
        // unlock initial room
        UnlockInitialRoom();
    }

    void UnlockInitialRoom()
    {
        int gridIndex = rectangleSplitter.grid[rectangleSplitter.size.x / 2, rectangleSplitter.size.y / 2];
        RoomGenerator roomGenerator = rectangleSplitter.roomGenerators[gridIndex];
        roomGenerator.Buy(true);
        _initialRoomSize += roomGenerator.area.width * roomGenerator.area.height;
        if (_initialRoomSize < 24)
        {
            // unlock adjacent rooms until area reaches 24
            var adjacents = GetAdjacentRooms(roomGenerator);
            while (_initialRoomSize < 24)
            {
                // Neighbours are taken from the end of the list, counted, then bought; together
                // they must reach 24 cells, since Last() throws on an empty list. A 3×4 centre
                // room (12) plus neighbours of 2×4 and 2×3 reaches 26 and stops.
                _initialRoomSize += adjacents.Last().area.width * adjacents.Last().area.height;
                adjacents.Last().Buy(true);
                adjacents.RemoveAt(adjacents.Count - 1);
            }
        }
    }

    public void UnlockAdjacentPreview(RoomGenerator roomGenerator)
    {
        int[,] grid = rectangleSplitter.grid;
        RectInt area = roomGenerator.area;
        // The loops scan a ring one cell outside the rectangle; xMax and yMax are exclusive, so
        // they are the first cells outside. Off-grid cells, diagonal corners and inner cells are
        // skipped, leaving only cells that share an edge.
        for (int i = area.xMin - 1; i <= area.xMax; i++)
        {
            for (int j = area.yMin - 1; j <= area.yMax; j++)
            {
                // check boundary
                if (i < 0 || i >= rectangleSplitter.size.x || j < 0 || j >= rectangleSplitter.size.y)
                    continue;
                bool isXBoundary = (i == area.xMin - 1) || (i == area.xMax);
                bool isYBoundary = (j == area.yMin - 1) || (j == area.yMax);
                // skip corner
                if (isXBoundary && isYBoundary)
                    continue;
                // skip inner room
                if (!(isXBoundary || isYBoundary))
                    continue;
                // Only Hide rooms are previewed, so previewed or bought rooms keep their state.
                if (rectangleSplitter.roomGenerators[grid[i, j]].currentState ==
                    RoomGenerator.RoomState.Hide)
                {
                    rectangleSplitter.roomGenerators[grid[i, j]].Preview();
                }
            }
        }
    }

    public List<RoomGenerator> GetAdjacentRooms(RoomGenerator roomGenerator)
    {
        List<RoomGenerator> adjacentRooms = new List<RoomGenerator>();
        int[,] grid = rectangleSplitter.grid;
        RectInt area = roomGenerator.area;
        for (int i = area.xMin - 1; i <= area.xMax; i++)
        {
            for (int j = area.yMin - 1; j <= area.yMax; j++)
            {
                // check boundary
                if (i < 0 || i >= rectangleSplitter.size.x || j < 0 || j >= rectangleSplitter.size.y)
                    continue;
                bool isXBoundary = (i == area.xMin - 1) || (i == area.xMax);
                bool isYBoundary = (j == area.yMin - 1) || (j == area.yMax);
                // skip corner
                if (isXBoundary && isYBoundary)
                    continue;
                // skip inner room
                if (!(isXBoundary || isYBoundary))
                    continue;
                // skip rooms already added
                if (!adjacentRooms.Contains(rectangleSplitter.roomGenerators[grid[i, j]]))
                {
                    // A room touching along several cells is added once, in scan order, column by
                    // column from the left.
                    adjacentRooms.Add(rectangleSplitter.roomGenerators[grid[i, j]]);
                }
            }
        }

        return adjacentRooms;
    }
}
