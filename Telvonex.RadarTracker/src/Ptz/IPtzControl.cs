/*
 * Steers a PTZ camera and reports its current pan, tilt and zoom. Every command returns void, so
 * failures can only surface through OnCommandError and LastCommandError.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.Ptz
{
    /// <summary>
    /// Interface to send commands to a camera via PTZ control
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API")]
    public interface IPtzControl
    {
        event EventHandler OnCommandError;
        string LastCommandError { get; }

        double Pan { get; }
        double Tilt { get; }
        double Zoom { get; }

        void SetPtzPosition(double pan, double tilt, int zoom);
        /// <summary>
        /// Takes a field of view as a double together with PtzInfo, where the other overload takes
        /// an integer zoom.
        /// </summary>
        void SetPtzPosition(double pan, double tilt, double fov, PtzInfo ptzInfo);
        void SetZoom(int zoom);
        void GoHome();
        void SetRelativePtz(int pixelX, int pixelY, int width, int height);
    }
}
