namespace Telvonex.RadarTrackingTrayApp.Settings
{
    /// <summary>
    /// migrate everything to new server version - including recording settings
    /// </summary>
    internal interface IMigrationService
    {
        /// <summary>
        /// Backup takes no destination path, unlike Export.
        /// </summary>
        void Backup();
        void Export(string destinationFile);
        /// <summary>
        /// Checks a source file so it can be verified before Import is called.
        /// </summary>
        void Validate(string sourceFile);
        void Import(string sourceFile);
    }
}
