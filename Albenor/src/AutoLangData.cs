/*
 * Component that lists the labels of one UI and logs each label's text with an entry id built from
 * the module, the UI and the label index.
 */
using UnityEngine;

public class AutoLangData : MonoBehaviour
{
    public int moduleId;
    public int UIID;
    public AutoLangInfo[] lableList;

    public void WriteToMainLangData(string path)
    {
        for (int i = 0; i < lableList.Length; ++i)
        {
            // For example, module 3, UI 2 and label 5 give 3*1000 + 2*100 + 5 = 3205.
            int entryId = moduleId * 1000 + UIID * 100 + lableList[i].lableIndex;
            Debug.Log("entryId[" + entryId + "]" + "text[" + lableList[i].lable.text + "]");
        }
    }
}
