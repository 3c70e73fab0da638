/*
 * Packs the application's settings files and folders into a zip archive and restores them from
 * one. Every operation works in a fresh, uniquely named folder under the temp path. Export copies
 * each resource from GetResourceList into that folder and zips it. Validate and Import unzip into
 * it and check that mandatory entries exist, and Import then copies everything back. Local map
 * images referenced by the configuration are added to the archive separately, and the copied
 * configuration is rewritten to point at the maps folder. The temp folder is deleted in a finally
 * block however the operation ends.
 */
#nullable enable
using Telvonex.ApplicationTracking;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTrackingTrayApp.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    internal sealed class MigrationService : IMigrationService
    {
        /// <summary>
        /// A missing mandatory local file makes the copy throw, and then no archive is written.
        /// </summary>
        public void Export(string destinationFile)
        {
            DirectoryInfo tempDir = GetTempDir();
            try
            {
                tempDir.Create();

                // Copy resources to temp folder.
                GetResourceList().ForEach(r => CopyResourceToRemoteDir(tempDir.FullName, r));
                // Must run after the resource copies, because it reads and rewrites the
                // configuration file just placed in the temp folder.
                CopyLocalMapImages(tempDir.FullName);

                // Replace any existing target file.
                if (File.Exists(destinationFile))
                    File.Delete(destinationFile);

                // Create zip file from temp folder.
                ZipFile.CreateFromDirectory(tempDir.FullName, destinationFile);
            }
            finally
            {
                // Clean up.
                if (tempDir.Exists)
                    tempDir.Delete(recursive: true);
            }
        }

        /// <summary>
        /// Only checks that mandatory entries exist after extraction and changes no local files;
        /// errors from reading the archive propagate to the caller.
        /// </summary>
        public void Validate(string sourceFile)
        {
            DirectoryInfo tempDir = GetTempDir();
            try
            {
                tempDir.Create();

                // Unzip zip file into temp folder.
                ZipFile.ExtractToDirectory(sourceFile, tempDir.FullName);

                // Validate settings in zip file.
                GetResourceList().ForEach(e => ValidateRemoteResource(tempDir.FullName, e));
            }
            finally
            {
                // Clean up.
                if (tempDir.Exists)
                    tempDir.Delete(recursive: true);
            }
        }

        /// <summary>
        /// Every mandatory entry is validated before the first copy, so an archive missing one
        /// throws FileNotFoundException while local settings are still untouched.
        /// </summary>
        public void Import(string sourceFile)
        {
            DirectoryInfo tempDir = GetTempDir();
            try
            {
                tempDir.Create();

                // Read zip file i temp folder.
                ZipFile.ExtractToDirectory(sourceFile, tempDir.FullName);

                // Validate the zip file.
                GetResourceList().ForEach(e => ValidateRemoteResource(tempDir.FullName, e));

                // Copy resources from zip file to local file.
                GetResourceList().ForEach(e => CopyResourceFromRemoteDir(tempDir.FullName, e));
            }
            finally
            {
                // Clean up.
                if (tempDir.Exists)
                    tempDir.Delete(recursive: true);
            }
        }

        /// <summary>
        /// Runs a normal export into the backups folder, which CreateDirectory makes if it is
        /// absent.
        /// </summary>
        public void Backup()
        {
            // Create backup zip file
            DirectoryInfo dir = Directory.CreateDirectory(Parameters.BackupsDirectory);
            // Invariant culture keeps the file name independent of the user's locale; with
            // one-second resolution, two backups in the same second target the same file, and
            // Export replaces the first.
            string timestamp = DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss", CultureInfo.InvariantCulture);
            string destinationFile = dir.FullName + @"\Backup_" + timestamp + ".zip";
            Export(destinationFile);
        }

        /// <summary>
        /// Built anew on each call. The two files are mandatory in every archive, while the
        /// diagnostics and maps folders are optional and skipped when absent.
        /// </summary>
        private static List<MigrationResource> GetResourceList() => new()
        {
            new(path: Parameters.ParameterFile, isDirectory: false, isMandatory: true),
            new(path: UserSettings.Parameters.ConfigurationFile, isDirectory: false, isMandatory: true),
            new(path: Parameters.DiagnosticsDirectory, isDirectory: true, isMandatory: false),
            new(path: Parameters.MapsDirectory, isDirectory: true, isMandatory: false),
        };

        /// <summary>
        /// Works on the configuration copy inside dir, never the live file. Exceptions are reported
        /// through TrackError and swallowed, so the export still completes; a failure before the
        /// save leaves the copied configuration as it was.
        /// </summary>
        private static void CopyLocalMapImages(string dir)
        {
            // Copy the images from the local map directory since those are not migrated automatically with the current version of migration.

            try
            {
                ITrackerConfigurationService configurationService = new TrackerConfigurationService();

                // The copied configuration keeps the live file's name, so its path inside dir is
                // rebuilt from that name.
                string fileName = new FileInfo(UserSettings.Parameters.ConfigurationFile).Name;
                string configurationFile = dir + @"\" + fileName;

                TrackerConfiguration cfg = configurationService.LoadConfigurationFromXml(configurationFile);
                // Only non-native maps with an image location qualify; the null-conditional skips
                // groups that have no map.
                IEnumerable<ControlGroup> cgs = cfg.ControlGroups.Where(cg => !cg.IsNativeMap && cg.Map?.ImageLocation is not null);
                ControlGroup[] controlGroups = cgs as ControlGroup[] ?? cgs.ToArray();

                if (controlGroups.Length > 0)
                {
                    // Copy the images and get new locations.
                    string mapsDirName = new DirectoryInfo(Parameters.MapsDirectory).Name;
                    // Returns the existing folder when the maps directory was already copied, so
                    // the images land beside the migrated map files.
                    DirectoryInfo mapFileDir = Directory.CreateDirectory(dir + @"\" + mapsDirName);
                    foreach (ControlGroup cg in controlGroups)
                    {
                        FileInfo fi = new(cg.Map.ImageLocation);
                        // A group whose image file no longer exists keeps its old location in the
                        // configuration.
                        if (fi.Exists)
                        {
                            Log.Debug("Migrating local map: " + fi.FullName);
                            FileInfo target = new(mapFileDir.FullName + @"\" + fi.Name);
                            File.Copy(fi.FullName, target.FullName, overwrite: true);

                            // Update the cfg with the new location.
                            cg.Map.ImageLocation = Parameters.MapsDirectory + @"\" + target.Name;
                        }
                    }
                }

                // Saved even when no group qualified, which rewrites the copied file in place.
                configurationService.SaveConfigurationToXml(configurationFile, cfg);
            }
            catch (Exception exp)
            {
                TrackerFactory.Instance.TrackError(name: "Migrate Local Map Images Failed", ex: exp);
            }
        }

        /// <summary>
        /// A GUID name keeps separate operations from sharing a folder; the caller creates the
        /// folder.
        /// </summary>
        private static DirectoryInfo GetTempDir()
        {
            return new DirectoryInfo(Path.GetTempPath() + @"\" + Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Optional resources never fail. A mandatory one must exist in the extracted folder as a
        /// file or folder, or FileNotFoundException is thrown with its name.
        /// </summary>
        private static void ValidateRemoteResource(string remoteDir, MigrationResource migrationResource)
        {
            if (!migrationResource.IsMandatory)
                return;

            // Mandatory resource missing.
            if (!migrationResource.GetRemoteFileSystemInfo(remoteDir).Exists)
                throw new FileNotFoundException("Mandatory resource missing: " + migrationResource.GetRemoteFileSystemInfo(remoteDir).Name);
        }

        /// <summary>
        /// Local to temp: folders are copied recursively, files singly.
        /// </summary>
        private static void CopyResourceToRemoteDir(string remoteDir, MigrationResource migrationResource)
        {
            if (migrationResource.IsDirectory)
                CopyDirToTemp(remoteDir, migrationResource);
            else
                CopyFileToTemp(remoteDir, migrationResource);
        }

        /// <summary>
        /// The reverse direction, from the extracted archive back to the local locations.
        /// </summary>
        private static void CopyResourceFromRemoteDir(string remoteDir, MigrationResource migrationResource)
        {
            if (migrationResource.IsDirectory)
                CopyDirFromTemp(remoteDir, migrationResource);
            else
                CopyFileFromTemp(remoteDir, migrationResource);
        }

        private static void CopyFileToTemp(string remoteDir, MigrationResource migrationResource)
        {
            // Missing optional files are skipped; a missing mandatory file reaches File.Copy,
            // which throws and aborts the export.
            if (!migrationResource.IsMandatory && !migrationResource.FileSystemInfo.Exists)
                return;

            string tempFile = migrationResource.GetRemoteFileSystemInfo(remoteDir).FullName;
            File.Copy(migrationResource.FileSystemInfo.FullName, tempFile, overwrite: true);
        }

        private static void CopyDirToTemp(string remoteDir, MigrationResource migrationResource)
        {
            // Optional folders that don't exist locally are skipped, so the archive simply lacks
            // them.
            if (migrationResource.IsMandatory || migrationResource.FileSystemInfo.Exists)
                CopyDirectory(new DirectoryInfo(migrationResource.FileSystemInfo.FullName), new DirectoryInfo(migrationResource.GetRemoteFileSystemInfo(remoteDir).FullName), overwrite: true);
        }

        /// <summary>
        /// An optional file absent from the archive leaves the local file as it is; mandatory files
        /// were already checked during validation.
        /// </summary>
        private static void CopyFileFromTemp(string remoteDir, MigrationResource migrationResource)
        {
            FileSystemInfo remoteInfo = migrationResource.GetRemoteFileSystemInfo(remoteDir);

            // Case: Not mandatory and Not Exists. Skip copy <= Ok
            if (!migrationResource.IsMandatory && !remoteInfo.Exists)
                return;

            // Case: Mandatory and Not Exists <= Not possible
            // Case: Not Mandatory and Exists => Copy to EM
            // Case: Mandatory and Exists <= Ok
            File.Copy(remoteInfo.FullName, migrationResource.FileSystemInfo.FullName, overwrite: true);
            FileSystemPermissionService.SetFullControlForLocalUserGroup(migrationResource.FileSystemInfo.FullName);
        }

        /// <summary>
        /// An optional folder missing from the archive leaves the local folder untouched; otherwise
        /// CopyDirectory replaces the local folder entirely.
        /// </summary>
        private static void CopyDirFromTemp(string remoteDir, MigrationResource migrationResource)
        {
            FileSystemInfo remoteInfo = migrationResource.GetRemoteFileSystemInfo(remoteDir);

            // Case: Mandatory and Not Exists <= Not possible
            // Case: Not Mandatory and Exists => Copy to EM
            // Case: Mandatory and Exists <= Ok
            if (migrationResource.IsMandatory || remoteInfo.Exists)
                CopyDirectory(new DirectoryInfo(remoteInfo.FullName), new DirectoryInfo(migrationResource.FileSystemInfo.FullName), overwrite: true);
        }

        /// <summary>
        /// Produces an exact mirror: the destination is deleted first so files not in the source
        /// disappear, then it is recreated and filled depth-first. Each created folder and file
        /// gets full control for the local user group.
        /// </summary>
        private static void CopyDirectory(DirectoryInfo source, DirectoryInfo destination, bool overwrite)
        {
            if (destination.Exists)
                destination.Delete(recursive: true);

            destination.Create();
            FileSystemPermissionService.SetFullControlForLocalUserGroup(destination.FullName);

            foreach (FileInfo file in source.GetFiles())
            {
                string newFilePath = destination + @"\" + file.Name;
                File.Copy(file.FullName, newFilePath, overwrite);
                FileSystemPermissionService.SetFullControlForLocalUserGroup(newFilePath);
            }

            foreach (DirectoryInfo dir in source.GetDirectories())
            {
                DirectoryInfo newDestination = new(destination + @"\" + dir.Name);
                CopyDirectory(dir, newDestination, overwrite);
                FileSystemPermissionService.SetFullControlForLocalUserGroup(newDestination.FullName);
            }
        }
    }
}
