using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using Telvonex.RadarTracker.Network;
using Newtonsoft.Json;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.Radar.Image
{
    /// <summary>
    /// All calls are asynchronous. Positions are given as normalized image points, and calibration
    /// points pair such a point with a polar coordinate.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API")]
    public interface IRadarImageService
    {
        /// <summary>
        /// Gets latest calibration state
        /// </summary>        
        Task<CalibrationState> GetCalibrationStateAsync(Device device);

        /// <summary>
        /// Gets the image size in meters perspective for both dimensions
        /// </summary>        
        Task<double> GetImageMetricSizeAsync(Device device);

        /// <summary>
        /// Uploads image file
        /// </summary>        
        Task UploadRadarImageAsync(Device device, string imageLocation);
        
        /// <summary>
        /// Sets the corresponding radar screen map position based on a given image normalized point
        /// </summary>        
        Task SetManualRadarPositionAsync(Device device, NormalizedPoint point);

        /// <summary>
        /// Sets the corresponding four points
        /// </summary>        
        Task SetManualCalibrationPointAsync(Device device, NormalizedPoint point, PolarCoordinate coordinate);
    }

    /// <summary>
    /// Represents the calibration state.
    /// </summary>
    public enum CalibrationState
    {
        /// <remarks/>
        [JsonProperty("Reset")]
        Reset,
        /// <remarks/>
        [System.Runtime.Serialization.EnumMember(Value = "Image_Uploaded")]
        ImageUploaded,
        /// <remarks/>
        [JsonProperty("Tracking")]
        Tracking,
        /// <remarks/>
        [JsonProperty("Successful")]
        Successful,
        /// <remarks/>
        [JsonProperty("Calibrated")]
        Calibrated
    }
}
