/*
 * Grants the built-in Users group full control over a directory on Windows.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Telvonex.RadarTrackingTrayApp.Util
{
    internal static class FileSystemPermissionService
    {
        public static void SetFullControlForLocalUserGroup(string path)
        {
            SetFullControl(path, WellKnownSidType.BuiltinUsersSid);
        }

        private static void SetFullControl(string path, WellKnownSidType wellKnownSidType)
        {
            // Without Windows there are no NTFS access rules to add (Mono throws
            // PlatformNotSupportedException); the file keeps its owner's permissions.
            if (System.Environment.OSVersion.Platform == System.PlatformID.Unix) return;
            var directoryInfo = new DirectoryInfo(path);
            DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();
            // The rule is added alongside existing rules. The container and object flags make
            // subfolders and files inherit it, and NoPropagateInherit stops inheritance past the
            // directory's direct children.
            directorySecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(wellKnownSidType, null),
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.NoPropagateInherit,
                AccessControlType.Allow));
            // Nothing changes on disk until the modified security descriptor is written back here.
            directoryInfo.SetAccessControl(directorySecurity);
        }
    }
}
