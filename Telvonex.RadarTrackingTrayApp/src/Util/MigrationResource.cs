/*
 * Describes one file or directory to migrate and whether it is mandatory, and maps it to the entry
 * of the same name under another directory.
 */
using System.IO;

namespace Telvonex.RadarTrackingTrayApp.Util
{
    sealed class MigrationResource
    {
        public MigrationResource(string path, bool isDirectory, bool isMandatory)
        {
            // isDirectory decides whether the path is wrapped as a DirectoryInfo or a FileInfo;
            // neither requires the path to exist.
            FileSystemInfo = isDirectory ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
            IsDirectory = isDirectory;
            IsMandatory = isMandatory;
        }

        public bool IsDirectory { get; }

        public bool IsMandatory { get; }

        public FileSystemInfo FileSystemInfo { get; }

        public FileSystemInfo GetRemoteFileSystemInfo(string remoteDir)
        {
            // Only the last path segment is kept: C:\data\cfg.xml with remoteDir D:\backup becomes
            // D:\backup\cfg.xml.
            return IsDirectory 
                ? (FileSystemInfo)new DirectoryInfo(remoteDir + "\\" + Path.GetFileName(FileSystemInfo.FullName))
                : new FileInfo(remoteDir + "\\" + Path.GetFileName(FileSystemInfo.FullName));
        }
    }
}
