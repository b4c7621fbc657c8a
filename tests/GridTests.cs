/*
 * Tests grid placement in two ways. The first drives the debug component with simulated clicks on
 * its on-screen buttons after the host entry starts, then checks occupied cell indices, tile
 * colours and world positions. The second works on a bare grid base whose cell-state event records
 * every change. It checks that placements crossing the row edge or touching invalid cells are
 * refused, and that moving an item frees the cells it leaves.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GridTests
{
    /// <summary>
    /// Gives the cell prefab a MeshRenderer so the tile colour asserts below have a material to
    /// read.
    /// </summary>
    private static GameObject Tile()
    {
        GameObject tile = new GameObject("Tile");
        tile.AddComponent<MeshRenderer>();
        return tile;
    }

    [Fact]
    public void DebugButtonsSetUpCreateAndPlaceOnTheGrid()
    {
        Host.Start();
        GameObject view = new GameObject("GridView");
        AlbenorGridViewBase viewBase = view.AddComponent<AlbenorGridViewBase>();
        viewBase.cellPrefab = Tile();
        AlbenorGridDebug debug = new GameObject("GridDebug").AddComponent<AlbenorGridDebug>();
        debug.viewObj = viewBase;
        debug.prefab = new GameObject("Item");
        debug.w = 4;
        debug.h = 3;
        debug.validX = 0;
        debug.validY = 0;
        debug.validW = 4;
        debug.validH = 2;
        debug.itemType = 2;
        debug.targetPos = new Vector2(1, 0);

        // Each click is followed by one frame so it is handled before the next; the three buttons
        // sit 50 pixels apart vertically.
        EngineHost.Click(new Vector2(60, 60));
        Host.Frames(1);
        EngineHost.Click(new Vector2(60, 110));
        Host.Frames(1);
        EngineHost.Click(new Vector2(60, 160));
        Host.Frames(1);

        List<int> occupied = new List<int>();
        foreach (AlbenorGridCell cell in debug.grid)
        {
            if (cell.State == AlbenorGridCellState.Occupied)
            {
                occupied.Add(cell.index);
            }
        }
        // Index is y*4 + x on the 4-wide grid, so 1,2,5,6 are columns 1–2 on rows 0–1: a 2x2
        // footprint starting at the target (1,0).
        Assert.Equal(new[] { 1, 2, 5, 6 }, occupied);
        // The view holds one child besides the 4×3 = 12 tiles, hence the minus one.
        Assert.Equal(12, view.transform.childCount - 1);
        Transform tile5 = view.transform.GetChild(5);
        Assert.Equal(Color.red, tile5.GetComponent<MeshRenderer>().material.color);
        // Tile 5 is column 1, row 1.
        Assert.Equal(new Vector3(1, 1, 1), tile5.position);
        // x 1.5 and z 0.5 lie halfway across the footprint's columns 1–2 and rows 0–1.
        Assert.Equal(new Vector3(1.5f, 1, 0.5f), ((MonoBehaviour)debug.curItem).transform.position);

        // Removing the item turns its tiles from red back to white.
        debug.grid.RemoveItem(debug.curItem);
        Assert.Equal(Color.white, tile5.GetComponent<MeshRenderer>().material.color);
        Object.Destroy(view);
        Object.Destroy(debug.gameObject);
    }

    [Fact]
    public void PlacementIsRefusedOutsideTheValidArea()
    {
        AlbenorGridBase grid = new AlbenorGridBase();
        List<int> changed = new List<int>();
        grid.OnCellStateChange += cell => changed.Add(cell.index);
        DebugAlbenorGridItem2x2 big = new GameObject("Big").AddComponent<DebugAlbenorGridItem2x2>();
        DebugAlbenorGridItem1x1 small = new GameObject("Small").AddComponent<DebugAlbenorGridItem1x1>();

        // The right edge does not wrap onto the next row, and invalid cells take nothing.
        grid.Setup(4, 3, 0, 0, 4, 3);
        // A 2-wide item at column 3 would need column 4; it is refused rather than wrapping to the
        // next row.
        grid.PlaceItem(big, new Vector2(3, 0));
        // The valid area now starts at column 1, so a placement at (0,0) touches an invalid cell.
        grid.Setup(4, 3, 1, 0, 3, 3);
        grid.PlaceItem(big, new Vector2(0, 0));
        Assert.Empty(changed);

        grid.PlaceItem(big, new Vector2(2, 1));
        // Cells 6,7,10,11 change in the order 6,10,7,11, one column at a time.
        Assert.Equal(new[] { 6, 10, 7, 11 }, changed);
        Assert.False(grid.IsCellAvilable(new Vector2(3, 2), small));
        // Cell (3,2) is index 11, held by big; it counts as available for the item that holds it
        // but not for another.
        Assert.True(grid.IsCellAvilable(new Vector2(3, 2), big));

        // Moving an item frees the cells it leaves.
        grid.PlaceItem(big, new Vector2(1, 0));
        // Moving big to (1,0) occupies 1,2,5,6 and frees 11.
        Assert.True(grid.IsCellAvilable(new Vector2(3, 2), small));
        grid.PlaceItem(small, new Vector2(3, 2));
        Assert.Equal(new Vector2(3, 2), small.pos);
        // (1,0) is now held by big.
        Assert.False(grid.IsCellAvilable(new Vector2(1, 0), small));
        Object.Destroy(big.gameObject);
        Object.Destroy(small.gameObject);
    }
}
