/*
 * Tests remote configuration loading and region filter overrides, ConfigurationManager's typed
 * getters, and LandanoJson encoding and decoding. The constructor writes a Configurations.json
 * into a Resources folder under StandInEngine.DataFolder and points AssetRoot at it. It then
 * starts a DataServer and runs ConfigurationInitializer. Dispose restores the asset root and runs
 * the initializer again. Tests set the server's Country and wait until DataServerClient reports
 * it, so the following configuration load happens for that country.
 */
using System;
using System.Collections;
using System.IO;
using StandInServers;
using TelraTia.ConfigurationManagerModule;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using UnityEngine;
using Xunit;

namespace NailSalon.Tests
{
    // Remote configuration: the Configuration module joins the data server client at the URL setting of the
    // DataServerClient config, which these tests point at the data server stand-in (stubs/Servers).
    public class ConfigurationTests : EngineTest, IDisposable
    {
        /// <summary>
        /// Base values read by the typed-getter test. The one RegionFilter entry replaces Greeting
        /// only for clients whose country is US.
        /// </summary>
        private const string CONFIGURATIONS = @"{
            ""Greeting"": ""from resources"", ""Lives"": 3, ""Speed"": 1.5, ""Sound"": true,
            ""Filters"": { ""RegionFilter"": [ { ""Countries"": [ ""US"" ], ""Overrides"": { ""Greeting"": ""hello US"" } } ] }
        }";

        /// <summary>
        /// Kept so Dispose can put the engine's asset root back.
        /// </summary>
        private readonly string m_AssetRoot = StandInEngine.AssetRoot;
        private readonly DataServer m_Server;

        public ConfigurationTests()
        {
            string root = Path.Combine(StandInEngine.DataFolder, "Resources");
            Directory.CreateDirectory(Path.Combine(root, "Configs"));
            // Written as Configs/Configurations.json to match the path "Configs/Configurations"
            // that GetLocalFilePath gives, which has no extension as Resources paths do.
            File.WriteAllText(Path.Combine(root, "Configs", "Configurations.json"), CONFIGURATIONS);
            StandInEngine.AssetRoot = root;
            // Started before the initializer so the client finds its server when it starts.
            m_Server = StartDataServer("XX");

            // Runs after AssetRoot points at the test folder, so the configurations load from the
            // JSON written above.
            ScriptableObject.CreateInstance<ConfigurationInitializer>().Initialize();
        }

        public void Dispose()
        {
            m_Server.Dispose();
            StandInEngine.AssetRoot = m_AssetRoot;
            // Run before the initializer below so that it reads the real Resources again.
            StandInEngine.RefreshResources();
            // Starting the data server client reloaded the game's configurations (ConfigurationManager's among them)
            // from this test's folder: start it again on the real Resources, as the game's start leaves them.
            ScriptableObject.CreateInstance<ConfigurationInitializer>().Initialize();
        }

        [Fact]
        public void EveryConfigurationIsAskedOfTheDataServerAndItsUnsignedAnswerKeepsTheLocalCopy()
        {
            m_Server.Country = "QA";
            // The configuration is asked only after the client knows its country.
            Assert.True(RunUntilAnswered(() => DataServerClient.Instance.ClientCountryCode == "QA"));

            ConfigurationManagerConfiguration configuration = DynamicConfiguration.Create<ConfigurationManagerConfiguration>();
            bool answered = false;
            // Subscribed before Load, so an answer that arrives during Load is not missed.
            configuration.ServerResponseReceived += c => answered = true;
            configuration.Load();
            Assert.True(RunUntilAnswered(() => answered));
            // The answer carries no data ("same as your copy"): the copy from Resources stays in use.
            Assert.Equal("from resources", configuration.GetValue<string>("Greeting"));
            Assert.Equal("Configs/Configurations", DataServerClient.GetLocalFilePath("Configurations"));
        }

        [Fact]
        public void RegionFilterOverridesTheConfigForItsCountryOnly()
        {
            m_Server.Country = "FR";
            Assert.True(RunUntilAnswered(() => DataServerClient.Instance.ClientCountryCode == "FR"));
            // No filter entry names FR, so the base Greeting stays. The US entry below replaces
            // it.
            Assert.Equal("from resources", LoadConfigurations().GetValue<string>("Greeting"));

            m_Server.Country = "US";
            Assert.True(RunUntilAnswered(() => DataServerClient.Instance.ClientCountryCode == "US"));
            Assert.Equal("hello US", LoadConfigurations().GetValue<string>("Greeting"));
        }

        [Fact]
        public void ConfigurationManagerTypedGettersReadTheConfigOrGiveTheirDefaults()
        {
            ConfigurationManager manager = new ConfigurationManager();
            // Initialize reads the configuration loaded from this test's JSON.
            manager.Initialize();

            Assert.Equal(3, manager.GetIntValue("Lives"));
            Assert.Equal(1.5f, manager.GetFloatValue("Speed"));
            Assert.True(manager.GetBoolValue("Sound"));
            // A key that is missing gives the caller's default. The bool getter with no default
            // gives false.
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

            // The encode–decode round trip checks which types survive.
            Hashtable decoded = LandanoJson.jsonEncode(values, true, true).hashtableFromJson();

            Assert.True(LandanoJson.lastDecodeSuccessful());
            // Numbers come back as double: the int 3 is read as 3.0, and 0.25 as 0.25, which is
            // exact in binary, so the equality holds.
            Assert.Equal(3.0, decoded["int"]);
            Assert.Equal(0.25, decoded["float"]);
            Assert.Equal("a \"quoted\"\nline", decoded["text"]);
            Assert.Equal(true, decoded["flag"]);
            // A null value keeps its key instead of being dropped.
            Assert.True(decoded.ContainsKey("nothing") && decoded["nothing"] == null);
            ArrayList list = Assert.IsType<ArrayList>(decoded["list"]);
            // Only the first two elements are compared here: 1 comes back as 1.0 and "two"
            // unchanged. The third is the nested table checked next.
            Assert.Equal(new object[] { 1.0, "two" }, list.GetRange(0, 2).ToArray());
            Assert.Equal(3.5, Assert.IsType<Hashtable>(list[2])["three"]);

            // Only the JSON before the NUL character is decoded, and its value 1 comes back as
            // 1.0.
            Assert.Equal(1.0, "{\"signed\":1}\0c2lnbmF0dXJl".hashtableFromJson()["signed"]);
            Assert.Null(LandanoJson.jsonDecode("{\"broken\":"));
            // lastDecodeSuccessful reports the most recent decode, so it is read straight after
            // the broken one.
            Assert.False(LandanoJson.lastDecodeSuccessful());
            // A valid array followed by extra text is not valid JSON as a whole.
            Assert.False("[1, 2] trailing".isValidJson());
        }

        /// <summary>
        /// Creates a new configuration on each call, so each load is made for the server's current
        /// country.
        /// </summary>
        private static ConfigurationManagerConfiguration LoadConfigurations()
        {
            ConfigurationManagerConfiguration configuration = DynamicConfiguration.Create<ConfigurationManagerConfiguration>();
            configuration.Load();
            return configuration;
        }
    }
}
