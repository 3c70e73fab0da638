using System;
using Telvonex.RadarTracker.Ptz;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Event args for when error state has changed for a PTZ camera
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class ErrorStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The authentication flag tells login failures apart from other errors.
        /// </summary>
        public ErrorStateChangedEventArgs(PtzCamera ptzCamera, bool errorState, bool isAuthenticationError)
        {
            // The order of the parameters differs from the order of the properties; errorState
            // comes second.
            IsInErrorState = errorState;
            PtzCamera = ptzCamera;
            IsAuthenticationError = isAuthenticationError;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is in error state.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in error state; otherwise, <c>false</c>.
        /// </value>
        public bool IsInErrorState { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has authentication error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is authentication error; otherwise, <c>false</c>.
        /// </value>
        public bool IsAuthenticationError { get; }

        /// <summary>
        /// Gets the PTZ camera.
        /// </summary>
        /// <value>
        /// The PTZ camera.
        /// </value>
        public PtzCamera PtzCamera { get; }
    }
}
