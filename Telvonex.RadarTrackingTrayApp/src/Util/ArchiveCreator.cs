/*
 * Zips a directory into a file the user picks in a save dialog. It can then optionally reveal the
 * archive in the system file browser.
 */
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Util
{
    internal static class ArchiveCreator
    {
        public static void Create(DirectoryInfo directory, string defaultName = "archive", bool openFolder = false)
        {
            var dialog = new SaveFileDialog
            {
                Filter = @"Zip archives (*.zip) | *.zip",
                FileName = defaultName + ".zip"
            };

            // Cancelling the dialog returns without creating anything.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var saveTarget = new FileInfo(dialog.FileName);
            // ZipFile.CreateFromDirectory throws IOException when the destination exists, so a
            // file the user chose to overwrite is deleted first.
            if (saveTarget.Exists)
            {
                saveTarget.Delete();
            }

            ZipFile.CreateFromDirectory(directory.FullName, saveTarget.FullName);

            if (openFolder)
            {
                ShowInFolder(saveTarget.FullName);
            }
        }

        /// <summary>
        /// Opens Explorer with the file selected; without Windows, xdg-open shows the folder holding
        /// it, where the desktop has xdg-open. The quotes keep paths with spaces intact.
        /// </summary>
        public static void ShowInFolder(string file)
        {
            // A Win32Exception from starting the browser is swallowed, so the call returns without
            // showing anything.
            try
            {
                if (System.Environment.OSVersion.Platform == System.PlatformID.Unix)
                    System.Diagnostics.Process.Start("xdg-open", "\"" + Path.GetDirectoryName(file) + "\"");
                else
                    System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + file + "\"");
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }
    }
}
