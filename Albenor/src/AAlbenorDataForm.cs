using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A table of client data. Its source is XML text holding one element a row, the columns as
/// attributes (<row ID="1" nameStr="..." />); LoadAll builds each row through InternalProcessData,
/// which reads the current row's columns by name.
/// </summary>
public abstract class AAlbenorDataForm
{
    private XmlNodeList mRows;
    private XmlElement mRow;

    /// <summary>
    /// Reads the table's text and builds the form's data from it.
    /// </summary>
    internal void LoadData(string text)
    {
        XmlDocument document = new XmlDocument();
        document.LoadXml(text);
        mRows = document.DocumentElement.ChildNodes;
        InitAllData();
    }

    protected abstract IClientData InternalProcessData();

    protected abstract void InitAllData();

    protected List<IClientData> LoadAll()
    {
        List<IClientData> all = new List<IClientData>();
        if (mRows == null)
        {
            return all;
        }
        foreach (XmlNode node in mRows)
        {
            mRow = node as XmlElement;
            if (mRow != null)
            {
                all.Add(InternalProcessData());
            }
        }
        mRow = null;
        return all;
    }

    protected int ReadInt(string column)
    {
        return int.Parse(mRow.GetAttribute(column));
    }

    protected string ReadUTF8(string column)
    {
        return mRow.GetAttribute(column);
    }

    protected void UnloadSourceData()
    {
        mRows = null;
    }
}
