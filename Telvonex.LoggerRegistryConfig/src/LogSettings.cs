namespace Telvonex.LoggerRegistryConfig
{
    /// <summary>
    /// Log settings of one component, stored machine-wide under the component's key.
    /// Levels as in NLog: None 0, Error 1, Info 2, Debug 3, Trace 4.
    /// </summary>
    public class LogSettings
    {
        private const int DefaultFileSizeKb = 10000;
        private const int DefaultNumberOfFiles = 10;
        private const int DebugLevel = 3;

        public LogSettings(string logFile, bool enable)
            : this(logFile, DefaultFileSizeKb, DefaultNumberOfFiles, DebugLevel, 0, false)
        {
            Enabled = enable;
        }

        public LogSettings(string logFile, int maxFileSizeKb, int maxNumberOfFiles, int logLevel, int reserved, bool reservedFlag)
        {
            LogFile = logFile;
            MaxFileSizeKb = maxFileSizeKb;
            MaxNumberOfFiles = maxNumberOfFiles;
            LogLevel = logLevel;
            Reserved = reserved;
            ReservedFlag = reservedFlag;
            Enabled = true;
        }

        public string LogFile { get; }

        internal int MaxFileSizeKb { get; }

        internal int MaxNumberOfFiles { get; }

        internal int LogLevel { get; }

        // Stored as given; no caller reads them.
        internal int Reserved { get; }

        internal bool ReservedFlag { get; }

        internal bool Enabled { get; set; }
    }
}
