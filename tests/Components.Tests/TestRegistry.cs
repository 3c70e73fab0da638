using System;
using System.IO;
using Xunit;

// Log keeps one static logger per process and the tests share the registry folder and ports.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Components.Tests
{
    /// <summary>
    /// A private folder for the run: Mono's registry (MONO_REGISTRY_PATH, read at the first registry
    /// access and inherited by the AdminTasks processes) and the log files.
    /// </summary>
    internal static class TestRegistry
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "Components.Tests-" + Guid.NewGuid().ToString("N"));

        static TestRegistry()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Dir, "registry"));
        }

        public static string File(string name) => Path.Combine(Dir, name);
    }
}
