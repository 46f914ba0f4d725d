// Stand-in for the maker's data server (an outside server, not available here), for DataServerClient's protocol:
// GET <url>query?p=<product>&s=<JSON list of keys>. It holds no configuration and can't sign any, so it answers
// what the protocol allows unsigned: the query echoed, each key asked as ":hash:same" (nothing newer than the
// client's copy), and the client's country (IPLocationInfo.country_iso_code) from its setting.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace StandInServers
{
    public class DataServer : HttpStandIn
    {
        private const string HASH_SAME = ":hash:same";

        // The country this machine's address is located in (ISO code).
        public volatile string Country;

        public DataServer(int port, string country) : base(port)
        {
            Country = country;
        }

        protected override byte[] Answer(string target, out string contentType, out DateTime lastModified)
        {
            contentType = "application/json";
            lastModified = DateTime.UtcNow;
            Dictionary<string, string> parameters = Parameters(target);
            string keys;
            if (!target.StartsWith("/query?", StringComparison.Ordinal) || !parameters.TryGetValue("s", out keys))
            {
                return null;
            }

            Dictionary<string, object> answer = new Dictionary<string, object>
            {
                { "query", parameters },
                { "IPLocationInfo", new Dictionary<string, string> { { "country_iso_code", Country } } }
            };
            foreach (string key in JsonSerializer.Deserialize<string[]>(keys))
            {
                answer[key] = HASH_SAME;
            }
            return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
        }

        private static Dictionary<string, string> Parameters(string target)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (string pair in target.Substring(target.IndexOf('?') + 1).Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    parameters[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1));
                }
            }
            return parameters;
        }
    }
}
