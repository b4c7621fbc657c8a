/*
 * Debug harness that drives a grid through three OnGUI buttons. Init builds the grid, or reuses
 * it, and binds the view. Create spawns an item, and Place puts the current item at targetPos. The
 * buttons need pressing in that order, and Place only warns otherwise.
 */
using UnityEngine;

public class AlbenorGridDebug : MonoBehaviour {

    public AlbenorGridViewBase viewObj;

    public int w;
    public int h;
    public int validX;
    public int validY;
    public int validW;
    public int validH;
	public AlbenorGridBase grid;

    public GameObject prefab;

    public Vector2 targetPos;

    public int itemType = 1;

    public IGridItem curItem;

    protected IGridItem GetItem(int itemType)
    {
        //create item
        var obj = Instantiate(prefab) as GameObject;
        obj.transform.parent = viewObj.transform;
        IGridItem st = null;
        // Only types 1 and 2 add an item component; any other value returns null, so the next
        // Place only warns.
        switch (itemType)
        {
            case 1:
                st = obj.AddComponent<DebugAlbenorGridItem1x1>();
                break;
            case 2:
                st = obj.AddComponent<DebugAlbenorGridItem2x2>();
				// The 2x2 item covers two cells on x and z, so its visual is widened on those axes
				// while its height stays 1.
				obj.transform.localScale = new Vector3(2, 1, 2);
                break;
        }

        return st;
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(50, 50, 100, 50), "Init"))
        {
            //init grid
			if (grid == null)
			{
            	grid = new AlbenorGridBase();
			}
            grid.Setup(w, h, validX, validY, validW, validH);
            viewObj.Setup(grid);
        }

		if (GUI.Button(new Rect(50, 100, 100, 50), "Create"))
		{
			//create item
			curItem = GetItem(itemType);
		}
        

        if (GUI.Button(new Rect(50, 150, 100, 50), "Place"))
        {
            // The grid comes from Init; it cannot be assigned in the inspector.
            if (curItem != null && grid != null)
            {
                grid.PlaceItem(curItem, targetPos);
            }
            else
            {
                Debug.LogWarning("Init grid and create item first!!");
            }
        }
    }
}
