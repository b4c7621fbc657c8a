using UnityEngine;

/// <summary>
/// Something placed on an AlbenorGridBase: it covers the cells at pos plus each of its offsets.
/// </summary>
public interface IGridItem
{
    string GridItemName { get; }

    Vector2 pos { get; set; }

    Vector2[] CellOffsetList { get; }

    void OccupyCell(AlbenorGridCell cell);

    void ReleaseCells();
}
