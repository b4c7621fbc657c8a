using UnityEngine;

/// <summary>
/// Empty cell type for the grid debug scene; all behaviour comes from AlbenorGridCell.
/// </summary>
public class DebugCell : AlbenorGridCell {

}
