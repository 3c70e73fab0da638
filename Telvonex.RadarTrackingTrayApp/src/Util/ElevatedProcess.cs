/*
 * Builds a Process that relaunches this program with a UAC elevation request, then starts it with
 * caller-supplied arguments. The constructor prepares the start info once, OnExit subscribers hook
 * the child's exit, and Start may be called only after construction, with Dispose releasing the
 * Process.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Telvonex.RadarTrackingTrayApp.Util
{
    /// <summary>
    /// Relaunches this executable with the "runas" verb, so Windows shows a UAC prompt.
    /// UseShellExecute is required for the verb to apply.
    /// </summary>
    internal sealed class ElevatedProcess : IDisposable
    {
        private readonly Process target;

        public ElevatedProcess()
        {
            var currentProcess = Process.GetCurrentProcess();

            target = new Process
            {
                StartInfo = currentProcess.StartInfo
            };

            if (currentProcess.MainModule != null)
            {
                // The entry assembly's path becomes the file to launch, and its folder the working
                // directory; a null folder throws.
                target.StartInfo.FileName = System.Reflection.Assembly.GetEntryAssembly().Location;
                target.StartInfo.WorkingDirectory = Path.GetDirectoryName(target.StartInfo.FileName) ?? throw new InvalidOperationException();
            }

            target.StartInfo.UseShellExecute = true;
            target.StartInfo.Verb = "runas";
        }

        /// <summary>
        /// Exited only fires when EnableRaisingEvents is set, so subscribing turns it on.
        /// </summary>
        public event EventHandler OnExit
        {
            add
            {
                target.EnableRaisingEvents = true;
                target.Exited += value;
            }
            remove
            {
                // Removing a handler leaves EnableRaisingEvents on.
                target.Exited -= value;
            }
        }

        public bool Start(string arguments)
        {
            target.StartInfo.Arguments = arguments;
            try
            {
                target.Start();
            }
            catch (System.ComponentModel.Win32Exception ex) when (ex.NativeErrorCode == 1223)
            {
                // Only native error 1223 yields false; every other Win32 failure propagates to the
                // caller.
                return false;
            }

            return true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the disposing path releases the Process.
                target.Dispose();
            }
        }
    }
}
