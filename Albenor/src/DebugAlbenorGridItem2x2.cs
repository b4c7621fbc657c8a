/*
 * Debug grid item covering a 2x2 block of cells from its position, shifted by the value
 * AlbenorGridTools.GetCenter returns for its cell offsets.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugAlbenorGridItem2x2 : MonoBehaviour, IGridItem {
    protected Vector2 _pos;

	public float cellSize = 1;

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
			var offset = AlbenorGridTools.GetCenter(CellOffsetList);
			// The whole vector is multiplied by cellSize, height included, so with cellSize 2 the
			// object sits at y 2.
			transform.position = new Vector3(_pos.x + offset.x, 1, _pos.y + offset.y) * cellSize;
        }
    }

    public Vector2[] CellOffsetList
    {
        get
        {
            // Offsets from pos covering a 2x2 block; a new array is built on every read.
            return new Vector2[]{ 
				new Vector2(0,0),
				new Vector2(0,1),
				new Vector2(1,0),
				new Vector2(1,1)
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
        foreach (var c in _cellList)
        {
            c.ReleaseFrom(this);
        }
        _cellList.Clear();
    }
}
