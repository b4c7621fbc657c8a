using System.IO;

/// <summary>
/// Whole text files, read and written in UTF-8.
/// </summary>
public static class AlbenorFileUtils
{
    /// <summary>
    /// Null when the file is not there.
    /// </summary>
    public static string ReadStringFromFile(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllText(path);
    }

    /// <summary>
    /// Makes the folder when it is missing and replaces the file.
    /// </summary>
    public static void WriteStringToFile(string path, string content)
    {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllText(path, content);
    }
}
