/*
 * Downloads a radar device's analytics configuration as JSON and turns it into FilterArea objects.
 * LoadFilterAreaListAsync posts a getConfiguration request and retries on an older CGI path when
 * the first call raises NotFoundException. It then gathers include areas from profile triggers,
 * exclude areas from the first profile's filters, and crosslines from profile triggers. Shapes are
 * read from JSON arrays of [x, y] pairs, and crossline points carry an index naming the line or
 * position they came from.
 */
using Telvonex.RadarTracker.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    public class RadarAnalyticsService : IRadarAnalyticsService
    {
        /// <summary>
        /// Length an array must have to be read as one [x, y] coordinate pair.
        /// </summary>
        private const int ArraySizeForCoordinates = 2;
        private const string SingleLineCrossing = "crossline";
        private const string DoubleLineCrossing = "multiplelinecrossline";
        private const string ExcludeArea = "excludearea";
        private const string IncludeArea = "includearea";
        private const string RadarAnalyticsCgi = "/telvonex-cgi/radar/control.cgi";
        private const string RadarAnalyticsCgiDeprecated = "/local/telvonex-rmd/control.cgi";

        private readonly IRestApi restApi = new DeviceService();

        public async Task<IList<FilterArea>> LoadFilterAreaListAsync(Device device, CancellationToken ct)

        {
            var analyticsData = await DownloadConfigurationAsync(device, ct).ConfigureAwait(false);

            // Result order is include areas, then exclude areas, then crosslines, and ToList
            // forces the lazy helpers to run here. analyticsData and its Profiles must be non-null
            // at this point.
            return GetIncludeAreaList(analyticsData.Profiles.ToArray())
                .Concat(GetExcludeAreaList(analyticsData))
                .Concat(GetCrosslineList(analyticsData.Profiles.ToArray()))
                .ToList();
        }

        private async Task<AnalyticsData> DownloadConfigurationAsync(Device device, CancellationToken ct)
        {
            // The REST call is synchronous, so it runs on the thread pool; the token is passed
            // both to Task.Run and to the call itself.
            return await Task.Run(() =>
                {
                    const string jsonContent = "{\"apiVersion\":\"1.0\",\"method\":\"getConfiguration\"}";
                    byte[] byteContent = Encoding.UTF8.GetBytes(jsonContent);

                    string response;
                    try
                    {
                        response = restApi.CallPostMethod(device, RadarAnalyticsCgi, byteContent, ct);
                    }
                    catch (NotFoundException)
                    {
                        // Only NotFoundException leads to the retry on the older path; any other
                        // failure, or a failure of the retry, propagates to the caller.
                        response = restApi.CallPostMethod(device, RadarAnalyticsCgiDeprecated, byteContent, ct);
                    }

                    var getConfigurationResponse = JsonConvert.DeserializeObject<GetConfigurationResponse>(response);
                    // Only Data is kept; apiVersion and method in the reply are not checked.
                    return getConfigurationResponse.Data;
                }, ct)
                .ConfigureAwait(false);
        }

        private static IEnumerable<FilterArea> GetExcludeAreaList(AnalyticsData data)
        {
            // Only the first profile's filters are read for exclude areas, and each one becomes a
            // polygon with id -1 and name "Exclude".
            var filters = data?.Profiles.FirstOrDefault()?.Filters;
            if (filters == null)
            {
                yield break;
            }

            foreach (var item in filters)
            {
                if (!string.Equals(item.Type, ExcludeArea, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                yield return GetPolygonFromFilterData(item.Data, -1, "Exclude", FilterAreaType.Exclude);
            }
        }

        private static IEnumerable<FilterArea> GetIncludeAreaList(AnalyticsProfile[] profiles)
        {
            if (profiles == null)
            {
                yield break;
            }

            foreach (var profile in profiles)
            {
                // At most one include area comes from each profile.
                var includeArea = GetIncludeAreaFromProfile(profile);
                if (includeArea != null)
                {
                    yield return includeArea;
                }
            }
        }

        private static IEnumerable<FilterArea> GetCrosslineList(AnalyticsProfile[] profiles)
        {
            return profiles == null
                ? Array.Empty<FilterArea>()
                : profiles.SelectMany(GetCrosslineFromProfile);
        }

        private static IEnumerable<FilterArea> GetCrosslineFromProfile(AnalyticsProfile profile)
        {
            if (profile == null)
            {
                yield break;
            }

            // Triggers must be non-null; only a null profile is skipped.
            foreach (var trigger in profile.Triggers)
            {
                if (string.Equals(trigger.Type, DoubleLineCrossing, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(trigger.Type, SingleLineCrossing, StringComparison.OrdinalIgnoreCase))
                {
                    // Type is matched ignoring case, so "CrossLine" gives SingleCrossline and any
                    // casing of multiplelinecrossline gives DoubleCrossline. The profile's Uid and
                    // Name become the area's id and name.
                    yield return GetCrosslineFilterData(trigger.Data, profile.Uid, profile.Name,
                        string.Equals(trigger.Type, SingleLineCrossing, StringComparison.OrdinalIgnoreCase)
                            ? FilterAreaSubType.SingleCrossline
                            : FilterAreaSubType.DoubleCrossline
                    );
                }
            }
        }

        private static FilterArea GetIncludeAreaFromProfile(AnalyticsProfile profile)
        {
            if (profile == null)
            {
                return null;
            }

            foreach (var trigger in profile.Triggers)
            {
                if (!string.Equals(trigger.Type, IncludeArea, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var area = GetPolygonFromFilterData(trigger.Data, profile.Uid, profile.Name, FilterAreaType.Include);

                // All returns true for an empty point list, so an include trigger without
                // coordinates is skipped too, and the loop moves on to the profile's next include
                // trigger.
                if (area.Points.All(p => p.X == 0 && p.Y == 0))
                {
                    // Ignore area with all points at (0, 0). This is how the TELVONEX Radar Management Service
                    // describes "hidden" include areas in the configuration.
                    continue;
                }

                // The first include trigger with a nonzero point wins, and later include triggers
                // in the same profile are ignored.
                return area;
            }

            return null;
        }

        private static FilterArea GetCrosslineFilterData(JToken data, int id, string name, FilterAreaSubType filterAreaSubType)
        {
            var filterArea = new FilterArea(id, name, FilterAreaType.Crossline)
            {
                SubType = filterAreaSubType
            };
            // i counts top-level items of data and advances even for skipped items. For a double
            // crossline such as [[[0,0],[1,1]],[[2,2],[3,3]]], the points of each inner line share
            // its index, giving 0,0,1,1. For a single crossline such as [[0,0],[5,5]], each pair
            // gets its own position, giving 0,1.
            var i = 0;
            foreach (var item in data.AsJEnumerable())
            {
                switch (filterAreaSubType)
                {
                    case FilterAreaSubType.None:
                        break;

                    case FilterAreaSubType.DoubleCrossline:

                        switch (item.Type)
                        {
                            case JTokenType.Array:

                                foreach (var item2 in item)
                                {
                                    // Entries that are not exactly two elements long, and
                                    // top-level items that are not arrays, add no point.
                                    if (item2.Count() == ArraySizeForCoordinates)
                                    {
                                        filterArea.AddPoint(item2[0].Value<float>(), item2[1].Value<float>(), i);
                                    }
                                }
                                break;
                        }

                        break;

                    case FilterAreaSubType.SingleCrossline:

                        if (item.Count() == ArraySizeForCoordinates)
                        {
                            filterArea.AddPoint(item[0].Value<float>(), item[1].Value<float>(), i);
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(filterAreaSubType), filterAreaSubType, null);
                }

                i++;
            }

            return filterArea;
        }

        private static FilterArea GetPolygonFromFilterData(JToken data, int id, string name, FilterAreaType type)
        {
            var filterArea = new FilterArea(id, name, type);
            foreach (var item in data.AsJEnumerable())
            {
                // Each item must be an array with at least two elements. Extra elements are
                // ignored, and every point keeps Index -1.
                filterArea.AddPoint(item[0].Value<float>(), item[1].Value<float>());
            }

            return filterArea;
        }
    }
}
