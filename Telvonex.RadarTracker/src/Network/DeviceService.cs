/*
 * Talks to a network camera over its HTTP CGI interface. It builds request URIs from a Device's
 * host, ports and security flags, attaches credentials unprotected from the stored strings, sends
 * GET or POST requests through HttpWebRequest, and turns transport and HTTP failures into domain
 * exceptions. LoadDeviceInfo, DownloadDeviceViews and ReadParameters parse the key=value text that
 * the param CGI returns, while the account and JSON calls use other CGI paths.
 * CertificateValidationService and UnsafeHeaderService hold settings for the whole process. The
 * constructor turns on lenient header parsing, and the certificate callback records the policy
 * errors that DownloadStringCore puts into TrustException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Enums;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Properties;
using Telvonex.RadarTracker.Service.Communication;
using Telvonex.RadarTracker.Util;
using Telvonex.RadarTracker.Video;
using Newtonsoft.Json;
using Resource = Telvonex.RadarTracker.Properties.Resource;

namespace Telvonex.RadarTracker.Network
{
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API")]
    public class DeviceService : IDeviceService, IRestApi
    {
        /// <summary>
        /// Path of the JSON endpoint that GetSupportedApiVersionAsync posts to.
        /// </summary>
        private const string ApiVersionCgi = "/telvonex-cgi/ptz-autotracking/viewer.cgi";

        /// <summary>
        /// These scheme keys register credentials in the CredentialCache in GetCredentials, and
        /// DownloadString looks them up again with the same keys, so the two places must stay in
        /// step.
        /// </summary>
        private const string DigestAuthenticationType = "DIGEST";
        private const string BasicAuthenticationType = "BASIC";
        /// <summary>
        /// Captures the message of an error reply: a body containing "&gt;Error: user exists&lt;"
        /// yields "user exists". The pwdgrp calls treat any match as a failure, even after a
        /// successful HTTP response.
        /// </summary>
        private readonly Regex errorResponseRegex = new Regex(">Error:\\s([^<]+)<");

        /// <summary>
        /// Turns on lenient response header parsing for the whole process each time an instance is
        /// created.
        /// </summary>
        public DeviceService()
        {
            UnsafeHeaderService.Start();
        }

        /// <summary>
        /// Uses the device's own stored admin user and password. GetCredentials(device, null) also
        /// ends up here.
        /// </summary>
        public ICredentials GetCredentials(Device device)
        {
            return GetCredentials(device, new UserAccount(AccountType.Admin, device.EncUser, device.EncPass));
        }

        /// <summary>
        /// Builds a CredentialCache with Basic and Digest for the device's HTTPS origin. Unless
        /// ForceHttps is set, it also adds the HTTP origin, where Basic is left out under
        /// ForceDigest. Example: ForceDigest without ForceHttps gives https Basic, https Digest and
        /// http Digest.
        /// </summary>
        [SuppressMessage(
            "ReSharper",
            "HeuristicUnreachableCode",
            Justification = "Legacy code, Debug.Assert kept in order to not break anything")]
        public ICredentials GetCredentials(Device device, UserAccount userAccount)
        {
            // The fallback builds a non-null admin account, so this recursion goes only one level
            // deep.
            if (userAccount == null)
            {
                return GetCredentials(device);
            }

            // If either protected value is null, both stay empty, and the credential has an empty
            // user name and password.
            var user = string.Empty;
            var pass = string.Empty;

            if (userAccount.EncUser != null && userAccount.EncPass != null)
            {
                // LoadDeviceInfo catches a CryptographicException raised here and clears the
                // stored credentials.
                user = StringProtector.Unprotect(userAccount.EncUser);
                pass = StringProtector.Unprotect(userAccount.EncPass);
            }

            var credentialCache = new CredentialCache();
            var networkCredential = new NetworkCredential(user, pass);

            // The cache matches by URI prefix, so an entry keyed on scheme, host and port covers
            // every path that DownloadString requests on that origin.
            var httpsBuilder = new UriBuilder
            {
                Host = device.Host,
                Scheme = "https://",
                Port = device.HttpsPort
            };

            credentialCache.Add(httpsBuilder.Uri, BasicAuthenticationType, networkCredential);
            credentialCache.Add(httpsBuilder.Uri, DigestAuthenticationType, networkCredential);

            // ForceHttps also makes GetUriBuilder use HTTPS for every request, so no HTTP entries
            // are needed.
            if (device.SecurityOptions.HasFlag(SecurityFlags.ForceHttps))
            {
                return credentialCache;
            }

            var httpBuilder = new UriBuilder
            {
                Host = device.Host,
                Scheme = "http://",
                Port = device.HttpPort
            };

            credentialCache.Add(httpBuilder.Uri, DigestAuthenticationType, networkCredential);
            // In this mode plain HTTP never gets a Basic entry.
            if (device.SecurityOptions.HasFlag(SecurityFlags.ForceDigest))
            {
                return credentialCache;
            }

            credentialCache.Add(httpBuilder.Uri, BasicAuthenticationType, networkCredential);
            return credentialCache;
        }

        /// <summary>
        /// Overwrites the protected user name and password on the given instance and returns that
        /// same instance.
        /// </summary>
        public Device UpdateCredentials(Device device, string userName, string password)
        {
            device.EncUser = StringProtector.Protect(userName);
            device.EncPass = StringProtector.Protect(password);
            return device;
        }

        /// <summary>
        /// Fetches serial number, API version, firmware, source counts, view count and resolutions
        /// in one admin list request, then copies the parsed values onto the device. A missing key
        /// leaves that value at 0 or empty, and properties not set at the end are untouched.
        /// </summary>
        public Device LoadDeviceInfo(Device device)
        {
            var vapixVersion = 0;
            var firmwareVersion = string.Empty;
            var numVideoSources = 0;
            var numAudioSources = 0;
            var numViews = 0;
            // Starts from the stored serial number and model, so they are kept when the reply
            // lacks them.
            var serialNumber = device.SerialNumber;
            var model = device.Model;
            var videoResolutions = new List<VideoResolution>();

            ICredentials credentials;
            // If the stored credentials can't be unprotected, they are overwritten with protected
            // nulls and rebuilt, so the request still goes out instead of failing here.
            try
            {
                credentials = GetCredentials(device);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                device = UpdateCredentials(device, null, null);
                credentials = GetCredentials(device);
            }

            // Comma-separated groups for a single list action. Brand.ProdNbr is requested only
            // while no model is known.
            var paramGroups = "Properties.System.SerialNumber";
            paramGroups += ",Properties.API.HTTP.Version";
            paramGroups += ",Properties.Firmware.Version";
            paramGroups += ",ImageSource.NbrOfSources";
            paramGroups += ",AudioSource.NbrOfSources";
            paramGroups += ",Network.HostName";
            paramGroups += ",Properties.Image.NbrOfViews";
            paramGroups += ",Properties.Image.Resolution";
            if (string.IsNullOrEmpty(model))
            {
                paramGroups += ",Brand.ProdNbr";
            }

            // Passing true sends this to the admin param path and never adds the anonymous user
            // group.
            var parameters = DownloadString(GetListParamCgiUrl(device, true, paramGroups), credentials, device.SecurityOptions, CancellationToken.None);

            // The host name acts as the access probe: a reply without it counts as insufficient
            // rights, even if other keys came back.
            if (!Regex.Match(parameters, "Network.HostName=(.*)").Success)
            {
                throw new InsufficientRightsException();
            }

            // "(.+)" stops at a line feed, so each capture is the rest of that line, including any
            // carriage return before it.
            var result = Regex.Match(parameters, "Properties.System.SerialNumber=(.+)");
            if (result.Success)
            {
                // A known serial number must match the one reported; an unknown one is taken from
                // the reply.
                if (!string.IsNullOrEmpty(device.SerialNumber))
                {
                    if (result.Groups[1].Value != device.SerialNumber)
                    {
                        throw new SerialNumberMismatchException(Resource.ErrorSerialNumberMismatch) { ReceivedSerialNumber = result.Groups[1].Value };
                    }
                }
                else
                {
                    serialNumber = result.Groups[1].Value;
                }
            }

            // Only VapixVersions.Vapix2 and Vapix3 are accepted. If the key is missing, the
            // version stays 0 and no error is raised.
            result = Regex.Match(parameters, "Properties.API.HTTP.Version=([0-9]+)");
            if (result.Success)
            {
                // The pattern allows only digits, but a value larger than int can hold makes
                // int.Parse throw OverflowException.
                vapixVersion = int.Parse(result.Groups[1].Value, CultureInfo.InvariantCulture);
                if (vapixVersion != VapixVersions.Vapix2 && vapixVersion != VapixVersions.Vapix3)
                {
                    throw new NotSupportedException($"Unsupported VAPIX version ({vapixVersion}).");
                }
            }

            result = Regex.Match(parameters, "Properties.Firmware.Version=(.+)");
            if (result.Success)
            {
                firmwareVersion = result.Groups[1].Value;
            }

            result = Regex.Match(parameters, "ImageSource.NbrOfSources=([0-9]+)");
            if (result.Success)
            {
                numVideoSources = int.Parse(result.Groups[1].Value, CultureInfo.InvariantCulture);
            }

            result = Regex.Match(parameters, "AudioSource.NbrOfSources=([0-9]+)");
            if (result.Success)
            {
                numAudioSources = int.Parse(result.Groups[1].Value, CultureInfo.InvariantCulture);
            }

            result = Regex.Match(parameters, "Properties.Image.NbrOfViews=([0-9]+)");
            if (result.Success)
            {
                numViews = int.Parse(result.Groups[1].Value, CultureInfo.InvariantCulture);
            }

            if (string.IsNullOrEmpty(model))
            {
                result = Regex.Match(parameters, "Brand.ProdNbr=(.+)");
                if (result.Success)
                {
                    model = result.Groups[1].Value;
                }
            }

            result = Regex.Match(parameters, "Properties.Image.Resolution=(.+)");
            if (result.Success)
            {
                // Every WxH pair on the line becomes a resolution: "1920x1080,1280x720,640x480"
                // gives three entries.
                foreach (Match match in Regex.Matches(result.Groups[1].Value, "([0-9]+)x([0-9]+)"))
                {
                    int width = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
                    int height = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
                    var resolution = new VideoResolution(width, height);
                    videoResolutions.Add(resolution);
                }

                // Negating the comparison sorts by height, largest first. List.Sort is not stable,
                // so entries of equal height keep no fixed order.
                videoResolutions.Sort((res1, res2) => -res1.Height.CompareTo(res2.Height));
            }

            // Everything is written back together after all checks pass, so an exception above
            // leaves these properties as they were.
            device.SerialNumber = serialNumber;
            device.Model = model;
            device.VapixVersion = vapixVersion;
            device.FirmwareVersion = firmwareVersion;
            device.NumVideoSources = numVideoSources;
            device.NumAudioSources = numAudioSources;
            device.NumViews = numViews;
            device.VideoResolutionList = videoResolutions;
            return device;
        }

        /// <summary>
        /// Probes Image.I0 up to Image.I{NumViews-1} in the reply and returns the enabled views.
        /// NumViews comes from LoadDeviceInfo, so a NumViews of 0 gives an empty list.
        /// </summary>
        public IList<DeviceView> DownloadDeviceViews(Device device)
        {
            var views = new List<DeviceView>();

            string parameters = DownloadString(
                GetListParamCgiUrl(device, false, "Image.*.Enabled,Image.*.Name"),
                GetCredentials(device),
                device.SecurityOptions,
                CancellationToken.None);

            for (var i = 0; i < device.NumViews; i++)
            {
                string enabledKey = string.Format(
                    CultureInfo.InvariantCulture,
                    "Image.I{0}.Enabled=(.+)",
                    i);

                string nameKey = string.Format(
                    CultureInfo.InvariantCulture,
                    "Image.I{0}.Name=(.+)",
                    i);

                Match enabledMatch = Regex.Match(parameters, enabledKey);

                // Only the exact value "yes" counts, so a trailing carriage return or a different
                // case skips the view. An enabled view whose name key is missing is also skipped.
                if (enabledMatch.Success && enabledMatch.Groups[1].Value == "yes")
                {
                    Match nameMatch = Regex.Match(parameters, nameKey);
                    if (nameMatch.Success)
                    {
                        // Views are one-based: I0 becomes video port 1.
                        views.Add(new DeviceView(i + 1, nameMatch.Groups[1].Value));
                    }
                }
            }

            return views;
        }

        /// <summary>
        /// Turns a list reply into a map. A filter starting with "root." keeps keys whole;
        /// otherwise every "root." in a key is removed, so "root.Image.I0.Name=Front" becomes the
        /// key "Image.I0.Name".
        /// </summary>
        public IDictionary<string, string> ReadParameters(Device device, string groupFilter, CancellationToken ct = default, UserAccount userAccount = null)
        {
            bool asFullKeyValues = groupFilter.StartsWith("root.", StringComparison.OrdinalIgnoreCase);
            var parameterMap = new Dictionary<string, string>();

            var parameters = DownloadString(
                GetListParamCgiUrl(device, false, groupFilter),
                GetCredentials(device, userAccount),
                device.SecurityOptions, ct);

            // Lines are split on line feeds only, so a carriage return stays at the end of the
            // value.
            foreach (var line in parameters.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var items = line.Split('=');
                // A line with no "=" or more than one is dropped, so a value that itself contains
                // "=" never reaches the map.
                if (items.Length != 2)
                {
                    continue;
                }

                if (asFullKeyValues)
                {
                    // Dictionary.Add throws ArgumentException if the reply repeats a key.
                    parameterMap.Add(items[0], items[1]);
                }
                else
                {
                    var key = items[0].Replace("root.", string.Empty);
                    parameterMap.Add(key, items[1]);
                }
            }

            return parameterMap;
        }

        public bool WriteParameters(
            Device device,
            Dictionary<string, string> parameters,
            CancellationToken ct = default)
        {
            // Values are escaped and keys are not. Success means the body is exactly "OK", so any
            // extra character, such as a line ending, returns false.
            var result = DownloadString(GetUpdateParamCgiUrl(device, false, parameters), GetCredentials(device), device.SecurityOptions, ct);
            return result == "OK";
        }

        /// <summary>
        /// Removes any existing user of that name, ignoring account errors, then adds it with
        /// groups chosen by type. On success it returns the account with its user name and password
        /// protected.
        /// </summary>
        public UserAccount InstallUserAccount(
            Device device,
            AccountType type,
            string user,
            string password)
        {
            try
            {
                RemoveUserAccount(device, user);
            }
            catch (UserAccountException)
            {
                // Remove user, do not care if removing user failed.
            }

            var uriBuilder = GetUriBuilder(device);
            string groups;
            // Admin, and any type not listed, gets every group: "viewer:operator:admin:ptz".
            switch (type)
            {
                case AccountType.Operator:
                    groups = "operator";
                    break;
                case AccountType.OperatorPtz:
                    groups = "operator:ptz";
                    break;
                case AccountType.Viewer:
                    groups = "viewer";
                    break;
                case AccountType.ViewerPtz:
                    groups = "viewer:ptz";
                    break;
                default:
                    groups = "viewer:operator:admin:ptz";
                    break;
            }

            uriBuilder.Path = "/telvonex-cgi/pwdgrp.cgi";
            // User and password are escaped; the group string comes only from the switch above.
            uriBuilder.Query = string.Format(
                CultureInfo.InvariantCulture,
                "action=add&user={0}&pwd={1}&grp=users&sgrp={2}",
                Uri.EscapeDataString(user),
                Uri.EscapeDataString(password),
                groups);

            var result = DownloadString(uriBuilder.Uri, GetCredentials(device), device.SecurityOptions, CancellationToken.None);
            // An error marker in the body aborts with its message, even though the HTTP call
            // succeeded.
            var errorMatch = errorResponseRegex.Match(result);

            if (errorMatch.Success)
            {
                throw new UserAccountException(errorMatch.Groups[1].Value);
            }

            return new UserAccount(type, StringProtector.Protect(user), StringProtector.Protect(password));
        }

        /// <summary>
        /// Runs the blocking POST on the thread pool with a fixed getSupportedVersions request and
        /// returns the envelope's Data. It uses the caller's credential directly, not the device's
        /// stored account. The token both cancels a task that has not started and aborts the
        /// request.
        /// </summary>
        public Task<GetSupportedVersionsResponse> GetSupportedApiVersionAsync(Device device, NetworkCredential networkCredential, CancellationToken ct)
        {
            return Task.Run(() =>
            {
                var data = "{\"apiVersion\":\"1.0\",\"method\":\"getSupportedVersions\"}";
                var postData = Encoding.UTF8.GetBytes(data);

                var result = CallPostMethod(
                    device,
                    networkCredential,
                    ApiVersionCgi,
                    postData,
                    ct);

                var response =
                    JsonConvert.DeserializeObject<VapixEnvelope<GetSupportedVersionsResponse>>(result);

                return response.Data;
            }, ct);
        }

        /// <summary>
        /// Posts with the device's stored admin credentials; DownloadString picks Digest or Basic
        /// from the security flags.
        /// </summary>
        public string CallPostMethod(Device device, string path, byte[] postData, CancellationToken ct = default, string contentType = null)
        {
            var uriBuilder = GetUriBuilder(device);
            uriBuilder.Path = path;

            return DownloadString(uriBuilder.Uri, GetCredentials(device), device.SecurityOptions, ct, postData, contentType);
        }

        /// <summary>
        /// GET counterpart of CallPostMethod; the caller builds the query string.
        /// </summary>
        public string CallGetMethod(Device device, string path, string query, CancellationToken ct = default)
        {
            var uriBuilder = GetUriBuilder(device);
            uriBuilder.Path = path;
            uriBuilder.Query = query;

            return DownloadString(uriBuilder.Uri, GetCredentials(device), device.SecurityOptions, ct);
        }

        /// <summary>
        /// A null user is sent as an empty name. Error replies become UserAccountException, which
        /// InstallUserAccount catches and ignores.
        /// </summary>
        private void RemoveUserAccount(Device device, string user)
        {
            var uriBuilder = GetUriBuilder(device);
            uriBuilder.Path = "/telvonex-cgi/pwdgrp.cgi";
            uriBuilder.Query = string.Format(
                CultureInfo.InvariantCulture,
                "action=remove&user={0}",
                Uri.EscapeDataString(user ?? string.Empty));

            var result = DownloadString(uriBuilder.Uri, GetCredentials(device), device.SecurityOptions, CancellationToken.None);
            var errorMatch = errorResponseRegex.Match(result);

            if (errorMatch.Success)
            {
                throw new UserAccountException(errorMatch.Groups[1].Value);
            }
        }

        /// <summary>
        /// Unlike the public overload, skips the cache lookup and gives the supplied credential
        /// straight to the request.
        /// </summary>
        private static string CallPostMethod(Device device, NetworkCredential credentials, string path, byte[] postData, CancellationToken ct = default, string contentType = null)
        {
            var uriBuilder = GetUriBuilder(device);
            uriBuilder.Path = path;

            return DownloadStringCore(uriBuilder.Uri, credentials, device.SecurityOptions, ct, postData, contentType);
        }

        /// <summary>
        /// Example: groups "Image.*.Name" gives the query "action=list&amp;group=Image.*.Name". The
        /// group list is inserted without escaping.
        /// </summary>
        private static Uri GetListParamCgiUrl(Device device, bool forceAdminAccount, string groups)
        {
            var query = string.Format(CultureInfo.InvariantCulture, "action=list&group={0}", groups);
            return GetParamCgiUrl(device, forceAdminAccount, query);
        }

        private static Uri GetUpdateParamCgiUrl(Device device, bool forceAdminAccount, Dictionary<string, string> parameters)
        {
            // Example: {Image.I0.Name: "My view"} gives "action=update&Image.I0.Name=My%20view".
            var paramList = parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value));
            var query = string.Format(CultureInfo.InvariantCulture, "action=update&{0}", string.Join("&", paramList));
            return GetParamCgiUrl(device, forceAdminAccount, query);
        }

        private static Uri GetParamCgiUrl(Device device, bool forceAdminAccount, string query)
        {
            // With no stored user, the view path gets usergroup=anonymous, unless the admin path
            // is forced.
            var useAnonymousUserGroup = !forceAdminAccount && device.EncUser == null;

            var uriBuilder = GetUriBuilder(device);
            uriBuilder.Path = string.Format(CultureInfo.InvariantCulture, "/telvonex-cgi/{0}/param.cgi", forceAdminAccount ? "admin" : "view");
            uriBuilder.Query = string.Format(CultureInfo.InvariantCulture, "{0}{1}", query, useAnonymousUserGroup ? "&usergroup=anonymous" : string.Empty);

            return uriBuilder.Uri;
        }

        /// <summary>
        /// Scheme and port follow ForceHttps, so request URIs match the origins that GetCredentials
        /// registers.
        /// </summary>
        private static UriBuilder GetUriBuilder(Device device)
        {
            var uriBuilder = new UriBuilder { Host = device.Host };
            if (device.SecurityOptions.HasFlag(SecurityFlags.ForceHttps))
            {
                uriBuilder.Scheme = "https://";
                uriBuilder.Port = device.HttpsPort;
            }
            else
            {
                uriBuilder.Scheme = "http://";
                uriBuilder.Port = device.HttpPort;
            }

            return uriBuilder;
        }

        /// <summary>
        /// Sends one request without following redirects or keeping the connection alive, and
        /// writes any POST body before reading the response. A 401 becomes AuthenticationException
        /// when ForceDigest is set and the server offers no Digest challenge; otherwise it becomes
        /// AuthorizationException. 404, 503, receive, connect, trust and cancel failures each map
        /// to their own type, and any other WebException is logged and wrapped in
        /// ConnectionException.
        /// </summary>
        [SuppressMessage(
            "ReSharper",
            "ConvertIfStatementToSwitchStatement",
            Justification = "Complexity increases to much if using switch statements, since both WebExceptionStatus, and HttpStatusCode has many cases.")]
        private static string DownloadStringCore(Uri uri, NetworkCredential networkCredential, SecurityFlags securityFlags, CancellationToken ct, byte[] postData = null, string contentType = null)
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(uri);
            webRequest.AllowAutoRedirect = false;
            webRequest.Credentials = networkCredential;
            webRequest.KeepAlive = false;

            if (contentType != null)
            {
                webRequest.ContentType = contentType;
            }

            try
            {
                // The registration lasts until the body is read. Cancelling aborts the request,
                // which arrives below as a RequestCanceled WebException and is rethrown as
                // OperationCanceledException.
                using (ct.Register(() => webRequest.Abort()))
                {
                    if (postData != null)
                    {
                        webRequest.Method = "POST";
                        webRequest.ContentLength = postData.Length;
                        using (var stream = webRequest.GetRequestStream())
                        {
                            stream.Write(postData, 0, postData.Length);
                            stream.Close();
                        }
                    }

                    using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                    {
                        // With auto redirect off, a 302 arrives as an ordinary response and is
                        // rejected here.
                        if (webResponse.StatusCode == HttpStatusCode.Found) // HTTP 302
                        {
                            throw new RedirectionException(Resource.ErrorRedirectionNotAllowed);
                        }

                        // A null stream raises InvalidOperationException, which is not a
                        // WebException and so passes the catch below unchanged.
                        using (var streamReader = new StreamReader(webResponse.GetResponseStream() ?? throw new InvalidOperationException()))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException exception)
            {
                // ProtocolError means the server replied with an error status, so
                // exception.Response holds that reply. Statuses not handled below fall through to
                // the general wrap at the end.
                if (exception.Status == WebExceptionStatus.ProtocolError)
                {
                    var webResponse = (HttpWebResponse)exception.Response;
                    if (webResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (securityFlags.HasFlag(SecurityFlags.ForceDigest) && !IsDigestSupported(webResponse))
                        {
                            throw new AuthenticationException(Resource.ErrorDigestAuthNotSupported, exception);
                        }

                        throw new AuthorizationException(Resource.ErrorAccessDenied, exception);
                    }

                    if (webResponse.StatusCode == HttpStatusCode.NotFound)
                    {
                        throw new NotFoundException();
                    }

                    if (webResponse.StatusCode == HttpStatusCode.ServiceUnavailable)
                    {
                        throw new ConnectionException("Service Unavailable", exception);
                    }
                }
                else
                {
                    if (exception.Status == WebExceptionStatus.ReceiveFailure)
                    {
                        throw new ConnectionException(Resource.ErrorNoResponse, exception);
                    }

                    if (exception.Status == WebExceptionStatus.ConnectFailure)
                    {
                        throw new ConnectionException(Resource.ErrorEstablishConnection, exception);
                    }

                    if (exception.Status == WebExceptionStatus.TrustFailure)
                    {
                        // The policy errors come from the most recent certificate callback, a
                        // static value shared by all requests.
                        throw new TrustException(CertificateValidationService.SslPolicyErrors);
                    }

                    if (exception.Status == WebExceptionStatus.RequestCanceled)
                    {
                        throw new OperationCanceledException();
                    }
                }

                Log.Warn("Unexpected WebException:", exception);
                throw new ConnectionException(string.Empty, exception);
            }
        }

        /// <summary>
        /// Picks one credential from the cache by scheme, Digest under ForceDigest and Basic
        /// otherwise. Example: an HTTP URI with ForceDigest gets the Digest entry, and with neither
        /// flag it gets the Basic entry.
        /// </summary>
        private static string DownloadString(Uri uri, ICredentials credentials, SecurityFlags securityFlags, CancellationToken ct, byte[] postData = null, string contentType = null)
        {
            var authType = securityFlags.HasFlag(SecurityFlags.ForceDigest) ? DigestAuthenticationType : BasicAuthenticationType;
            var networkCredential = credentials.GetCredential(uri, authType);

            return DownloadStringCore(uri, networkCredential, securityFlags, ct, postData, contentType);
        }

        /// <summary>
        /// True when the 401 reply's WWW-Authenticate header mentions Digest in any letter case.
        /// </summary>
        private static bool IsDigestSupported(HttpWebResponse webResponse)
        {
            var authHeader = webResponse.Headers.Get("WWW-Authenticate");
            return !string.IsNullOrEmpty(authHeader) && authHeader.IndexOf("Digest", StringComparison.OrdinalIgnoreCase) != -1;
        }
    }

    /// <summary>Holds information about a video port/view.</summary>
    public class DeviceView
    {
        /// <summary>
        /// DownloadDeviceViews passes the one-based view number as the video port.
        /// </summary>
        public DeviceView(int videoPort, string name)
        {
            VideoPort = videoPort;
            Name = name;
        }

        /// <summary>Gets the video port number.</summary>
        public int VideoPort { get; private set; }

        /// <summary>Gets the video port name.</summary>
        public string Name { get; }

        /// <summary>
        /// Returns the name, so a view shows by name wherever ToString is used.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>Represents errors when using the device's HTTP API.</summary>
    [Serializable]
    public class InsufficientRightsException : AuthorizationException
    {
        /// <summary>
        /// LoadDeviceInfo throws this when the parameter reply lacks the host name.
        /// </summary>
        public InsufficientRightsException()
        {
        }

        public InsufficientRightsException(string message)
            : base(message)
        {
        }

        public InsufficientRightsException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected InsufficientRightsException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// LoadDeviceInfo throws this when the reported serial number differs from the stored one. The
    /// constructors set only the message, so ReceivedSerialNumber is set through its property.
    /// </summary>
    [Serializable]
    public class SerialNumberMismatchException : Exception
    {
        public SerialNumberMismatchException()
        {
        }

        public SerialNumberMismatchException(string message)
            : base(message)
        {
        }

        /// <summary>The serial number the device reported.</summary>
        public string ReceivedSerialNumber { get; set; }
    }

    /// <summary>Represents a failure due to an HTTP redirection, which is generally not enabled.</summary>
    [Serializable]
    public class RedirectionException : ConnectionException
    {
        /// <summary>
        /// DownloadStringCore throws this on a 302 response.
        /// </summary>
        public RedirectionException()
        {
        }

        public RedirectionException(string message)
            : base(message)
        {
        }

        public RedirectionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected RedirectionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Decides whether to accept a server certificate. A missing certificate always fails, and a
    /// name mismatch fails unless AllowUntrustedCertificates is on. Chain errors pass only if every
    /// element status is zero after the flags below are masked out, which happens only when that
    /// setting is on.
    /// </summary>
    public static class CertificateValidationService
    {
        /// <summary>
        /// Chain status flags that are ignored only while AllowUntrustedCertificates is set.
        /// </summary>
        private const System.Security.Cryptography.X509Certificates.X509ChainStatusFlags SuppressedChainStatusErrors
            = System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.NotTimeValid
              | System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.UntrustedRoot;

        /// <summary>
        /// Holds the errors of the latest validation on any connection; with requests running at
        /// once, it may come from a different connection.
        /// </summary>
        public static SslPolicyErrors SslPolicyErrors { get; private set; }

        /// <summary>
        /// Each read creates a new delegate wrapping ValidateServerCertificate.
        /// </summary>
        public static RemoteCertificateValidationCallback Callback => new RemoteCertificateValidationCallback(ValidateServerCertificate);

        private static bool ValidateServerCertificate(
            object sender,
            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // Recorded before any check, so the value is available even when validation fails.
            SslPolicyErrors = sslPolicyErrors;
            if (sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNotAvailable))
            {
                Log.Error("Certificate not available.");
                return false;
            }

            if (sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch)
                    && !Configuration.UserSettings.Parameters.AllowUntrustedCertificates)
            {
                Log.Error("Certificate name mismatch");
                return false;
            }

            // With no chain errors the certificate passes here, including a name mismatch that the
            // setting allowed above.
            if (!sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors))
            {
                return true;
            }

            if (CheckX509ChainErrors(chain))
            {
                return true;
            }

            Log.Error("Certificate chain errors");
            LogX509Chain(chain);

            return false;
        }

        private static bool CheckX509ChainErrors(System.Security.Cryptography.X509Certificates.X509Chain chain)
        {
            // Any element status left non-zero fails the whole chain. With the setting on,
            // UntrustedRoot alone passes, but UntrustedRoot together with Revoked fails.
            var chainElements = chain.ChainElements.GetEnumerator();
            while (chainElements.MoveNext())
            {
                foreach (var chainStatus in chainElements.Current.ChainElementStatus)
                {
                    var allowedErrors = chainStatus.Status;

                    if (Configuration.UserSettings.Parameters.AllowUntrustedCertificates)
                    {
                        allowedErrors &= ~SuppressedChainStatusErrors;
                    }

                    // NoError is zero, so this tests for any remaining flag.
                    if (allowedErrors > 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes issuer, expiry, validity, extension count and each element's statuses to the log
        /// to help diagnose rejected chains.
        /// </summary>
        private static void LogX509Chain(System.Security.Cryptography.X509Certificates.X509Chain chain)
        {
            Log.Info("Chain Element Information");
            Log.Info("Number of chain elements: {0}", chain.ChainElements.Count);
            Log.Info("Chain elements synchronized? {0}", chain.ChainElements.IsSynchronized);

            var x509Enum = chain.ChainElements.GetEnumerator();
            while (x509Enum.MoveNext())
            {
                var element = x509Enum.Current;
                Log.Info("Element issuer name: {0}", element.Certificate.Issuer);
                Log.Info("Element certificate valid until: {0}", element.Certificate.NotAfter);
                Log.Info("Element certificate is valid: {0}", element.Certificate.Verify());
                Log.Info("Element error status length: {0}", element.ChainElementStatus.Length);
                Log.Info("Element information: {0}", element.Information);
                Log.Info("Number of element extensions: {0}", element.Certificate.Extensions.Count);

                // Element statuses are printed only when the chain as a whole reports at least one
                // status.
                if (chain.ChainStatus.Length >= 1)
                {
                    foreach (var chainStatus in element.ChainElementStatus)
                    {
                        Log.Info("{0} - {1}", chainStatus.Status.ToString(), chainStatus.StatusInformation);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets, by reflection on non-public framework types, the internal flag that lets
    /// HttpWebRequest accept malformed response headers.
    /// </summary>
    public static class UnsafeHeaderService
    {
        public static void Start()
        {
            SetAllowUnsafeHeaderParsing20();
        }

        // Hack to allow http response headers with invalid syntax
        private static void SetAllowUnsafeHeaderParsing20()
        {
            // Each step needs the result of the one before. A null result is logged, and the
            // null-conditional calls turn the later steps into no-ops.
            var assembly = System.Reflection.Assembly.GetAssembly(typeof(System.Net.Configuration.SettingsSection));
            if (assembly == null)
            {
                Log.Error("Could not get assembly for SettingsSection - could not enable unsafe headers");
            }

            var settingsSectionType = assembly?.GetType("System.Net.Configuration.SettingsSectionInternal");
            if (settingsSectionType == null)
            {
                Log.Error("Could not get SettingsSectionInternal type - could not enable unsafe headers");
            }

            // Reads the static non-public Section property to get the live settings instance.
            object anInstance = settingsSectionType?.InvokeMember(
                "Section",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.NonPublic,
                null,
                null,
                EmptyArgs,
                CultureInfo.InvariantCulture);
            if (anInstance == null)
            {
                Log.Error("Could not get instance of Section - could not enable unsafe headers");
            }

            var aUseUnsafeHeaderParsing = settingsSectionType?.GetField("useUnsafeHeaderParsing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (aUseUnsafeHeaderParsing == null)
            {
                Log.Error("Could not get field info - could not enable unsafe headers");
            }

            aUseUnsafeHeaderParsing?.SetValue(anInstance, true);
        }

        /// <summary>
        /// Static fields are initialized before any static method runs, so this array is ready even
        /// though it is declared last.
        /// </summary>
        private static readonly object[] EmptyArgs = new object[0];
    }
}
