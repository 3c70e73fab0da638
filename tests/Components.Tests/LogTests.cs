/*
 * Exercises Log through Init, which takes a name and a settings key, and through the Settings
 * setter. The tests cover which levels are written, settings read back by key under another name,
 * and nothing written when disabled or for an unknown key. They also cover formatting only when
 * arguments are given, appending exceptions, never throwing from a log call, and rolling files by
 * size while keeping a set count. All files go in TestRegistry.Dir, which the constructor creates.
 */
using System;
using System.IO;
using System.Linq;
using Telvonex.LoggerRegistryConfig;
using Xunit;

namespace Components.Tests
{
    public class LogTests
    {
        public LogTests() => Directory.CreateDirectory(TestRegistry.Dir);

        [Theory]
        [InlineData(0, "")]
        [InlineData(1, "E")]
        [InlineData(2, "EWI")]
        [InlineData(3, "EWID")]
        public void Level_SelectsWhatIsWritten(int level, string expected)
        {
            var file = TestRegistry.File($"level{level}.log");
            Log.Init("Levels", "Level Key");
            // The fourth argument is the level, from 0 to 3.
            Log.Settings = new LogSettings(file, 10000, 10, level, 0, false);

            Log.Error("msg E");
            Log.Warn("msg W");
            Log.Info("msg I");
            Log.Debug("msg D");

            // A missing file counts as empty, which is what level 0 expects.
            var text = File.Exists(file) ? File.ReadAllText(file) : "";
            Assert.Equal(expected, string.Concat("EWID".Where(c => text.Contains("msg " + c))));
        }

        [Fact]
        public void SettingsWritten_AreReadBackByKey_WhateverTheName()
        {
            var file = TestRegistry.File("byKey.log");
            Log.Init("Writer", "Shared Key");
            Log.Settings = new LogSettings(file, 10000, 10, 2, 0, false);

            // Another name with the same key picks up the stored settings at level 2, so Info is
            // written and Debug is not.
            Log.Init("Another Name", "Shared Key");
            Log.Debug("below level");
            Log.Info("at level");

            Assert.Equal(file, Log.Settings.LogFile);
            var text = File.ReadAllText(file);
            Assert.Contains("at level", text);
            Assert.DoesNotContain("below level", text);
        }

        [Fact]
        public void Disabled_OrNeverWritten_WritesNothing()
        {
            var file = TestRegistry.File("disabled.log");
            Log.Init("Off", "Disabled Key");
            Log.Settings = new LogSettings(file, false);
            Log.Error("disabled");

            Log.Init("None", "Key Never Written");
            // A key that was never written gives an empty LogFile.
            Assert.Equal(string.Empty, Log.Settings.LogFile);
            Log.Error("never written");

            Assert.False(File.Exists(file));
        }

        [Fact]
        public void FormatsOnlyWithArguments_AndAppendsException()
        {
            var file = TestRegistry.File("format.log");
            Log.Init("Format", "Format Key");
            Log.Settings = new LogSettings(file, true);

            // With no arguments the text is written as it stands, braces and {0} included.
            Log.Info("pre-built {\"a\":1} {0}");
            Log.Info("value {0} of {1}", 1, "two");
            // The exception follows the message on a new line, as its type and message.
            Log.Error("failed", new InvalidOperationException("boom"));
            // The cast picks the exception overload; a null exception leaves the message alone.
            Log.Warn("no exception", (Exception)null);

            var text = File.ReadAllText(file);
            Assert.Contains("pre-built {\"a\":1} {0}", text);
            Assert.Contains("value 1 of two", text);
            Assert.Contains("failed" + Environment.NewLine + "System.InvalidOperationException: boom", text);
            Assert.Contains("no exception", text);
        }

        [Fact]
        public void LogCall_NeverThrows()
        {
            // Because this path is a file, a log path inside it cannot be created.
            var blocker = TestRegistry.File("a-file");
            File.WriteAllText(blocker, "");
            Log.Init("Throws", "Throw Key");
            Log.Settings = new LogSettings(Path.Combine(blocker, "cannot.log"), true);

            Log.Info("unwritable file");
            Log.Settings = new LogSettings(TestRegistry.File("throw.log"), true);
            // {1} with only one argument is a bad format, and the next call has a null format;
            // neither throws, and neither writes the file.
            Log.Info("bad format {1}", 1);
            Log.Info(null, 1);

            Assert.False(File.Exists(TestRegistry.File("throw.log")));
        }

        [Fact]
        public void RollsBySize_KeepingTheCount()
        {
            var file = TestRegistry.File("roll.log");
            Log.Init("Roll", "Roll Key");
            // The second and third arguments give 1 KB per file and 3 files; level 3 writes Info.
            Log.Settings = new LogSettings(file, 1, 3, 3, 0, false);

            // 60 lines of about 90 bytes each, roughly 5.4 KB, force several rolls.
            for (var i = 0; i < 60; i++)
                Log.Info("line {0} {1}", i, new string('x', 80));

            var files = Directory.GetFiles(TestRegistry.Dir, "roll.log*").Select(Path.GetFileName).OrderBy(n => n).ToArray();
            // Exactly three files remain, the current one and two older ones.
            Assert.Equal(new[] { "roll.log", "roll.log.1", "roll.log.2" }, files);
            // Each file stays under 1024 bytes plus 200, about one line of margin.
            Assert.All(files, f => Assert.True(new FileInfo(TestRegistry.File(f)).Length < 1024 + 200));
            Assert.Contains("line 59 ", File.ReadAllText(file));
            // The earliest line has rolled out of every kept file.
            Assert.DoesNotContain(files, f => File.ReadAllText(TestRegistry.File(f)).Contains("line 0 "));
        }
    }
}
