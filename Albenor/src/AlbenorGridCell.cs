/// <summary>
/// Each cell is a small state machine over Invalid, Empty and Occupied. InitState sets the state
/// without an event. OccupyWith moves a cell from Empty to Occupied. ReleaseFrom moves it back only
/// for the same item. Both raise OnCellStateChange. No method here takes a cell out of Invalid
/// except InitState.
/// </summary>
public enum AlbenorGridCellState
{
    Invalid,
    Empty,
    Occupied
}

public class AlbenorGridCell
{
	#region fields
	public int index;
	public UnityEngine.Vector2 pos;
	#endregion

	#region properties

	public AlbenorGridCellState State 
	{
		get { return _state; }
	}

	#endregion

	#region events
	public event AlbenorGridCellStateChange OnCellStateChange;
	#endregion

	#region protected fields
	protected AlbenorGridCellState _state;
	/// <summary>
	/// The occupying item; it is cleared whenever the cell returns to Empty.
	/// </summary>
	protected IGridItem _item;
	#endregion

	public AlbenorGridCell() 
	{

	}

	#region public methods

	/// <summary>
	/// 判断cell对于item是否可用（可用指被占用，但非所占用，或者为空）
	/// </summary>
	/// <returns><c>true</c>, if available was avaliabled, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	public bool AvaliableTo(IGridItem item) 
	{
		switch(_state) 
		{
			case AlbenorGridCellState.Invalid:	
				return false;
			case AlbenorGridCellState.Empty:
				return true;
			case AlbenorGridCellState.Occupied:
				if(_item == item)
					return true;
				return false;
		}
		return false;
	}

	public void InitState(AlbenorGridCellState state) 
	{
		_state = state;
	}

	/// <summary>
	/// 将Cell标记为被Item占据
	/// </summary>
	/// <param name="item">Item.</param>
	public void OccupyWith(IGridItem item) 	
	{
		// A cell held by another item or marked Invalid is left as it is, with no error and no
		// event.
		if(_state == AlbenorGridCellState.Empty) 
		{
			_item = item;
			_state = AlbenorGridCellState.Occupied;
			InvokeStateChangeEvent();
		}
	}

	/// <summary>
	/// 如果Cell被指定的Item占据则将状态释放成空
	/// </summary>
	/// <param name="item">Item.</param>
	public void ReleaseFrom(IGridItem item) 
	{
		// A release by any item other than the occupant does nothing.
		if(_state == AlbenorGridCellState.Occupied && _item == item) 
		{
			_item = null;
			_state = AlbenorGridCellState.Empty;
			InvokeStateChangeEvent();
		}
	}

	#endregion

	#region protected methods
	protected void InvokeStateChangeEvent() {
		if(OnCellStateChange != null) {
			OnCellStateChange(this);
		}
	}
	#endregion
}
