using System;
using System.IO;
using Telvonex.RadarTracker.Configuration;
using Xunit;

// Log, UserSettings and the configuration folder are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TraySettings.Tests
{
    /// <summary>
    /// The configuration folder is fixed by the code (under Mono /usr/share/Telvonex Communications/...):
    /// a user's folder is moved aside for the run and put back after it. Mono's registry goes to a
    /// private folder (MONO_REGISTRY_PATH, inherited by the AdminTasks processes); the system proxy
    /// (http_proxy under Mono) is on 127.0.0.1.
    /// </summary>
    public sealed class ConfigurationFolder : IDisposable
    {
        public static readonly string Temp = Path.Combine(Path.GetTempPath(), "TraySettings.Tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Dir = new DirectoryInfo(Parameters.ConfigurationDirectory).FullName;
        public const int ProxyPort = 18610;
        private static readonly string Aside = Dir + ".TraySettings.Tests-backup";

        public ConfigurationFolder()
        {
            Directory.CreateDirectory(Temp);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Temp, "registry"));
            // Whatever would go out (telemetry's upstream) goes to a listener on 127.0.0.1 instead.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ProxyPort + "/");
            Environment.SetEnvironmentVariable("no_proxy", "localhost,127.0.0.1");
            if (Directory.Exists(Dir) && !Directory.Exists(Aside)) Directory.Move(Dir, Aside);
        }

        /// <summary>An empty configuration folder and default parameters, as on a new installation.</summary>
        public static void Fresh()
        {
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            Directory.CreateDirectory(Dir);
            UserSettings.Parameters = new Parameters();
        }

        public void Dispose()
        {
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            if (Directory.Exists(Aside)) Directory.Move(Aside, Dir);
            Directory.Delete(Temp, true);
        }
    }

    [CollectionDefinition("configuration")]
    public sealed class ConfigurationCollection : ICollectionFixture<ConfigurationFolder>
    {
    }
}
