/*
 * Builds HTML calibration reports, one per tracker unit, and a shared index page under the
 * diagnostics directory. CreateReport wipes and recreates a folder named after the unit's Id. It
 * writes each step's snapshots as JPEGs into its "snapshots" subfolder, then writes report.htm and
 * a style.css read from the assembly resources. UpdateReportIndex first deletes folders whose
 * names match no configured unit's Id. It then links every unit that still has a folder, grouped
 * by control group. Created directories and the htm and css files get full control for the local
 * user group.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Calibration
{
    internal static class CalibrationReportService
    {
        #region Public methods

        public static void CreateReport(TrackerUnit trackerUnit, IEnumerable<CalibrationStepInfo> steps)
        {
            // Deleting the old folder first makes a new report fully replace the previous one, so
            // snapshot files from earlier runs, which have random names, do not pile up.
            var reportDir = GetReportDirectory(trackerUnit);
            if (reportDir.Exists)
                reportDir.Delete(true);

            reportDir.Create();
            FileSystemPermissionService.SetFullControlForLocalUserGroup(reportDir.FullName);

            var snapshotDir = reportDir.CreateSubdirectory("snapshots");
            FileSystemPermissionService.SetFullControlForLocalUserGroup(snapshotDir.FullName);

            // The timestamp is local time, formatted with the invariant culture so its text does
            // not depend on the machine's culture.
            var title = String.Format("Calibration Report for {0} ({1})", trackerUnit.Name, DateTime.Now.ToString(CultureInfo.InvariantCulture));

            var sb = new StringBuilder();
            sb.AppendLine("<html>");

            sb.AppendLine("<head>");
            sb.AppendLine(String.Format("<title>{0}</title>", title));
            sb.AppendLine(@"<link rel=""stylesheet"" type=""text/css"" href=""style.css"">");
            sb.AppendLine("</head>");

            sb.AppendLine(String.Format("<h1>{0}</h1>", title));

            sb.AppendLine("<p>");
            sb.AppendLine(String.Format("Model: {0}<br>", trackerUnit.Device.Model));
            sb.AppendLine(String.Format("Firmware: {0}<br>", trackerUnit.Device.FirmwareVersion));
            sb.Append(String.Format("Installation height: {0:0.0}", trackerUnit.HeightOverGround));
            sb.AppendLine(String.Format(" ({0})<br>", trackerUnit.IsHeightKnown));

            if (trackerUnit.PtzCalibrationInfo != null)
            {
                var intersectionAngle = trackerUnit.PtzCalibrationInfo.IntersectionAngle;
                sb.AppendLine(String.Format("Pitch: {0:0.0}, Roll: {1:0.0}<br>", trackerUnit.Pitch, trackerUnit.Roll));
                sb.AppendLine(String.Format("Intersection angle: {0:0.0}<br>", intersectionAngle));
                // Writes one "Tilt error" line for each calibration point.
                trackerUnit.PtzCalibrationInfo.CalibrationPoints.ForEach(p =>
                    sb.AppendLine(String.Format("Tilt error: {0:0.0}", p.TiltError)));
            }

            sb.AppendLine("</p>");

            foreach (var step in steps)
            {
                sb.AppendLine("<h2>" + step.Title + "</h2>");
                // Image sources are relative, such as "snapshots/<guid>.jpg", which resolve
                // because report.htm sits next to the snapshots folder.
                foreach (var file in SaveSnapshots(step, snapshotDir))
                    sb.AppendLine(String.Format(@"<img src=""{0}/{1}""><br>", snapshotDir.Name, file));
            }

            sb.AppendLine("</html>");

            // Only the path is used: report.htm inside the unit's folder.
            var reportFile = GetReport(trackerUnit).FullName;
            File.WriteAllText(reportFile, sb.ToString());
            FileSystemPermissionService.SetFullControlForLocalUserGroup(reportFile);

            // Each report folder gets its own stylesheet copy because the page links "style.css"
            // relative to itself.
            AddCssFile(reportDir.FullName + @"\style.css");
        }

        public static bool HasReport(TrackerUnit trackerUnit)
        {
            // Any existing unit folder counts as a report, whether or not report.htm is inside.
            return GetReportDirectory(trackerUnit).Exists;
        }

        public static void UpdateReportIndex(TrackerConfiguration configuration)
        {
            // Purging first keeps folders of units no longer configured out of the index.
            PurgeReports(configuration);

            var sb = new StringBuilder();
            sb.AppendLine("<html>");

            sb.AppendLine("<head>");
            sb.AppendLine("<title>Calibration Reports</title>");
            sb.AppendLine(@"<link rel=""stylesheet"" type=""text/css"" href=""style.css"">");
            sb.AppendLine("</head>");

            sb.AppendLine("<h1>Calibration Reports</h1>");

            foreach (var controlGroup in configuration.ControlGroups)
            {
                // Radars are listed before cameras, and a group with no reported units gets no
                // heading at all.
                var trackerUnits = controlGroup.RadarList.Concat(controlGroup.CameraList).Where(HasReport).ToArray();
                if (!trackerUnits.Any())
                    continue;

                sb.AppendLine(String.Format("<h2>{0}</h2>", controlGroup.Name));

                sb.AppendLine("<p>");
                foreach (var trackerUnit in trackerUnits)
                {
                    // Link targets are "<Id>/report.htm", relative to index.htm in the diagnostics
                    // directory.
                    sb.AppendLine(String.Format(@"<a href=""{0}/{1}"">{2}</a><br>", GetReportDirectory(trackerUnit).Name, GetReport(trackerUnit).Name, trackerUnit.Name));
                }

                sb.AppendLine("</p>");
            }

            sb.AppendLine("</html>");

            var index = GetReportIndex();
            File.WriteAllText(index.FullName, sb.ToString());
            FileSystemPermissionService.SetFullControlForLocalUserGroup(index.FullName);

            // Directory is null only when the index path has no parent, and in that case no
            // stylesheet is written.
            if (index.Directory == null)
                return;

            var cssFile = index.Directory.FullName + @"\style.css";
            // The index stylesheet is written only if missing, whereas CreateReport rewrites each
            // per-report copy.
            if (!File.Exists(cssFile))
                AddCssFile(cssFile);
        }

        public static DirectoryInfo GetReport(TrackerUnit trackerUnit)
        {
            return new DirectoryInfo(String.Format(@"{0}\report.htm", GetReportDirectory(trackerUnit)));
        }

        public static DirectoryInfo GetReportDirectory(TrackerUnit trackerUnit)
        {
            // The folder is named by the unit Id's string form. Calling this also creates the
            // diagnostics directory if it is absent, so even HasReport can create it.
            return new DirectoryInfo(String.Format(@"{0}\{1}", GetDiagnosticsDirectory(), trackerUnit.Id));
        }

        #endregion

        #region Data

        private static void AddCssFile(string cssFile)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var resourceManager = new System.Resources.ResourceManager("Telvonex.RadarTrackingTrayApp.Properties.Resources", assembly);

            // The stylesheet text comes from the "ReportStyle" string resource.
            File.WriteAllText(cssFile, resourceManager.GetString("ReportStyle", CultureInfo.InvariantCulture));
            FileSystemPermissionService.SetFullControlForLocalUserGroup(cssFile);
        }

        private static DirectoryInfo GetDiagnosticsDirectory()
        {
            var diagnosticsDirectory = new DirectoryInfo(Parameters.DiagnosticsDirectory);
            if (diagnosticsDirectory.Exists)
                return diagnosticsDirectory;

            diagnosticsDirectory.Create();
            FileSystemPermissionService.SetFullControlForLocalUserGroup(diagnosticsDirectory.FullName);

            return diagnosticsDirectory;
        }

        private static FileInfo GetReportIndex()
        {
            return new FileInfo(String.Format(@"{0}\index.htm", GetDiagnosticsDirectory()));
        }

        private static void PurgeReports(TrackerConfiguration configuration)
        {
            var trackerUnits = new List<TrackerUnit>();

            foreach (var controlGroup in configuration.ControlGroups)
                trackerUnits.AddRange(controlGroup.RadarList.Concat(controlGroup.CameraList));

            foreach (var directory in GetDiagnosticsDirectory().GetDirectories())
            {
                // A folder is kept only if its name exactly equals some configured unit's Id
                // string, and any other subfolder is deleted.
                if (trackerUnits.Any(t => t.Id.ToString() == directory.Name))
                    continue;

                // A failed delete is logged and skipped so one locked folder does not stop the
                // index from being rebuilt.
                try
                {
                    directory.Delete(true);
                    Log.Info("Purged calibration report directory: " + directory.FullName);
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to purge calibration report directory: " + directory.FullName + " - " + ex.Message);
                }
            }
        }

        private static List<string> SaveSnapshots(CalibrationStepInfo step, DirectoryInfo snapshotDir)
        {
            var paths = new List<string>();

            foreach (var snapshot in step.Snapshots)
            {
                // A GUID name keeps files from different steps from colliding in the shared
                // snapshots folder.
                var fileName = Guid.NewGuid() + ".jpg";
                // Path.Combine, as GDI+ writes the name as given and has no path mapping on Mono.
                snapshot.Save(Path.Combine(snapshotDir.FullName, fileName), ImageFormat.Jpeg);
                // Only the bare file name is returned, because the caller prefixes the folder name
                // when building the image source.
                paths.Add(fileName);
            }

            return paths;
        }

        #endregion
    }
}
