/*
 * Looks up localized strings by key through Localization.Get, optionally formatting them with
 * arguments or converting the text to an int.
 */
#region using

using System;

#endregion 

namespace Albenor 
{
    public static class R 
    {
    	public static string Str(string key) 
        {
    		return Localization.Get(key);
    	}

        public static string Str(string key, params object[] args)
        {
            return string.Format(Localization.Get(key), args);
        }

    	public static int Int(string key) 
        {
            return Convert.ToInt32(Localization.Get(key));
    	}
    }
}
