using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Network;

namespace Telvonex.RadarTracker.Radar.Schedules
{
    /// <summary>
    /// A service for reading and interpreting scheduling data.
    /// </summary>
    public interface IScheduleService
    {
        /// <summary>
        /// Lists the available schedules.
        /// </summary>
        Task<List<Schedule>> LoadSchedulesAsync(Device device);

        /// <summary>
        /// Verifies that the time on the camera is accurate. 
        /// </summary>
        Task<bool> IsClockSyncAsync(Device device, TimeSpan tolerance);
    }
}
