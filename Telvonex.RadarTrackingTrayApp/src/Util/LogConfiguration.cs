/*
 * Holds a log's key, its short name and its default file name; LogManagement passes these to
 * AdminTasks.exe and Log.Init.
 */
namespace Telvonex.RadarTrackingTrayApp.Util
{
    sealed class LogConfiguration
    {
        public LogConfiguration(string key, string name, string defaultLogFilename)
        {
            Key = key;
            Name = name;
            DefaultLogFilename = defaultLogFilename;
        }

        public string Key { get; private set; }

        public string Name { get; private set; }

        public string DefaultLogFilename { get; }
    }
}
