using System.Collections.Generic;

namespace Albenor.Commons
{
    /// <summary>
    /// Named settings. The application's own are registered under APPLICATION_GLOBAL_KEY; when none
    /// is registered they come from the file of that name (see FileConfiguration).
    /// </summary>
    public abstract class Configuration
    {
        private static readonly string GLOBAL_KEY = "APPLICATION_GLOBAL_KEY";

        private static Dictionary<string, Configuration> configurations = new Dictionary<string, Configuration>();

        public static Configuration GetGlobalConfiguration()
        {
            Configuration configuration;
            if (!configurations.TryGetValue(GLOBAL_KEY, out configuration))
            {
                configuration = new FileConfiguration(GLOBAL_KEY);
                configurations[GLOBAL_KEY] = configuration;
            }
            return configuration;
        }

        public static void SetConfiguration(string key, Configuration configuration)
        {
            configurations[key] = configuration;
        }

        /// <summary>
        /// The settings as they are now.
        /// </summary>
        protected abstract Dictionary<string, string> GetValues();

        public bool ContainsKey(string key)
        {
            return GetValues().ContainsKey(key);
        }

        public string GetString(string key)
        {
            return GetString(key, null);
        }

        public string GetString(string key, string defaultValue)
        {
            string value;
            return GetValues().TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
