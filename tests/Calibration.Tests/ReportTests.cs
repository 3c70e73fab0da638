/*
 * Checks that CalibrationReportService turns one finished calibration step holding one snapshot
 * into a report folder for the unit. The folder must hold an HTML page naming the unit and the
 * step, a non-empty stylesheet and one JPEG per snapshot, and HasReport must then return true.
 */
using System;
using System.Drawing;
using System.IO;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Calibration;
using Xunit;

namespace Calibration.Tests
{
    public class ReportTests
    {
        [Fact]
        public void CompletedCalibrationWritesReportSnapshotsAndStyle()
        {
            var unit = new TrackerUnit(new Device { Model = "STANDIN-PTZ", FirmwareVersion = "1.0.0" }, "1", "Gate camera", TrackerUnitType.Camera);
            var step = new CalibrationStepInfo("Validate");
            step.Snapshots.Add(new Bitmap(64, 36));
            // The path is taken before CreateReport so the finally block knows what to delete.
            // Backslashes become '/' so the same folder is found where '/' is the separator.
            var directory = new DirectoryInfo(CalibrationReportService.GetReportDirectory(unit).FullName.Replace('\\', '/'));
            try
            {
                CalibrationReportService.CreateReport(unit, new[] { step });

                string report = File.ReadAllText(Path.Combine(directory.FullName, "report.htm"));
                Assert.Contains("Calibration Report for Gate camera", report);
                Assert.Contains("<h2>Validate</h2>", report);
                Assert.Contains("<img src=\"snapshots/", report);
                Assert.NotEmpty(File.ReadAllText(Path.Combine(directory.FullName, "style.css")));
                Assert.Single(Directory.GetFiles(Path.Combine(directory.FullName, "snapshots"), "*.jpg"));
                Assert.True(CalibrationReportService.HasReport(unit));
            }
            finally
            {
                // The recursive delete also removes the snapshots folder, so a later run starts
                // with no report.
                if (directory.Exists) directory.Delete(true);
            }
        }
    }
}
