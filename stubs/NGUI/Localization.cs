// Stand-in for NGUI's Localization: Get answers a key's text from the table Resources/Localization,
// one "key,text" a line (the text is all after the first comma), or the key itself when the table
// lacks it. The table is read on the first Get.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    private static Dictionary<string, string> mTexts;

    public static string Get(string key)
    {
        if (mTexts == null)
        {
            mTexts = new Dictionary<string, string>();
            TextAsset table = Resources.Load<TextAsset>("Localization");
            if (table != null)
            {
                foreach (string line in table.text.Split('\n'))
                {
                    int comma = line.IndexOf(',');
                    if (comma > 0)
                    {
                        mTexts[line.Substring(0, comma)] = line.Substring(comma + 1).TrimEnd('\r');
                    }
                }
            }
        }
        string text;
        if (mTexts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}
