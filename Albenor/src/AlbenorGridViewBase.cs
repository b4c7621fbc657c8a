/*
 * Draws a grid as one prefab instance per cell and recolors them when the grid reports cell
 * changes. Setup binds once, placing each object at (x, 1, y) and coloring Invalid cells red.
 * State changes then paint Occupied cells red and Empty cells white. Release unbinds and destroys
 * the objects.
 */
using UnityEngine;

public class AlbenorGridViewBase : MonoBehaviour {
	#region fields
	public GameObject cellPrefab;
	#endregion

	#region priavte fields
	AlbenorGridBase _grid;
	GameObject[] _cellObjects;
	#endregion

	public AlbenorGridViewBase() {

	}

	/// <summary>
	/// A second call while a grid is bound is ignored.
	/// </summary>
	public void Setup(AlbenorGridBase grid) {
		if(_grid == null) {
			_grid = grid;
			_grid.OnCellStateChange += HandleOnCellStateChange;
			_cellObjects = new GameObject[_grid.Width * _grid.Height];
			int count = 0;
			foreach(AlbenorGridCell cell in _grid) {
				GameObject obj = CreateCellView(cell);
				// The slot equals the cell index only because the grid enumerates its cells in
				// index order.
				_cellObjects[count] = obj;
				// The grid's y axis becomes the world z axis, laying the grid flat.
				obj.transform.position = new Vector3(cell.pos.x, 1, cell.pos.y);
				if(cell.State == AlbenorGridCellState.Invalid) {
					obj.GetComponent<MeshRenderer>().material.color = Color.red;
				}
				count ++;
			}
		}
	}

	/// <summary>
	/// Needs a prior Setup, since it dereferences _grid.
	/// </summary>
	public void Unbind() {
		_grid.OnCellStateChange -= HandleOnCellStateChange;
		_grid = null;
	}

	public void Release() {
		Unbind();
		foreach(GameObject obj in _cellObjects) {
			Destroy(obj);
		}
	}

	protected GameObject CreateCellView(AlbenorGridCell cell) {
		GameObject cellObj = GameObject.Instantiate(cellPrefab) as GameObject;
		cellObj.transform.parent = this.transform;
		return cellObj;
	}

	protected void HandleOnGridItemChange() {
	}

	protected void HandleOnCellStateChange(AlbenorGridCell cell) {
		// Finds the cell's object by the cell's index.
		GameObject cellObj = _cellObjects[cell.index];
		if(cellObj == null) {
			Debug.LogError("No cell view of[" + cell.index + "] found");
		}
		// Invalid never arrives here, because cells only raise events when they move between Empty
		// and Occupied.
		if(cell.State == AlbenorGridCellState.Occupied) {
			cellObj.GetComponent<MeshRenderer>().material.color = Color.red;
		} else if(cell.State == AlbenorGridCellState.Empty) {
			cellObj.GetComponent<MeshRenderer>().material.color = Color.white;
		}
	}
}
