// Runs the stand-in servers on this machine, each on the port of its setting (environment variables, defaults below),
// until stopped (Ctrl+C), or, given a command, while that command (the game) runs: the data server (DataServerClient's ProductionURL in the game's
// Configs/DataServerClient.json points at it), NTP (the host's NAILSALON_NTP_SERVER and NAILSALON_NTP_PORT) and the
// more-apps files of the folder MoreApps (the host's NAILSALON_MORE_APPS_URL, ContentUrl in Configs/MoreApps.json).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace StandInServers
{
    public static class Program
    {
        public static int Main(string[] command)
        {
            string country = Environment.GetEnvironmentVariable("NAILSALON_COUNTRY") ?? "US";
            using (DataServer data = new DataServer(Port("NAILSALON_DATA_SERVER_PORT", 5080), country))
            using (NtpServer ntp = new NtpServer(Port("NAILSALON_NTP_PORT", 5123)))
            using (MoreAppsServer moreApps = new MoreAppsServer(Port("NAILSALON_MORE_APPS_PORT", 5081), Path.Combine(AppContext.BaseDirectory, "MoreApps")))
            {
                Console.WriteLine("Data server stand-in: " + data.Url + " (country " + country + ")");
                Console.WriteLine("NTP stand-in: localhost:" + ntp.Port + " (UDP)");
                Console.WriteLine("More-apps stand-in: " + moreApps.Url);
                if (command.Length == 0)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                using (Process game = Process.Start(command[0], command.Skip(1)))
                {
                    game.WaitForExit();
                    return game.ExitCode;
                }
            }
        }

        private static int Port(string setting, int standard)
        {
            string value = Environment.GetEnvironmentVariable(setting);
            return string.IsNullOrEmpty(value) ? standard : int.Parse(value);
        }
    }
}
