using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Util
{
    internal static class ArchiveCreator
    {
        /// <summary>
        /// Nothing happens if the dialog is cancelled. An existing target is deleted first because
        /// CreateFromDirectory throws if the file exists.
        /// </summary>
        public static void Create(DirectoryInfo directory, string defaultName = "archive", bool openFolder = false)
        {
            var dialog = new SaveFileDialog
            {
                Filter = @"Zip archives (*.zip) | *.zip",
                FileName = defaultName + ".zip"
            };

            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var saveTarget = new FileInfo(dialog.FileName);
            if (saveTarget.Exists)
            {
                saveTarget.Delete();
            }

            ZipFile.CreateFromDirectory(directory.FullName, saveTarget.FullName);

            if (openFolder)
            {
                // Opens Explorer with the new archive selected; without Windows, xdg-open shows the
                // folder holding it, where the desktop has xdg-open.
                try
                {
                    if (System.Environment.OSVersion.Platform == System.PlatformID.Unix)
                        System.Diagnostics.Process.Start("xdg-open", "\"" + saveTarget.DirectoryName + "\"");
                    else
                        System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + saveTarget.FullName + "\"");
                }
                catch (System.ComponentModel.Win32Exception)
                {
                }
            }
        }
    }
}
