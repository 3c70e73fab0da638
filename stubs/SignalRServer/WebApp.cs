// Stand-in for Microsoft.Owin.Hosting.WebApp (Owin self-host): starts the Startup class's
// Configuration(IAppBuilder) and serves what it mapped over HttpListener.
namespace Microsoft.Owin.Hosting
{
    using System;
    using Microsoft.AspNet.SignalR.Hosting;
    using global::Owin;

    public static class WebApp
    {
        /// <summary>
        /// Runs TStartup.Configuration(app) and listens on url until the result is disposed.
        /// </summary>
        public static IDisposable Start<TStartup>(string url)
        {
            var app = new AppBuilder();
            typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) })
                .Invoke(Activator.CreateInstance(typeof(TStartup)), new object[] { app });
            return new HttpHost(url, app.Connections);
        }
    }
}
