/*
 * Tests of MigrationService: exporting the configuration folder to a zip, importing it back into a
 * fresh folder, refusing archives that lack a mandatory file, and writing backups. The constructor
 * calls ConfigurationFolder.Fresh, so every test starts from an empty folder, and each test writes
 * its own zip under ConfigurationFolder.Temp. The shared "configuration" collection keeps these
 * tests from running alongside others that touch the same folder or the static
 * UserSettings.Parameters. Entries reads an archive back as sorted, slash-normalised file names,
 * so expected lists can be compared exactly.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Persistence;
using Telvonex.RadarTrackingTrayApp.Settings;
using Xunit;

namespace TraySettings.Tests
{
    /// <summary>Export, import and backup of the configuration (the import-configuration verb's MigrationService).</summary>
    [Collection("configuration")]
    public sealed class MigrationTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the GUID gives each test its own zip path
        /// and an archive left by an earlier test is never opened.
        /// </summary>
        private readonly string zip = Path.Combine(ConfigurationFolder.Temp, Guid.NewGuid().ToString("N") + ".zip");

        public MigrationTests() => ConfigurationFolder.Fresh();

        private static string[] Entries(string file)
        {
            // Backslashes become slashes and directory entries (names ending in '/') are dropped,
            // so "Maps\site.png" and "Maps/site.png" compare alike. Names are then sorted
            // ordinally, which puts upper case before lower case, so "Diagnostics/..." and
            // "Maps/..." come before "config.xml".
            using (var archive = ZipFile.OpenRead(file))
                return archive.Entries.Select(e => e.FullName.Replace('\\', '/')).Where(n => !n.EndsWith("/")).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void ExportThenImport_BringsTheConfigurationBack_WithItsMapImageInMaps()
        {
            // The map image lies outside the configuration folder, so the export has to copy it
            // into the archive under Maps.
            var picture = Path.Combine(Directory.CreateDirectory(Path.Combine(ConfigurationFolder.Temp, "pictures")).FullName, "site.png");
            File.WriteAllBytes(picture, new byte[] { 1, 2, 3 });
            UserSettings.Parameters.ReturnToHomeTimeoutSeconds = 77;
            new PersistenceService().SaveParameters();
            var configuration = new TrackerConfiguration();
            configuration.ControlGroups.Add(new ControlGroup("North") { IsNativeMap = false, Map = new Map(picture) });
            configuration.ControlGroups.Add(new ControlGroup("South"));
            new PersistenceService().SaveConfiguration(configuration);
            // A file one folder down in the diagnostics directory checks that the export keeps
            // subfolders.
            Directory.CreateDirectory(Parameters.DiagnosticsDirectory + "/unit");
            File.WriteAllText(Parameters.DiagnosticsDirectory + "/unit/report.htm", "report");

            new MigrationService().Export(zip);

            Assert.Equal(new[] { "Diagnostics/unit/report.htm", "Maps/site.png", "config.xml", "settings.xml" }, Entries(zip));
            Assert.Equal(configuration.ControlGroups.Select(g => g.Name), new PersistenceService().LoadConfiguration().ControlGroups.Select(g => g.Name));
            // Export only writes the archive; the saved configuration still points at the
            // picture's original path.
            Assert.Equal(picture, new PersistenceService().LoadConfiguration().ControlGroups[0].Map.ImageLocation); // the local file stays as it was

            // Wiping the folder before Import proves that everything asserted afterwards came from
            // the zip.
            ConfigurationFolder.Fresh();
            new MigrationService().Import(zip);

            // Resetting the static parameters first means the 77 can only come from the imported
            // settings.xml.
            UserSettings.Parameters = new Parameters();
            new PersistenceService().LoadParameters();
            Assert.Equal(77, UserSettings.Parameters.ReturnToHomeTimeoutSeconds);
            var imported = new PersistenceService().LoadConfiguration();
            Assert.Equal(configuration.ControlGroups.Select(g => g.Id), imported.ControlGroups.Select(g => g.Id));
            // On import the map's ImageLocation is rewritten into MapsDirectory, and the copied
            // bytes 1, 2, 3 are read back from there.
            Assert.Equal(Parameters.MapsDirectory + @"\site.png", imported.ControlGroups[0].Map.ImageLocation);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(imported.ControlGroups[0].Map.ImageLocation));
            Assert.Equal("report", File.ReadAllText(Parameters.DiagnosticsDirectory + "/unit/report.htm"));
        }

        /// <summary>
        /// Only config.xml is tried as the missing entry; the loop below writes every other
        /// mandatory name, here just settings.xml, with dummy XML.
        /// </summary>
        [Theory]
        [InlineData("config.xml")]
        public void AZipWithoutAMandatoryFile_IsRefused_AndNothingIsImported(string missing)
        {
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                foreach (var name in new[] { "settings.xml", "config.xml" }.Where(n => n != missing))
                    using (var writer = new StreamWriter(archive.CreateEntry(name).Open()))
                        writer.Write("<x/>");
            }

            // Validate's exception message must name the missing entry. Import throws the same
            // exception type before writing anything, so the configuration folder stays empty.
            Assert.Contains(missing, Assert.Throws<FileNotFoundException>(() => new MigrationService().Validate(zip)).Message);
            Assert.Throws<FileNotFoundException>(() => new MigrationService().Import(zip));
            Assert.Empty(Directory.GetFileSystemEntries(ConfigurationFolder.Dir));
        }

        [Fact]
        public void Backup_NeedsTheMandatoryFiles_AndWritesAZipIntoBackups()
        {
            // On a new installation there is nothing to back up; the import verb only warns then.
            Assert.Throws<FileNotFoundException>(() => new MigrationService().Backup());

            // Once both files exist the backup succeeds. With no maps or diagnostics, its
            // Backup_*.zip in BackupsDirectory holds just the two XML files.
            new PersistenceService().SaveParameters();
            new PersistenceService().SaveConfiguration(new TrackerConfiguration());
            new MigrationService().Backup();

            var backup = Assert.Single(Directory.GetFiles(Parameters.BackupsDirectory, "Backup_*.zip"));
            Assert.Equal(new[] { "config.xml", "settings.xml" }, Entries(backup));
        }
    }
}
