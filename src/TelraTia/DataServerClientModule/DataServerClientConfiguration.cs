/*
 * Configuration holding the production and development base URLs of the data server client, which
 * start at built-in defaults and are replaced from the "DataServerClient" JSON. Caching is turned
 * off, so Load deletes any cached copy and only a live server response changes the URLs.
 */
using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace TelraTia.DataServerClientModule
{
    public class DataServerClientConfiguration : SwrveDynamicConfiguration
    {
        private static class Defaults
        {
            public const string PRODUCTION_URL = "https://dataserver.appvendor.example/";
            public const string DEVELOPMENT_URL = "https://staging.appvendor.example/";
        }

        private static class Keys
        {
            public const string PRODUCTION_URL = "ProductionURL";
            public const string DEVELOPMENT_URL = "DevelopmentURL";
        }

        private const string CONFIG_FILENAME = "DataServerClient";

        private string m_ProductionURL = Defaults.PRODUCTION_URL;
        public string ProductionURL
        {
            get { return m_ProductionURL; }
        }

        private string m_DevelopmentURL = Defaults.DEVELOPMENT_URL;
        public string DevelopmentURL
        {
            get { return m_DevelopmentURL; }
        }

        protected override string Key
        {
            get { return CONFIG_FILENAME; }
        }

        protected override bool IsCacheEnabled
        {
            get { return false; }
        }

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            if (null != jsonFile)
            {
                var values = jsonFile.Values;
                // An empty or missing file keeps the current URLs. A file that lacks one key
                // resets that URL to its default instead of keeping an earlier server value.
                if (values != null 
                    && values.Count > 0)
                {
                    m_ProductionURL = values.GetValue<string>(Keys.PRODUCTION_URL, Defaults.PRODUCTION_URL);
                    m_DevelopmentURL = values.GetValue<string>(Keys.DEVELOPMENT_URL, Defaults.DEVELOPMENT_URL);
                }
            }
        }
    }
}
