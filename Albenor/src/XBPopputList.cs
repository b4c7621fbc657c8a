/*
 * A dropdown list laid out by a UIGrid, where the item object acts as the header button and a
 * click on it toggles Show and Close. AddItem stores text and data at matching indices. Show
 * clones the header once per entry as a child of the grid and sizes backGround to fit. Clicking a
 * clone records its index, fires ItemClickCallBack and closes the list. Init must run first,
 * because it fetches the grid, clears the entries and wires the header click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class XBPopputList : MonoBehaviour {

    private UIGrid m_Grid;
    public GameObject item;
    private GameObject mSelection;
    private int mSelectionIndex = -1;
    public UISprite backGround;
    private List<string> content = new List<string>();
    private List<object> datas = new List<object>();
    private List<GameObject> items = new List<GameObject>();
    private bool isShow = false;

    public object data { get 
    {
        // items, content and datas share one index, because Show creates the copies in content
        // order; the clicked copy's index is kept, since Close destroys the copies.
        int index = mSelectionIndex;
        return index > -1 && index < datas.Count ? datas[index] : null; 
    } }
    public string value
    {
        get
        {
            int index = mSelectionIndex;
            return index > -1 && index < content.Count ? content[index] : null; 
        }
    }

    public Action<GameObject> ItemShowCallBack;
    public Action<GameObject> ItemClickCallBack;

    public void Init()
    {
        backGround.gameObject.SetActive(false);
        datas.Clear();
        content.Clear();
        mSelectionIndex = -1;
        m_Grid = GetComponent<UIGrid>();
        // The header is named "0", and Show names the clones "1" to n.
        item.gameObject.name = "0";
        UIEventListener.Get(item.gameObject).onClick = OnClick;
    }

    public void SetDefauleText(string text)
    {
        item.GetComponentInChildren<UILabel>().text = text;
     }

    void Test() 
    {
        AddItem("1",1);
        AddItem("2",2);
        AddItem("3",3);
        AddItem("4",4);
    }
    public void AddItem(string text) 
    { 
        AddItem(text, null);
    }

    public void AddItem(string text, object data)
    {
        content.Add(text);
        datas.Add(data);
    }

    public void Show()
    {
        isShow = true;
        // Only the references are cleared here; Close is what destroys the clones.
        items.Clear();
        for (int i = 0; i < content.Count; i++)
        {
            GameObject go = NGUITools.AddChild(gameObject,item.gameObject);
            // Each clone is drawn at 0.8 of the header's size.
            go.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
            go.name = (i+1).ToString();
            go.GetComponentInChildren<UILabel>().text = content[i];
            UIEventListener.Get(go).onClick = OnItemClick;
            items.Add(go);
            if (ItemShowCallBack != null)
            {
                ItemShowCallBack(go);
            }
        }
        // Sets a flag so the UIGrid lays out the new children on its next update.
        m_Grid.repositionNow = true;
        backGround.gameObject.SetActive(true);
        // Example: a cellHeight of 40 and 5 entries give a background height of 200.
        backGround.height = (int)(m_Grid.cellHeight * content.Count);
    }

    public void Close()
    {
        backGround.gameObject.SetActive(false);
        isShow = false;
        for (int i = 0; i < items.Count; i++)
        {
            NGUITools.Destroy(items[i]);
        }
        items.Clear();
    }

    void OnItemClick(GameObject go) 
    {
        mSelection = go;
        // The index is taken before Close destroys the clones, so data and value still resolve
        // after the list closes.
        mSelectionIndex = items.IndexOf(go);
        if (ItemClickCallBack != null)
        {
            ItemClickCallBack(go);
        }
        Debug.logger.Log(data);
        Close();
    }

    void OnClick(GameObject go) 
    {
        // isShow records whether the clones exist, so a header click either builds them or
        // destroys them.
        if (!isShow)
        {
            Show();
        }
        else 
        { 
            Close();
        }
    }
}
