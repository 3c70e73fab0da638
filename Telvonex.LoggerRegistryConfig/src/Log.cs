/*
 * Appends timestamped, level-tagged lines to a file whose path, size limit, file count, level and
 * on/off switch come from the component's registry entry. Init loads that entry; the Settings
 * setter writes a new set back to it and swaps it in. Until Init has loaded settings, every log
 * call returns without writing. One lock, Sync, guards the name, key and settings and serializes
 * every file write, so rolling and appending never interleave between threads of one process.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Telvonex.LoggerRegistryConfig
{
    /// <summary>
    /// Process-wide logger. Each component's settings live in the registry (HKLM) under its key,
    /// so they are shared by every process on the computer; Init selects the entry of its key.
    /// </summary>
    public static class Log
    {
        private const string RegistryRoot = @"SOFTWARE\Telvonex Communications\Logging\";
        private static readonly object Sync = new object();
        private static string name = string.Empty;
        private static string key = string.Empty;
        private static LogSettings settings;

        /// <summary>
        /// A null value is stored but nothing is written to the registry; Write then returns on
        /// null settings, so logging stops.
        /// </summary>
        public static LogSettings Settings
        {
            get { return settings; }
            set
            {
                lock (Sync)
                {
                    // The registry is written only once Init has chosen a non-empty key; before
                    // that the settings are kept in memory only.
                    if (value != null && key.Length > 0)
                    {
                        using (var entry = Registry.LocalMachine.CreateSubKey(RegistryRoot + key))
                        {
                            entry.SetValue("LogFile", value.LogFile ?? string.Empty);
                            entry.SetValue("MaxFileSizeKb", value.MaxFileSizeKb);
                            entry.SetValue("MaxNumberOfFiles", value.MaxNumberOfFiles);
                            entry.SetValue("LogLevel", value.LogLevel);
                            entry.SetValue("Reserved", value.Reserved);
                            // Init reads every value back with an int cast, so the flags are
                            // stored as 0 or 1 integers.
                            entry.SetValue("ReservedFlag", value.ReservedFlag ? 1 : 0);
                            entry.SetValue("Enabled", value.Enabled ? 1 : 0);
                        }
                    }
                    settings = value;
                }
            }
        }

        /// <summary>Selects the settings entry named by <paramref name="key"/> and loads it.</summary>
        public static void Init(string name, string key)
        {
            lock (Sync)
            {
                Log.name = name ?? string.Empty;
                Log.key = key ?? string.Empty;
                settings = null;
                // An empty key reads nothing and leaves settings null, so nothing is logged.
                if (Log.key.Length == 0) return;
                try
                {
                    using (var entry = Registry.LocalMachine.OpenSubKey(RegistryRoot + Log.key))
                    {
                        if (entry == null)
                        {
                            // A key that was never written starts with no file, disabled.
                            settings = new LogSettings(string.Empty, false);
                            return;
                        }

                        // Missing values take defaults: 10000 KB per file, 10 files, level 3,
                        // which lets every log method below through, and enabled. A value of
                        // another registry type fails its cast and ends in the catch below.
                        settings = new LogSettings((string)entry.GetValue("LogFile", string.Empty),
                            (int)entry.GetValue("MaxFileSizeKb", 10000), (int)entry.GetValue("MaxNumberOfFiles", 10),
                            (int)entry.GetValue("LogLevel", 3), (int)entry.GetValue("Reserved", 0),
                            (int)entry.GetValue("ReservedFlag", 0) != 0)
                        {
                            Enabled = (int)entry.GetValue("Enabled", 1) != 0
                        };
                    }
                }
                catch (Exception)
                {
                    // An unreadable entry leaves the component without settings: nothing is logged.
                }
            }
        }

        /// <summary>
        /// A message is written when its level is at most settings.LogLevel: Error is 1, Warn and
        /// Info share 2, Debug is 3. With LogLevel 2, Error, Warn and Info are written and Debug is
        /// dropped.
        /// </summary>
        public static void Error(string format, params object[] args) => Write(1, "ERROR", format, args);

        public static void Error(string message, Exception exception) => Write(1, "ERROR", Append(message, exception), null);

        public static void Warn(string format, params object[] args) => Write(2, "WARN", format, args);

        public static void Warn(string message, Exception exception) => Write(2, "WARN", Append(message, exception), null);

        public static void Info(string format, params object[] args) => Write(2, "INFO", format, args);

        public static void Debug(string format, params object[] args) => Write(3, "DEBUG", format, args);

        /// <summary>
        /// Adds the exception's type, message and stack trace on new lines; a null exception leaves
        /// the message unchanged.
        /// </summary>
        private static string Append(string message, Exception exception) =>
            exception == null ? message : $"{message}{Environment.NewLine}{exception.GetType().FullName}: {exception.Message}{Environment.NewLine}{exception.StackTrace}";

        private static void Write(int level, string levelName, string format, object[] args)
        {
            try
            {
                lock (Sync)
                {
                    if (settings == null || !settings.Enabled || settings.LogLevel < level || string.IsNullOrEmpty(settings.LogFile))
                        return;

                    // Without arguments the text is used as is, so braces in it, such as in
                    // exception text from the overloads that pass null, are not read as format
                    // placeholders.
                    var message = args == null || args.Length == 0 ? format : string.Format(format, args);
                    var file = new FileInfo(settings.LogFile);
                    // Creates a missing directory before every write.
                    file.Directory?.Create();
                    // The check runs before the append, so a file can grow past the limit by one
                    // line. Example: MaxFileSizeKb 10000 gives 10,240,000 bytes; the 1024L keeps
                    // the product in long range.
                    if (file.Exists && file.Length >= settings.MaxFileSizeKb * 1024L)
                        Roll(file.FullName, settings.MaxNumberOfFiles);

                    File.AppendAllText(file.FullName,
                        $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{levelName}] [{name}] {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // A log call never throws.
            }
        }

        /// <summary>file → file.1 → file.2 …, keeping <paramref name="count"/> files in all.</summary>
        private static void Roll(string path, int count)
        {
            // Trace with count 3: path.2 is deleted, path.1 is copied over path.2, then path is
            // copied to path.1 and deleted, leaving path.1 and path.2 before the new path is
            // written.
            for (var i = count - 1; i >= 1; i--)
            {
                var older = $"{path}.{i}";
                if (!File.Exists(older)) continue;
                // A copy to the number count would exceed the files kept, so that oldest file is
                // deleted instead.
                if (i + 1 >= count) File.Delete(older);
                else File.Copy(older, $"{path}.{i + 1}", true);
            }
            // With count 1 or less no copy is kept: the full file is just deleted and logging
            // starts over.
            if (count > 1) File.Copy(path, path + ".1", true);
            File.Delete(path);
        }
    }
}
