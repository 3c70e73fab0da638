/*
 * Runs a local HTTP listener that receives telemetry posts and forwards each one to a fixed
 * Application Insights endpoint through a configurable web proxy. The constructor picks a free
 * port between 40000 and 40010 and registers the listener prefix. Start then runs a loop on the
 * thread pool that accepts one request at a time and hands each one to its own work item for
 * forwarding. Stop ends the listener, waits until the loop signals that it has exited, and then
 * closes the listener.
 */
using Telvonex.LoggerRegistryConfig;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;

namespace Telvonex.ApplicationTracking
{
    /// <summary>
    /// Class used to setup a local proxy for the "ApplicationInsights" http communication.
    /// 
    /// This only supports web proxies such as Fiddler.
    /// </summary>
    internal class TelemetryProxy
    {
        private const string DestinationUrl = "https://dc.services.visualstudio.com:443/v2/track";

        private HttpListener listener = new HttpListener();
        /// <summary>
        /// The accept loop sets this when it exits, so Stop can wait for it before closing the
        /// listener.
        /// </summary>
        private AutoResetEvent stoppedListening = new AutoResetEvent(false);

        public TelemetryProxy()
        {
            // Example: if ports 40000 and 40001 have active TCP listeners, the endpoint uses port
            // 40002 on localhost.
            EndPoint = string.Format("http://localhost:{0}/", FindAvailablePort(40000, 40010));
            listener.Prefixes.Add(EndPoint);
        }

        public string EndPoint { get; private set; }

        public IWebProxy WebProxy { get; set; }

        public void Start()
        {
            listener.Start();
            ThreadPool.QueueUserWorkItem((o) =>
            {                
                // GetContext below blocks until a request arrives. When Stop is called, GetContext
                // throws, the empty catch swallows that, and this check ends the loop.
                while (listener.IsListening)
                {
                    try
                    {
                        ThreadPool.QueueUserWorkItem((c) =>
                        {
                            var context = c as HttpListenerContext;
                            try
                            {
                                var sourceRequest = context.Request;
                                if (sourceRequest.HttpMethod == "POST")
                                {
                                    var webRequest = CreateWebRequest(sourceRequest);
                                    
                                    using (var requestStream = webRequest.GetRequestStream())
                                    {
                                        sourceRequest.InputStream.CopyTo(requestStream);
                                    }

                                    using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                                    {
                                        // The response body is read to the end and discarded. Only
                                        // a failure in sending or receiving matters, and that
                                        // failure is logged.
                                        new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
                                    }
                                }
                                else
                                {
                                    throw new NotImplementedException(string.Format("Method not supported: {0}", sourceRequest.HttpMethod));
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error("Failed to send application telemetry data", ex);
                            }
                            finally
                            {
                                // Closing the output stream completes the local response, so the
                                // sender gets an answer whether forwarding worked or not.
                                context.Response.OutputStream.Close();
                            }
                        }, listener.GetContext());
                    }
                    catch
                    {
                    }
                }

                stoppedListening.Set();
            });
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
                // Blocks until the loop has set the event, so the listener is not closed while the
                // loop may still be calling GetContext.
                stoppedListening.WaitOne();
            }
            listener.Close();
        }

        private int FindAvailablePort(int start, int end)
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            var endPoints = properties.GetActiveTcpListeners();

            // An empty listener list is treated as a failure rather than as every port being free.
            if (endPoints == null || endPoints.Length == 0)
            {
                throw new Exception("Failed to get end-points");
            }

            // The range is inclusive, so 40000 to 40010 tries eleven ports in order and returns
            // the first one with no active listener.
            for (int port = start; port <= end; port++)
            {
                var portUsed = endPoints.Any(e => e.Port == port);
                if (!portUsed)
                {
                    return port;
                }
            }
            
            throw new Exception(string.Format("No available ports found ({0} -> {1})", start, end));
        }

        private HttpWebRequest CreateWebRequest(HttpListenerRequest sourceRequest)
        {
            var webRequest = WebRequest.Create(DestinationUrl) as HttpWebRequest;
            webRequest.Proxy = this.WebProxy;
            webRequest.UserAgent = "Telvonex.ApplicationTracking.TelemetryProxy";
            webRequest.AllowAutoRedirect = false;
            webRequest.KeepAlive = sourceRequest.KeepAlive;
            webRequest.Method = sourceRequest.HttpMethod;
            webRequest.ContentType = sourceRequest.ContentType;
            webRequest.ContentLength = sourceRequest.ContentLength64;
            
            // Restricted headers such as Content-Type and Content-Length cannot be added through
            // Headers, so they are set through the properties above. For the other headers, only
            // the first value of each is copied.
            for (int i = 0; i < sourceRequest.Headers.Count; i++)
            {
                if (!WebHeaderCollection.IsRestricted(sourceRequest.Headers.Keys[i]))
                {
                    webRequest.Headers.Add(sourceRequest.Headers.Keys[i], sourceRequest.Headers.GetValues(i)[0]);
                }
            }

            var myContainer = new CookieContainer();
            myContainer.Add(new Uri(DestinationUrl), sourceRequest.Cookies);
            webRequest.CookieContainer = myContainer;

            // Timeout is in milliseconds, so each forward waits up to 20 seconds.
            webRequest.Timeout = 20000;

            return webRequest;
        }
    }
}
