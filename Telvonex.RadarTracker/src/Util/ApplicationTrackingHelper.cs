/*
 * Sets up usage tracking with one of two keys, chosen by the user's domain name prefix.
 */
using System;
using System.Net;
using System.Reflection;
using Telvonex.ApplicationTracking;

namespace Telvonex.RadarTracker.Util
{
  public static class ApplicationTrackingHelper
  {
    public static void Init()
    {
      var key = Environment.UserDomainName.StartsWith("CORPDOMAIN", StringComparison.OrdinalIgnoreCase)
        ? "<TRACKING-KEY-DOMAIN>"
        : "<TRACKING-KEY-DEFAULT>";
      // Enabled is set before Init, and a missing setting counts as disabled.
      TrackerFactory.Enabled = Configuration.UserSettings.Parameters.UsageDataCollectionEnabled ?? false;
      TrackerFactory.Init(key, null, Configuration.UserSettings.Parameters.InstallationId.ToString(),
        Assembly.GetExecutingAssembly(), WebRequest.GetSystemWebProxy());
    }
  }
}
