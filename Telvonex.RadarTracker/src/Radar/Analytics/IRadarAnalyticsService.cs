/*
 * Loads the list of filter areas from a radar device asynchronously, with a token that can cancel
 * the load.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    public interface IRadarAnalyticsService
    {
        Task<IList<FilterArea>> LoadFilterAreaListAsync(Network.Device device, CancellationToken ct);
    }
}
