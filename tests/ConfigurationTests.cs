using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TelraTia.ConfigurationManagerModule;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // Remote configuration (job 3): the Configuration module joins the data server client at the URL setting of the
    // DataServerClient config, which these tests point at a local stand-in of the data server.
    public class ConfigurationTests : EngineTest, IDisposable
    {
        private const string CONFIGURATIONS = @"{
            ""Greeting"": ""from resources"", ""Lives"": 3, ""Speed"": 1.5, ""Sound"": true,
            ""Filters"": { ""RegionFilter"": [ { ""Countries"": [ ""US"" ], ""Overrides"": { ""Greeting"": ""hello US"" } } ] }
        }";

        private readonly string m_AssetRoot = StandInEngine.AssetRoot;
        private readonly DataServerStandIn m_Server = new DataServerStandIn();

        public ConfigurationTests()
        {
            string root = Path.Combine(StandInEngine.DataFolder, "Resources");
            Directory.CreateDirectory(Path.Combine(root, "Configs"));
            File.WriteAllText(Path.Combine(root, "Configs", "DataServerClient.json"), "{ \"ProductionURL\": \"" + m_Server.Url + "\" }");
            File.WriteAllText(Path.Combine(root, "Configs", "Configurations.json"), CONFIGURATIONS);
            StandInEngine.AssetRoot = root;
            StandInEngine.RefreshResources();

            ScriptableObject.CreateInstance<ConfigurationInitializer>().Initialize();
        }

        public void Dispose()
        {
            m_Server.Dispose();
            StandInEngine.AssetRoot = m_AssetRoot;
            StandInEngine.RefreshResources();
            // Starting the data server client reloaded the game's configurations (ConfigurationManager's among them)
            // from this test's folder: start it again on the real Resources, as the game's start leaves them.
            ScriptableObject.CreateInstance<ConfigurationInitializer>().Initialize();
        }

        [Fact]
        public void RequestsGoOutBatchedToTheDataServerAndAnUnsignedAnswerIsRefused()
        {
            m_Server.Country = "QA";

            Assert.True(RunUntil(() => DataServerClient.Instance.ClientCountryCode == "QA"));

            string query = m_Server.Queries[0];
            Assert.StartsWith("/query?p=" + Uri.EscapeDataString(Application.identifier + "GooglePlay"), query);
            ArrayList keys = DataServerStandIn.Parameter(query, "s").arrayListFromJson();
            Assert.Contains("DataServerClient", keys.Cast<string>());
            Assert.Contains("Configurations", keys.Cast<string>());

            // A verified answer would be cached for the country; the unsigned one leaves the Resources copy in use.
            Assert.Equal("Configs/Configurations", DataServerClient.GetLocalFilePath("Configurations"));
        }

        [Fact]
        public void RegionFilterOverridesTheConfigForItsCountryOnly()
        {
            m_Server.Country = "FR";
            Assert.True(RunUntil(() => DataServerClient.Instance.ClientCountryCode == "FR"));
            Assert.Equal("from resources", LoadConfigurations().GetValue<string>("Greeting"));

            m_Server.Country = "US";
            Assert.True(RunUntil(() => DataServerClient.Instance.ClientCountryCode == "US"));
            Assert.Equal("hello US", LoadConfigurations().GetValue<string>("Greeting"));
        }

        [Fact]
        public void ConfigurationManagerTypedGettersReadTheConfigOrGiveTheirDefaults()
        {
            ConfigurationManager manager = new ConfigurationManager();
            manager.Initialize();

            Assert.Equal(3, manager.GetIntValue("Lives"));
            Assert.Equal(1.5f, manager.GetFloatValue("Speed"));
            Assert.True(manager.GetBoolValue("Sound"));
            Assert.Equal("none", manager.GetStringValue("Missing", "none"));
            Assert.Equal(7, manager.GetIntValue("Missing", 7));
            Assert.False(manager.GetBoolValue("Missing"));
        }

        [Fact]
        public void LandanoJsonRoundTripKeepsTypesAndRefusesBrokenJson()
        {
            Hashtable values = new Hashtable {
                { "int", 3 }, { "float", 0.25f }, { "text", "a \"quoted\"\nline" }, { "flag", true }, { "nothing", null },
                { "list", new ArrayList { 1, "two", new Hashtable { { "three", 3.5 } } } }
            };

            Hashtable decoded = LandanoJson.jsonEncode(values, true, true).hashtableFromJson();

            Assert.True(LandanoJson.lastDecodeSuccessful());
            Assert.Equal(3.0, decoded["int"]);
            Assert.Equal(0.25, decoded["float"]);
            Assert.Equal("a \"quoted\"\nline", decoded["text"]);
            Assert.Equal(true, decoded["flag"]);
            Assert.True(decoded.ContainsKey("nothing") && decoded["nothing"] == null);
            ArrayList list = Assert.IsType<ArrayList>(decoded["list"]);
            Assert.Equal(new object[] { 1.0, "two" }, list.GetRange(0, 2).ToArray());
            Assert.Equal(3.5, Assert.IsType<Hashtable>(list[2])["three"]);

            Assert.Equal(1.0, "{\"signed\":1}\0c2lnbmF0dXJl".hashtableFromJson()["signed"]);
            Assert.Null(LandanoJson.jsonDecode("{\"broken\":"));
            Assert.False(LandanoJson.lastDecodeSuccessful());
            Assert.False("[1, 2] trailing".isValidJson());
        }

        private static ConfigurationManagerConfiguration LoadConfigurations()
        {
            ConfigurationManagerConfiguration configuration = DynamicConfiguration.Create<ConfigurationManagerConfiguration>();
            configuration.Load();
            return configuration;
        }

        // Frames at 60 fps, with a little real time for the loopback answer to come in.
        private static bool RunUntil(Func<bool> condition)
        {
            for (int frame = 0; frame < 540 && !condition(); frame++)
            {
                StandInEngine.Step();
                Thread.Sleep(2);
            }
            return condition();
        }

        // The data server's part: answers every query with the client's country and each asked key's data, unsigned.
        private sealed class DataServerStandIn : IDisposable
        {
            private readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly CancellationTokenSource m_Lifetime = new CancellationTokenSource(TimeSpan.FromMinutes(1));

            public readonly List<string> Queries = new List<string>();
            public volatile string Country = "XX";

            public DataServerStandIn()
            {
                m_Listener.Start();
                m_Lifetime.Token.Register(() => m_Listener.Stop());
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Url
            {
                get { return "http://127.0.0.1:" + ((IPEndPoint)m_Listener.LocalEndpoint).Port + "/"; }
            }

            public static string Parameter(string query, string name)
            {
                foreach (string pair in query.Substring(query.IndexOf('?') + 1).Split('&'))
                {
                    if (pair.StartsWith(name + "="))
                    {
                        return Uri.UnescapeDataString(pair.Substring(name.Length + 1));
                    }
                }
                return null;
            }

            public void Dispose()
            {
                m_Lifetime.Cancel();
            }

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = m_Listener.AcceptTcpClient())
                        using (NetworkStream stream = client.GetStream())
                        {
                            string target = ReadRequestTarget(stream);
                            lock (Queries)
                            {
                                Queries.Add(target);
                            }
                            byte[] body = Encoding.UTF8.GetBytes(Answer(target));
                            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                            stream.Write(head, 0, head.Length);
                            stream.Write(body, 0, body.Length);
                        }
                    }
                }
                catch (Exception) when (m_Lifetime.IsCancellationRequested)
                {
                }
            }

            private string Answer(string target)
            {
                string keys = Parameter(target, "s");
                Hashtable answer = new Hashtable {
                    { "query", new Hashtable { { "p", Parameter(target, "p") }, { "s", keys } } },
                    { "IPLocationInfo", new Hashtable { { "country_iso_code", Country } } }
                };
                foreach (string key in keys.arrayListFromJson())
                {
                    answer[key] = "{\"Lives\":99}";
                }
                return answer.toJson();
            }

            private static string ReadRequestTarget(NetworkStream stream)
            {
                StringBuilder request = new StringBuilder();
                while (!request.ToString().Contains("\r\n\r\n"))
                {
                    int b = stream.ReadByte();
                    if (b < 0)
                    {
                        break;
                    }
                    request.Append((char)b);
                }
                return request.ToString().Split(' ')[1];
            }
        }
    }
}
