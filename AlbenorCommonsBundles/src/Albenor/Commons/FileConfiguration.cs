using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Albenor.Commons
{
    /// <summary>
    /// Settings kept in the file "&lt;name&gt;.properties" in the persistent-data folder, one
    /// "key=value" a line, '#' starting a comment line. The file is read at each question, so a
    /// change to it is seen at once; no file means no settings.
    /// </summary>
    public class FileConfiguration : Configuration
    {
        private string path;

        public FileConfiguration(string name)
        {
            path = Path.Combine(Application.persistentDataPath, name + ".properties");
        }

        protected override Dictionary<string, string> GetValues()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                return values;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int index = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || index < 0)
                {
                    continue;
                }
                values[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
            }
            return values;
        }
    }
}
