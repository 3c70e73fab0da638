/*
 * Video stream contract: Start and Stop control streaming, OnNewImage signals a new Image, OnError
 * reports failures.
 */
using System.Net;
using System.Drawing;

namespace Telvonex.RadarTrackingTrayApp.VideoStream
{
    internal interface IVideoStreamService
    {
		event System.EventHandler OnNewImage;
		event VideoStreamErrorHandler OnError;

		string Url { get; set; }
		ICredentials Credentials { get; set; }
		Image Image { get; }

		void Start();
		void Stop();
	}
}
