/*
 * Drives one camera's PTZ over HTTP through the control URL that the tracker unit service builds
 * for the tracker unit. Each command appends a query string to that URL and sends it without
 * waiting. The outcome arrives later in a continuation, which fills LastCommandError and raises
 * OnCommandError. Reading Pan, Tilt or Zoom makes a blocking position query every time and caches
 * the parsed values in fields. Credentials come from the device service and use the operator
 * account when one is set.
 */
using System;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Tracking;
using Telvonex.LoggerRegistryConfig;

namespace Telvonex.RadarTracker.Ptz
{
  public class PtzControl : IPtzControl
  {
    /// <summary>
    /// Replies are split on CR and LF. RemoveEmptyEntries drops the empty pieces that a CRLF pair
    /// leaves between lines.
    /// </summary>
    private static readonly char[]     SplitParameters = new[] { '\r', '\n' };
    private readonly        IDeviceService deviceService;
    private readonly        ITrackerUnitService trackerUnitService;
    private                 double     ptzPan;
    private                 double     ptzTilt;
    private                 double     ptzZoom;

    public PtzControl(TrackerUnit trackerUnit)
    {
      TrackerUnit    = trackerUnit;
      deviceService = new DeviceService();
      trackerUnitService = new TrackerUnitService();
      UseRootAccount = false;
    }

    public event EventHandler OnCommandError;

    public string LastCommandError { get; private set; }

    /// <summary>
    /// Each read sends its own request, so reading all three axes costs three round trips, and the
    /// values may come from different moments.
    /// </summary>
    public double Pan
    {
      get
      {
        UpdatePtzCoordinates();
        return ptzPan;
      }
    }

    public double Tilt
    {
      get
      {
        UpdatePtzCoordinates();
        return ptzTilt;
      }
    }

    public double Zoom
    {
      get
      {
        UpdatePtzCoordinates();
        return ptzZoom;
      }
    }

    // If the ForceHttps flag is used and this flag is false the logged in user must have access to HTTPS
    private bool UseRootAccount { get; }

    private TrackerUnit TrackerUnit { get; }

    public void SetPtzPosition(double pan, double tilt, int zoom)
    {
      // Invariant culture keeps the decimal point a dot whatever the locale, so the camera gets
      // pan=12.5 and never pan=12,5.
      SendPtzCommand(string.Format(CultureInfo.InvariantCulture, "?pan={0}&tilt={1}&zoom={2}", pan, tilt, zoom));
    }

    public void SetPtzPosition(double pan, double tilt, double fov, PtzInfo ptzInfo)
    {
      // The field of view is converted to the camera's 0 to 9999 zoom scale before sending.
      var zoom = FieldOfViewToZoom(fov, ptzInfo);
      SendPtzCommand(string.Format(CultureInfo.InvariantCulture, "?pan={0}&tilt={1}&zoom={2}", pan, tilt, zoom));
    }

    public void SetZoom(int zoom)
    {
      SendPtzCommand(string.Format(CultureInfo.InvariantCulture, "?zoom={0}", zoom));
    }

    public void GoHome()
    {
      SendPtzCommand("?move=home");
    }

    /// <summary>
    ///   Moves PTZ to the specified image pixel position.
    /// </summary>
    /// <param name="pixelX">X-coordinate within the image. Range 0 - imagewidth.</param>
    /// <param name="pixelY">Y-coordinate within the image. Range 0 - imageheight.</param>
    /// <param name="width">Image/frame width.</param>
    /// <param name="height">Image/frame height.</param>
    public void SetRelativePtz(int pixelX, int pixelY, int width, int height)
    {
      var query = string.Format(
        CultureInfo.InvariantCulture,
        "?center={0},{1}&imagewidth={2}&imageheight={3}",
        pixelX,
        pixelY,
        width,
        height);
      SendPtzCommand(query);
    }

    /// <summary>
    ///   Calculate Zoom value.
    /// </summary>
    /// <param name="fieldOfView"> field of view to calculate. </param>
    /// <param name="ptzInfo"> ptz info data. </param>
    /// <returns></returns>
    private static int FieldOfViewToZoom(double fieldOfView, PtzInfo ptzInfo)
    {
      // Without a maximum field of view the mapping can't be formed, so zoom 0 is returned.
      if (ptzInfo.MaxFieldOfView == 0)
        return 0;

      // A field of view outside the camera's range is clamped to it, which keeps zoom within 0 to
      // 9999.
      fieldOfView = Math.Min(Math.Max(fieldOfView, ptzInfo.MinFieldOfView), ptzInfo.MaxFieldOfView);
      var zoomFactor = (ptzInfo.MaxFieldOfView / ptzInfo.MinFieldOfView) - 1;
      // Zoom grows linearly with the magnification MaxFieldOfView / fov. With max 60 and min 3,
      // zoomFactor is 19: fov 60 gives 0, fov 3 gives 9999, and fov 6 gives (10 − 1) × 9999 / 19 =
      // 4736 after truncation.
      return (int)(((ptzInfo.MaxFieldOfView / fieldOfView) - 1) * 9999 / zoomFactor);
    }


    /// <summary>
    /// The download blocks the caller. Axes missing from the reply keep their previous cached
    /// value, and a value that float.Parse can't read throws FormatException out of the property
    /// getter.
    /// </summary>
    private void UpdatePtzCoordinates()
    {
      using var webClient = new WebClient();
      webClient.Credentials = GetCredentials();

      var controlUrl = trackerUnitService.GetPtzControlUrl(TrackerUnit).AbsoluteUri;
      controlUrl += "?query=position";
      var positions = webClient.DownloadString(controlUrl);
      var parameters = positions.Split(SplitParameters, StringSplitOptions.RemoveEmptyEntries);

      foreach (var result in parameters)
        if (result.StartsWith("pan=", StringComparison.InvariantCultureIgnoreCase))
        {
          // Values are parsed as float, so they carry single precision before being widened to
          // double.
          ptzPan = float.Parse(result.Substring(4), CultureInfo.InvariantCulture);
        }
        else if (result.StartsWith("tilt=", StringComparison.InvariantCultureIgnoreCase))
        {
          ptzTilt = float.Parse(result.Substring(5), CultureInfo.InvariantCulture);
        }
        else if (result.StartsWith("zoom=", StringComparison.InvariantCultureIgnoreCase))
        {
          ptzZoom = float.Parse(result.Substring(5), CultureInfo.InvariantCulture);
        }
        else
        {
          // Parameter unknown, break and take what we found so far
          break;
        }
    }

    private void SendPtzCommand(string query)
    {
      var ptzControlUri = trackerUnitService.GetPtzControlUrl(TrackerUnit).AbsoluteUri + query;
      var webClient = new WebClient();
      webClient.Credentials = GetCredentials();

      Log.Debug("{0}", ptzControlUri);
      // The request is not awaited. FromCurrentSynchronizationContext runs the continuation on the
      // caller's context, so the caller must have one, such as a UI thread; otherwise it throws
      // InvalidOperationException.
      webClient.DownloadStringTaskAsync(new Uri(ptzControlUri))
        .ContinueWith(t =>
        {
          // The client is disposed in the continuation because the method returns before the
          // download ends.
          webClient.Dispose();
          if (t.IsFaulted)
          {
            Log.Error("SendPtzCommand exception", t.Exception?.InnerException);
            var ex = t.Exception?.InnerException ?? t.Exception ?? new Exception("Unknown exception");

            // The friendly text replaces the raw message only in the HTTPS access case below. In
            // every other case the inner exception's message is kept.
            LastCommandError = IsViewerHttpsAccessProblem(ex)
                                 ? "Access denied. Make sure the viewer account also has HTTPS access!"
                                 : t.Exception?.InnerException?.Message;

            OnCommandError?.Invoke(this, EventArgs.Empty);
          }
          else if (!string.IsNullOrWhiteSpace(t.Result))
          {
            // A successful reply with a non-blank body is treated as error text from the camera.
            // An empty body counts as success.
            LastCommandError = t.Result;
            OnCommandError?.Invoke(this, EventArgs.Empty);
          }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    private ICredentials GetCredentials()
    {
      // UseRootAccount is set to false in the constructor and never changed, so the operator
      // account is used whenever one is set. Otherwise the device's default credentials are used.
      return TrackerUnit.OperatorAccount != null && !UseRootAccount ? deviceService.GetCredentials(TrackerUnit.Device, TrackerUnit.OperatorAccount) : deviceService.GetCredentials(TrackerUnit.Device);
    }

    private bool IsViewerHttpsAccessProblem(Exception ex)
    {
      // The checks narrow down to one case: a 401 protocol error while the operator account is
      // used on a device that forces HTTPS. Anything else returns false.
      if (!TrackerUnit.Device.SecurityOptions.HasFlag(SecurityFlags.ForceHttps)) return false;
      if (TrackerUnit.OperatorAccount == null || UseRootAccount) return false;
      if (!(ex is WebException webEx)) return false;
      if (webEx.Status != WebExceptionStatus.ProtocolError) return false;
      return ((HttpWebResponse)webEx.Response).StatusCode == HttpStatusCode.Unauthorized;
    }
  }
}
