/*
 * Models a rectangular grid of cells stored row by row in one flat list and places items that
 * cover several cells onto it. Setup must run first: it builds every cell, marks cells outside the
 * valid rectangle Invalid and the rest Empty, and subscribes to each cell so the grid's own
 * OnCellStateChange re-raises every cell change. PlaceItem turns an item's offsets into grid
 * positions and checks each one with the cell's AvaliableTo. Only when all of them pass does it
 * call the item's ReleaseCells and then OccupyCell for each new cell. RemoveItem drops the item
 * from the item list and calls ReleaseCells. Enumerating the grid yields cells in index order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public delegate void AlbenorGridCellStateChange(AlbenorGridCell cell);

public class AlbenorGridBase : IEnumerable<AlbenorGridCell>
{
	#region internal classes
	/// <summary>
	/// 表示网格中的有效区域
	/// x，y表示左下角坐标, w==Grid.Width h==Grid.Height表示整个网格均有效
	/// </summary>
	protected class AlbenorGridBound
	{
		public int x;
		public int y;
		public int w;
		public int h;

		public AlbenorGridBound()
		{

		}

		/// <summary>
		/// The int cast truncates toward zero, so a coordinate of -0.5 becomes 0 and counts as
		/// inside a bound starting at 0.
		/// </summary>
		public bool InBound(Vector2 pos) {
			return InBound((int)pos.x, (int)pos.y);
		}

		public bool InBound(int posX, int posY) {
			return posX >= x && posX < x + w && posY >= y && posY < y + h;
		}
	}
	#endregion

	#region public properties

	public int Width
	{
		get { return _gridWidth; }
	}

	public int Height
	{
		get { return _gridHeight; }
	}

	/// <summary>
	/// Raised only by OccupyWith and ReleaseFrom on a cell, not by InitState, so Setup itself
	/// raises nothing.
	/// </summary>
	public event AlbenorGridCellStateChange OnCellStateChange;
	#endregion

	#region protected fields
	//网格的宽度和高度
	protected int _gridWidth;
	protected int _gridHeight;
	//有效域
	protected AlbenorGridBound _validArea;
	//网格子元素索引
	protected List<AlbenorGridCell> _cellList = new List<AlbenorGridCell>();
	/// <summary>
	/// Holds each placed item once; RemoveItem uses it to decide whether the item is on this grid.
	/// </summary>
	protected List<IGridItem> _itemList = new List<IGridItem>();
	#endregion

	public AlbenorGridBase() {

	}

	/// <summary>
	/// The valid rectangle is not clamped, so one larger than the grid leaves every cell Empty. For
	/// example, w = 4 and h = 3 give 12 cells, and index 5 gets position (1, 1).
	/// </summary>
	public void Setup(int w, int h, int validX, int validY, int validW, int validH)
	{
		_itemList = new List<IGridItem>();
		_gridWidth = w;
		_gridHeight = h;
		int len = w * h;
		_cellList = new List<AlbenorGridCell>();
		//有效域
		_validArea = new AlbenorGridBound();
		_validArea.x = validX;
		_validArea.y = validY;
		_validArea.w = validW;
		_validArea.h = validH;

		for (int i = 0; i < len; i++) 
		{
			AlbenorGridCell cell = new AlbenorGridCell();
			cell.index = i;
			cell.pos = IndexToPos(i);
			cell.OnCellStateChange += HandleOnCellStateChange;
			_cellList.Add(cell);
			//设置非有效cell
			if(_validArea.InBound(cell.pos))
			{
				_cellList[i].InitState(AlbenorGridCellState.Empty);
			}
			else 
			{
				_cellList[i].InitState(AlbenorGridCellState.Invalid);
			}
		}
	}

	private void HandleOnCellStateChange(AlbenorGridCell cell) {
		if(OnCellStateChange != null) {
			OnCellStateChange(cell);
		}
	}
    
	/// <summary>
	/// 将Item从网格中移除
	/// </summary>
	/// <param name="item"></param>
	public void RemoveItem(IGridItem item) 
	{
		if(_itemList.Contains(item)) 
		{
			_itemList.Remove(item);
			item.ReleaseCells();
		}
		else 
		{
			Debug.LogWarning("Item [" + item.GridItemName + "] is NOT in grid" );
		}
	}

    
	/// <summary>
	/// 将物体防止在网格中
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="targetPos">Target position.</param>
	public void PlaceItem(IGridItem item, Vector2 targetPos) 
	{
		//根据相对位置获取目标位置上的所有位置，然后检测这些位置上的cell是否有效和空闲
		bool avaliable = true;
		// For example, targetPos (2, 1) with offsets (0, 0) and (1, 0) gives (2, 1) and (3, 1).
		List<Vector2> targetAreaList = GetArea(targetPos, item.CellOffsetList);
		foreach(Vector2 pos in targetAreaList) {
			//如果有一块格子无法防止物体就是无效的
			avaliable &= IsCellAvilable(pos, item);
		}
        
		if(avaliable) 
		{
			//如果物体已经放到指定位置，仍然调用了该方法，则释放掉当前占用的位置
			item.ReleaseCells();
            
			// An item moved within the grid is listed once.
			if (!_itemList.Contains(item))
				_itemList.Add(item);
			item.pos = targetPos;
			foreach(Vector2 pos in targetAreaList) {
				//依次占据这些块
				AlbenorGridCell cell = GetCell(pos);
				// Every position passed the check, which needs a non-null cell, so this test never
				// skips one here.
				if(cell != null) 
					item.OccupyCell(cell);
			}
		}
		else 
		{
			Debug.LogWarning("item[" + item.GridItemName + "] area is NOT valid");
		}
	}

	public bool IsCellAvilable(Vector2 pos, IGridItem item) 
	{
		AlbenorGridCell cell = GetCell(pos);
		if(cell != null) 
			return cell.AvaliableTo(item);
		return false;
	}


	#region protected methods

	/// <summary>
	/// An empty offset array gives an empty list, and PlaceItem then accepts the placement without
	/// occupying anything.
	/// </summary>
	protected List<Vector2> GetArea(Vector2 pos, Vector2[] areaOffsetList) 
	{
		List<Vector2> areaList = new List<Vector2>();
		foreach (Vector2 offset in areaOffsetList) 
		{
			areaList.Add(new Vector2(pos.x + offset.x, pos.y + offset.y));
		} 
        
		return areaList;
	}

	/// <summary>
	/// A fractional position is cut down by the int cast: (1.5, 0) on a width of 4 gives index 1.
	/// </summary>
	protected int PosToIndex(Vector2 pos) {
		// Each axis is checked, so x = Width on row 0 gives -1 rather than the first cell of row 1.
		if (pos.x < 0 || pos.x >= _gridWidth || pos.y < 0 || pos.y >= _gridHeight)
			return -1;
		// Row-major order: on a width of 4, (3, 2) gives 2 * 4 + 3 = 11.
		return (int)(pos.y * _gridWidth + pos.x);
	}

	/// <summary>
	/// This reverses PosToIndex: 11 on a width of 4 gives row 2 and column 3, so the position is
	/// (3, 2).
	/// </summary>
	protected Vector2 IndexToPos(int index) {
		int row = index / _gridWidth;
		int col = index % _gridWidth;
		return new Vector2(col, row);
	}

	protected AlbenorGridCell GetCell(int index)
	{
		if(index >= 0 && index < _cellList.Count) {
			return _cellList[index];
		}
		return null;
	}
	
	protected AlbenorGridCell GetCell(Vector2 pos) {
		return GetCell(PosToIndex(pos));
	}

	#endregion

	#region IEnumerable implementation
	/// <summary>
	/// Cells come out in index order; the view relies on this to store each cell's object at its
	/// index.
	/// </summary>
	public IEnumerator<AlbenorGridCell> GetEnumerator()
	{
		return _cellList.GetEnumerator();
	}
	#endregion

	#region System.Collections.IEnumerable implementation
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return _cellList.GetEnumerator();
	}
	#endregion

}
