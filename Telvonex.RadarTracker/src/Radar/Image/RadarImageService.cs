/*
 * Talks to a network radar device over HTTP POST to read its calibration state and image metric
 * size, upload a background image, and set a manual radar position and calibration points. Each
 * public method runs its blocking work on a long-running task. The task builds a JSON body, or a
 * multipart body for uploads, and posts it to the current path. If the device answers not found,
 * it posts once more to the deprecated path. It then deserializes the reply and throws
 * RadarImageException if the reply holds an error. The calls share only the REST client.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.RadarTracker.Network;
    using Telvonex.RadarTracker.Tracking;
    using Newtonsoft.Json;

    public class RadarImageService : IRadarImageService
    {
        /// <summary>
        /// Separates parts of the upload body. The Content-Type header names it as is, while the
        /// body lines prefix it with "--" as multipart/form-data requires.
        /// </summary>
        private const string MultipartBoundary = "---------------------------eastindia";
        /// <summary>
        /// Current path of the JSON command endpoint. Each JSON call tries it first and uses the
        /// deprecated path only after a NotFoundException.
        /// </summary>
        private const string RadarImageCgi = "/telvonex-cgi/radar/radarimage.cgi";
        private const string RadarImageCgiDeprecated = "/local/telvonex-rmd/radarimage.fcgi";
        /// <summary>
        /// Upload endpoints follow the same current-then-deprecated order as the command endpoints.
        /// </summary>
        private const string ImageUploadCgi = "/telvonex-cgi/radar/uploadradarimage.cgi";
        private const string ImageUploadCgiDeprecated = "/local/telvonex-rmd/uploadradarimage.fcgi";
        /// <summary>
        /// Maps a file extension, dot included, to the part's Content-Type. The comparer makes
        /// ".PNG" match ".png".
        /// </summary>
        private static readonly IDictionary<string, string> MimeMappings = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {
            { ".jpe", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".jpg", "image/jpeg" },
            { ".png", "image/png" },
            { ".bmp", "image/bmp" }
        };

        /// <summary>
        /// One REST client per service instance, used by every call below.
        /// </summary>
        private readonly IRestApi restApi = new DeviceService();

        public Task<CalibrationState> GetCalibrationStateAsync(Network.Device device)
        {
            // LongRunning asks the scheduler for a dedicated thread for the blocking HTTP call.
            // CancellationToken.None means the work cannot be cancelled once started.
            return Task<CalibrationState>.Factory.StartNew(() =>
                {
                    var request = new BaseRequest("getCalibrationState");
                    byte[] postData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request));

                    string responseString;
                    try
                    {
                        // Only a NotFoundException triggers the second attempt. Any other failure,
                        // or a second not-found from the deprecated path, faults the returned
                        // task.
                        responseString = restApi.CallPostMethod(device, RadarImageCgi, postData);
                    }
                    catch (NotFoundException)
                    {
                        responseString = restApi.CallPostMethod(device, RadarImageCgiDeprecated, postData);
                    }

                    // The error is checked before Data is read, so a device error surfaces as
                    // RadarImageException rather than as a missing value.
                    var response = JsonConvert.DeserializeObject<GetCalibrationStateResponse>(responseString);
                    response.ThrowOnError();

                    return response.Data.Value;
                }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public Task<double> GetImageMetricSizeAsync(Network.Device device)
        {
            // Same post, fallback and error check as GetCalibrationStateAsync, returning the
            // metric size as a double.
            return Task<double>.Factory.StartNew(() =>
                {
                    var request = new BaseRequest("getImageMetricSize");
                    byte[] postData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request));

                    string responseString;
                    try
                    {
                        responseString = restApi.CallPostMethod(device, RadarImageCgi, postData);
                    }
                    catch (NotFoundException)
                    {
                        responseString = restApi.CallPostMethod(device, RadarImageCgiDeprecated, postData);
                    }

                    var response = JsonConvert.DeserializeObject<GetImageMetricSizeResponse>(responseString);
                    response.ThrowOnError();

                    return response.Data.Value;
                }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public Task UploadRadarImageAsync(Network.Device device, string imageLocation)
        {
            return Task.Factory.StartNew(() =>
                {
                    // The body is built before any request, so a missing file or an unlisted
                    // extension faults the task without contacting the device.
                    byte[] postData = GetImagePostData(imageLocation);

                    string responseString;
                    try
                    {
                        // The content type names the same boundary that GetImagePostData writes
                        // into the body, so both must change together.
                        responseString = restApi.CallPostMethod(
                            device,
                            ImageUploadCgi,
                            postData,
                            contentType: $"multipart/form-data; boundary={MultipartBoundary}");
                    }
                    catch (NotFoundException)
                    {
                        responseString = restApi.CallPostMethod(
                            device,
                            ImageUploadCgiDeprecated,
                            postData,
                            contentType: $"multipart/form-data; boundary={MultipartBoundary}");
                    }

                    // The upload reply carries no data, so only its error field matters.
                    var response = JsonConvert.DeserializeObject<BaseResponse>(responseString);
                    response.ThrowOnError();
                }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public Task SetManualRadarPositionAsync(Network.Device device, NormalizedPoint point)
        {
            return Task.Factory.StartNew(() =>
                {
                    // Serializes as the base fields with method "setManualRadarPosition" plus a
                    // params object holding x_pos and y_pos.
                    var request = new SetManualRadarPositionRequest(point);
                    byte[] postData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request));

                    string responseString;
                    try
                    {
                        responseString = restApi.CallPostMethod(device, RadarImageCgi, postData);
                    }
                    catch (NotFoundException)
                    {
                        responseString = restApi.CallPostMethod(device, RadarImageCgiDeprecated, postData);
                    }

                    var response = JsonConvert.DeserializeObject<BaseResponse>(responseString);
                    response.ThrowOnError();
                }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public Task SetManualCalibrationPointAsync(Network.Device device, NormalizedPoint point, PolarCoordinate coordinate)
        {
            return Task.Factory.StartNew(() =>
                {
                    // Sends the image point and its polar coordinate together as one calibration
                    // pair under params.
                    var request = new SetManualCalibrationPointRequest(point, coordinate);
                    byte[] postData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request));

                    string responseString;
                    try
                    {
                        responseString = restApi.CallPostMethod(device, RadarImageCgi, postData);
                    }
                    catch (NotFoundException)
                    {
                        responseString = restApi.CallPostMethod(device, RadarImageCgiDeprecated, postData);
                    }

                    var response = JsonConvert.DeserializeObject<BaseResponse>(responseString);
                    response.ThrowOnError();
                }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        /// <summary>
        /// Builds a single-part multipart/form-data body in memory. It writes a boundary line, the
        /// part headers, a blank line, the raw file bytes, then the closing boundary.
        /// </summary>
        private static byte[] GetImagePostData(string imageLocation)
        {
            using (var memoryStream = new MemoryStream())
            using (var writer = new BinaryWriter(memoryStream))
            {
                // Path.GetExtension keeps the dot, so "C:\maps\site.JPG" gives ".JPG" and then
                // image/jpeg. An extension not in the table, or none at all, throws
                // KeyNotFoundException from the indexer.
                string mimeType = MimeMappings[Path.GetExtension(imageLocation)];

                writer.Write(Encoding.UTF8.GetBytes($"--{MultipartBoundary}\r\n"));
                // The form field is always named "file" and carries only the file name, without
                // its folder.
                writer.Write(Encoding.UTF8.GetBytes("Content-Disposition: form-data; name=\"file\"; filename=\"" + Path.GetFileName(imageLocation) + "\"\r\n"));
                // The empty line after the headers ends them, and the file bytes follow at once.
                writer.Write(Encoding.UTF8.GetBytes($"Content-Type: {mimeType}\r\n\r\n"));
                // The whole file is read into memory, so the body is the file size plus a few
                // header lines.
                writer.Write(File.ReadAllBytes(imageLocation));
                // The leading CRLF ends the file data, and the trailing "--" marks this as the
                // last part.
                writer.Write(Encoding.UTF8.GetBytes($"\r\n--{MultipartBoundary}--\r\n"));
                // BinaryWriter writes byte arrays without a length prefix, so the returned copy
                // holds exactly the bytes written above.
                return memoryStream.ToArray();
            }
        }
    }
}
