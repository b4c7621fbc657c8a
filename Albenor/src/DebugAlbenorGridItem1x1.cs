/*
 * Debug grid item covering one cell; it records the cells it occupies so it can release them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugAlbenorGridItem1x1 : MonoBehaviour, IGridItem {
    protected Vector2 _pos;

    public string GridItemName
    {
        get
        {
            return name;
        }
    }

    public Vector2 pos
    {
        get
        {
            return _pos;
        }
        set
        {
            _pos = value;
            // Grid x maps to world x and grid y to world z, at a fixed height of 1.
            transform.position = new Vector3(_pos.x, 1, _pos.y);
        }
    }

    public Vector2[] CellOffsetList
    {
        get
        {
            return new Vector2[]{ 
                new Vector2(0,0)
};
        }
    }

    protected List<AlbenorGridCell> _cellList = new List<AlbenorGridCell>();
    public void OccupyCell(AlbenorGridCell cell)
    {
        _cellList.Add(cell);
        cell.OccupyWith(this);
    }

    public void ReleaseCells()
    {
        // Releases every recorded cell and then clears the list, so a second call does nothing.
        foreach (var c in _cellList)
        {
            c.ReleaseFrom(this);
        }
        _cellList.Clear();
    }
}
