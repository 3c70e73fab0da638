/*
 * Shows a tracker unit's live video or radar image as a JPEG stream, scaling each frame into the
 * panel and drawing a title and status line along the bottom. Starting a stream picks the device
 * resolution that best fits the panel height, and a resize that changes this choice restarts the
 * stream. An error that is not a configuration error stops the stream and waits before
 * reconnecting, and any start or stop ends that wait early through startStopEvent. startStopLock
 * guards creating and stopping the stream service and is held during the reconnect wait. Frame
 * events are moved onto the UI thread with BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTracker.Video;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;
using Telvonex.RadarTrackingTrayApp.VideoStream;

namespace Telvonex.RadarTrackingTrayApp.Controls
{
    /// <summary>
    /// The constructor is protected, so only derived panels are created. The owned font, event,
    /// tooltip and button are disposed in OnDisposed.
    /// </summary>
    [SuppressMessage("Usage", "CA2213:Disposable fields should be disposed", Justification = "Disposed via the base.Disposed event handler")]
    internal class VideoPanel : Panel
	{
		/// <summary>
		/// Wait before an ordinary reconnect attempt.
		/// </summary>
		private const int WaitRetryTimerInSeconds = 10;
		/// <summary>
		/// Shorter wait used when access is denied, after which the reconnect uses the operator
		/// account credentials.
		/// </summary>
		private const int WaitWhenAccessDeniedInMs = 100;
		private readonly ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Serializes creating and stopping videoStreamService, and is held for the whole reconnect
        /// wait in the error handler.
        /// </summary>
        private readonly object startStopLock = new object();
		private readonly Font messageFont = new Font("Segoe UI", 8, FontStyle.Bold, GraphicsUnit.Point, 0);
		/// <summary>
		/// Signalled by every start, stop and resize restart to end a pending reconnect wait. The
		/// error handler resets it before waiting.
		/// </summary>
		private readonly AutoResetEvent startStopEvent = new AutoResetEvent(false);
        private IVideoStreamService videoStreamService;
		private CheckBox useLetterBoxesButton;
		private Rectangle destRectangle;
		/// <summary>
		/// Device resolutions in ascending height, keeping only those with the same aspect ratio as
		/// the tallest one.
		/// </summary>
		private List<VideoResolution> sortedResolutionList;
		private VideoResolution selectedResolution;
        private bool showRadar;
		/// <summary>
		/// Copy of the button state taken on each new frame, so toggling the button takes effect
		/// with the next frame.
		/// </summary>
		private bool useLetterBoxes;
		/// <summary>
		/// False from each start until the first frame arrives. Read by the one-second check after
		/// a start and by IsVideo.
		/// </summary>
		private bool gotImage;
        /// <summary>
        /// True during a resize restart, so the one-second check keeps the old frame on screen.
        /// Cleared by the next frame.
        /// </summary>
        private bool isOptimizing;
		private Image image;
		private string title;
		private string message;

		public event EventHandler OnDestRectangleChanged;

        public TrackerUnit TrackerUnit { get; private set; }

		public VideoParameters VideoParameters { get; }

        public bool IsVideo => gotImage && image != null;

		public string Title
		{
			get => title;
			set
			{
				if (value == title) return;
				title = value;
				Invalidate();
			}
		}

		/// <summary>
		/// OnPaint assigns this on every paint, but the event fires only when the computed
		/// rectangle actually differs.
		/// </summary>
		public Rectangle DestRectangle
		{
			get => destRectangle;
			set
			{
				if (value == destRectangle) return;
				destRectangle = value;
				OnDestRectangleChanged?.Invoke(this, EventArgs.Empty);
				Invalidate();
			}
		}

		public bool UseLetterBoxes
		{
			// Backed by the checkbox itself, so the button must exist before this is read or
			// written.
			get => useLetterBoxesButton.Checked;
			set => useLetterBoxesButton.Checked = value;
		}

		public bool ShowLetterBoxButton { get; set; }

		/// <summary>
		/// While true, new frames are ignored and the last image stays on screen.
		/// </summary>
		public bool IsFrozen { get; set; }

		protected string Message
		{
			get => message;
			set
			{
				if (value == message) return;
				message = value;
				Invalidate();
			}
		}

		protected VideoPanel()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, false);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			// The button is created first because setting UseLetterBoxes below writes to it.
			InitLetterBoxButton();

			ShowLetterBoxButton = false;
			UseLetterBoxes = true;

			VideoParameters = new VideoParameters();

			Disposed += OnDisposed;
		}

        /// <summary>
        /// Replaces any running stream. The resolution list is built before the optimal resolution
        /// because that calculation reads the list.
        /// </summary>
        public void StartVideoStream(TrackerUnit trackerUnit, bool clearImage, bool radarVisible)
        {
			// Setting the event before stopping ends a reconnect wait in the error handler, which
			// holds the lock that the stop needs.
			startStopEvent.Set();
			InternalStopVideoStream();

			if (clearImage)
				ClearImage();

			Message = "Connecting...";

			TrackerUnit = trackerUnit;
			showRadar = radarVisible;
			sortedResolutionList = CalculateResolutionList();
			selectedResolution = CalculateOptimalResolution();

			InternalStartVideoStream();
        }

        /// <summary>
        /// Unlike ClearImage, this drops the image without disposing it and raises
        /// OnDestRectangleChanged through the property.
        /// </summary>
        public void StopVideoStream(bool clearImage)
        {
			startStopEvent.Set();
            InternalStopVideoStream();

			Message = string.Empty;

			if (!clearImage)
				return;

            image = null;
            DestRectangle = Rectangle.Empty;

            Invalidate();
        }

        /// <summary>
        /// Renders the panel through OnPaint onto a bitmap of the panel's size. The caller owns the
        /// returned bitmap.
        /// </summary>
        public Image CreateSnapshot()
        {
            var snapshot = new Bitmap(Width, Height);
            var graphics = Graphics.FromImage(snapshot);

            var clipRectangle = new Rectangle(new Point(), snapshot.Size);

            OnPaint(new PaintEventArgs(graphics, clipRectangle));

            return snapshot;
        }

		/// <summary>
		/// Shows "Title - Message", the title alone, or the message alone, depending on which of
		/// them are non-empty.
		/// </summary>
		protected void DrawMessage(Graphics g)
		{
			string text;

			if (!string.IsNullOrEmpty(Title))
			{
				if (!string.IsNullOrEmpty(Message))
					text = Title + @" - " + Message;
				else
					text = Title;
			}
			else
			{
				text = Message;
			}

			// Text sits 16 px above the bottom edge, and its shadow is drawn 1 px right of and
			// below it.
			var p1 = new Point(2, Height - 16);
			var p2 = new Point(p1.X + 1, p1.Y + 1);
			var textSize = g.MeasureString(text, messageFont);
			var textBackgroundRect = new RectangleF(0, p1.Y - 1, textSize.Width + p1.X, textSize.Height + 1);

			// Alpha 255 / 5 = 51, roughly 20 % opaque black behind the text.
			using (var backgroundBrush = new SolidBrush(Color.FromArgb(255 / 5, Color.Black)))
			using (var shadowBrush = new SolidBrush(TelvonexColors.Grey9))
			using (var textBrush = new SolidBrush(Color.White))
			{
				g.FillRectangle(backgroundBrush, textBackgroundRect);
				g.DrawString(text, messageFont, shadowBrush, p2);
				g.DrawString(text, messageFont, textBrush, p1);
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Stops the stream but keeps the last image.
			StopVideoStream(false);
			base.OnHandleDestroyed(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (var backBrush = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(backBrush, e.ClipRectangle);

			if (image != null)
			{
				// Recomputed on each paint, so size changes and letterbox toggles are applied.
				DestRectangle = CalculateImageDestRect(ClientRectangle);
				e.Graphics.DrawImage(image, DestRectangle);
			}

			DrawMessage(e.Graphics);
		}

		protected override void OnResize(EventArgs eventargs)
		{
			// Nothing is restarted before a stream has been started, because TrackerUnit is still
			// null.
			if (TrackerUnit != null)
			{
				var newResolution = CalculateOptimalResolution();

				// Reference comparison works because both values come from the same
				// sortedResolutionList.
				if (!ReferenceEquals(newResolution, selectedResolution))
				{
					selectedResolution = newResolution;
					isOptimizing = true;
					Message = "Optimizing...";

					try
					{
						// Ends a reconnect wait in the error handler, which holds the lock, as a start does.
						startStopEvent.Set();
						InternalStopVideoStream();
						InternalStartVideoStream();
					}
					catch (Exception e)
					{
                        Log.Warn("Unexpected error when optimizing video resolution", e);
                    }
				}
			}

			Invalidate();
			base.OnResize(eventargs);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			useLetterBoxesButton.Visible = ShowLetterBoxButton;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Keeps the button visible when the pointer has moved onto the button; the button's
			// own MouseLeave hides it later.
			if (!useLetterBoxesButton.ClientRectangle.Contains(useLetterBoxesButton.PointToClient(MousePosition)))
			{
				useLetterBoxesButton.Visible = false;
			}
			base.OnMouseLeave(e);
		}

		private void UseLetterBoxesButton_MouseLeave(object sender, EventArgs e)
		{
			useLetterBoxesButton.Visible = false;
		}

		private void OnDisposed(object sender, EventArgs e)
		{
			// Runs only for an explicit Dispose, not during finalization.
			if (!Disposing) return;

			toolTip?.Dispose();
			messageFont?.Dispose();
			startStopEvent?.Dispose();
			useLetterBoxesButton?.Dispose();
		}
		
		/// <summary>
		/// Builds the stream URL and starts a new JpegStreamService under the lock. When
		/// credentialsHasChanged is true, the operator account credentials are used. A
		/// CryptographicException while reading credentials leaves Credentials unset, and the
		/// stream still starts.
		/// </summary>
		private void InternalStartVideoStream(bool credentialsHasChanged = false)
		{
			var trackerUnitService = new TrackerUnitService();
			var deviceService = new DeviceService();
			var url = showRadar
				? trackerUnitService.GetRadarHttpUrl(TrackerUnit, selectedResolution).AbsoluteUri
				: trackerUnitService.GetVideoHttpUrl(TrackerUnit, selectedResolution).AbsoluteUri;

			// -1 means no fps parameter; for example, TargetFps 10 appends "&fps=10".
			if (VideoParameters.TargetFps != -1)
				url += string.Format(System.Globalization.CultureInfo.InvariantCulture, "&fps={0}", VideoParameters.TargetFps);

			// The compression parameter is sent only for values from 0 to 100.
			if (VideoParameters.VideoCompressionLevel >= 0 && VideoParameters.VideoCompressionLevel <= 100)
				url += string.Format("&compression={0}",VideoParameters.VideoCompressionLevel);

			lock (startStopLock)
			{
				Log.Debug("Starting video stream ({0})", url);
				videoStreamService = new JpegStreamService();
				videoStreamService.OnNewImage += VideoStreamService_OnNewImage;
				videoStreamService.OnError += VideoStreamService_OnError;
				videoStreamService.Url = url;

				try
				{
					videoStreamService.Credentials = credentialsHasChanged
						? deviceService.GetCredentials(TrackerUnit.Device, TrackerUnit.OperatorAccount)
						: deviceService.GetCredentials(TrackerUnit.Device);
				}
				catch (System.Security.Cryptography.CryptographicException)
				{
					// ignored
				}

				gotImage = false;
				videoStreamService.Start();
				// If no frame arrived within one second and no resize restart is under way, the
				// old image is cleared. This runs on the thread pool, so ClearImage marshals
				// itself to the UI thread.
				Task.Delay(1000).ContinueWith(a => { if (!gotImage && !isOptimizing) ClearImage(); }, TaskScheduler.Default);
			}
		}

		/// <summary>
		/// Unhooks the handlers first, so late events from the old service are ignored. Stop runs
		/// on the thread pool, so the caller does not block, and a failure is only logged. A null
		/// field marks the stream as stopped, which the error handler checks.
		/// </summary>
		private void InternalStopVideoStream()
		{
			lock (startStopLock)
			{
				if (videoStreamService == null) return;

				Log.Debug("Stopping video stream ({0})", videoStreamService.Url);
				videoStreamService.OnNewImage -= VideoStreamService_OnNewImage;
				videoStreamService.OnError -= VideoStreamService_OnError;

				var localVideoStreamService = videoStreamService;

				Task.Factory.StartNew(() => localVideoStreamService.Stop(), CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default)
					.ContinueWith(
						a => Log.Error("Stopping video stream failed", a.Exception?.InnerException),
						CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default);

				videoStreamService = null;
		    }
        }

        /// <summary>
        /// Example: if the tallest resolution is 1920x1080 (ratio about 1.778), 1280x720 is kept
        /// because 1280 / 1.778 = 720, while 640x480 gives 360 and is dropped. An empty device list
        /// gives an empty list.
        /// </summary>
        private List<VideoResolution> CalculateResolutionList()
        {
            var list = new List<VideoResolution>();

            if (TrackerUnit.Device.VideoResolutionList.Count > 0)
            {
                list = TrackerUnit.Device.VideoResolutionList.ToList();
                list.Sort((a, b) => a.Height.CompareTo(b.Height));

                var prefer = list.Last();
                var defaultAspectRatio = (double)prefer.Width / prefer.Height;
                list = list
                    .Where(r => Math.Abs(r.Width / defaultAspectRatio - r.Height) < 0.0001)
                    .ToList();
            }

            return list;
        }

		/// <summary>
		/// The cap is never below the smallest height, so at least one resolution remains. The
		/// result is the first height above the panel height, or else the tallest under the cap.
		/// Example: heights 360, 720 and 1080 with a 1080 cap give 720 for a 500 px panel and 1080
		/// for a 1200 px panel. An empty list gives null.
		/// </summary>
		private VideoResolution CalculateOptimalResolution()
		{
			if (sortedResolutionList.Count == 0)
				return null;

            var first = sortedResolutionList.First();
            var maximumFrameHeight = Math.Max(first.Height, VideoParameters.MaximumFrameHeight);
			var list = sortedResolutionList.FindAll(x => x.Height <= maximumFrameHeight);

			return list.Find(a => a.Height > Height) ?? list.LastOrDefault();
        }

		/// <summary>
		/// The XOR flips the fit. With letterboxes, the frame is fitted inside the area; without
		/// them, it fills the area and the overflow is cropped.
		/// </summary>
		private Rectangle CalculateImageDestRect(Rectangle clipRectangle)
		{
			var imageAspect = (double)image.Width / image.Height;

			// take full vertical height
			if (imageAspect > (double)clipRectangle.Width / clipRectangle.Height ^ useLetterBoxes)
			{
				// Example: a 16:9 frame in a 400x400 area without letterboxes gives width 711 and
				// x = (400 - 711) / 2 = -155. With letterboxes, the other branch gives height 225
				// and top 87.
				var width = (int)Math.Round(clipRectangle.Height * imageAspect);
				return new Rectangle((clipRectangle.Width - width) / 2, 0, width, clipRectangle.Height);
			}

			// take full horizontal width
			var height = (int)Math.Round(clipRectangle.Width / imageAspect);
			var top = (clipRectangle.Height - height) / 2;

			return new Rectangle(0, top, clipRectangle.Width, height);
		}

		private void UseLetterBoxesButton_CheckedChanged(object sender, EventArgs e)
		{
			toolTip.SetToolTip(useLetterBoxesButton,
				useLetterBoxesButton.Checked 
					? "Click to fill video area (may crop parts of video)"
					: "Click to fit video in window");
		}

		private void VideoStreamService_OnNewImage(object sender, EventArgs e)
		{
			// Checked before BeginInvoke, which needs a window handle.
			if (!IsHandleCreated || IsDisposed || IsFrozen) return;
			BeginInvoke(new Action(() =>
			{
				// The service may have been stopped or replaced before this runs, and then the
				// frame is skipped.
				if (videoStreamService?.Image == null) return;
				useLetterBoxes = UseLetterBoxes;
				gotImage = true;
				isOptimizing = false;
				Message = null;
				image = videoStreamService.Image;
				Invalidate();
			}));
		}

		/// <summary>
		/// A configuration error is only shown as the message. Any other error stops the stream,
		/// clears the image and reconnects after a wait.
		/// </summary>
		private void VideoStreamService_OnError(object sender, VideoStreamErrorArgs e)
		{
            Log.Warn(e.Message + "  IsConfigurationError:" + e.IsConfigurationError);

            if (e.IsConfigurationError == false)
			{
				// try to reconnect
				lock (startStopLock)
				{
                    // if the service is null then it's because we have stopped/restarted it, should not try to reconnect
					if (videoStreamService == null)
						return;

					InternalStopVideoStream();
					ClearImage();

					Message = "Reconnecting...";

					// Clears a signal left by an earlier Set that had no waiter, so only a start
					// or stop during this wait cancels the reconnect.
					startStopEvent.Reset();
					var retryTimer = e.IsAccessDeniedError ? TimeSpan.FromMilliseconds(WaitWhenAccessDeniedInMs) : TimeSpan.FromSeconds(WaitRetryTimerInSeconds);
					var eventSignaled = startStopEvent.WaitOne(retryTimer);

					// On timeout the stream restarts; after an access-denied error it uses the
					// operator account credentials.
					if (!eventSignaled)
						InternalStartVideoStream(e.IsAccessDeniedError);
				}
			}
			else
			{
				// update status
				Message = e.Message;
			}
		}

		/// <summary>
		/// Writes the field directly so that clearing the image does not raise
		/// OnDestRectangleChanged. A call off the UI thread is passed to it, so the image is not
		/// disposed while a paint draws it.
		/// </summary>
		private void ClearImage()
		{
			if (Disposing)
				return;

			if (InvokeRequired)
			{
				BeginInvoke(new Action(ClearImage));
				return;
			}

			image?.Dispose();
			image = null;
			destRectangle = Rectangle.Empty;

			Invalidate();
		}

		/// <summary>
		/// An 18x18 button anchored to the top-right corner, hidden until the mouse enters a panel
		/// whose ShowLetterBoxButton is true.
		/// </summary>
		private void InitLetterBoxButton()
		{
			useLetterBoxesButton = new CheckBox
			{
				Appearance = Appearance.Button,
				Anchor = AnchorStyles.Top | AnchorStyles.Right,
				BackColor = TelvonexColors.Grey5,
				FlatStyle = FlatStyle.Flat,
				FlatAppearance =
				{
					BorderSize = 0,
					CheckedBackColor = TelvonexColors.Blue4
				},
				Image = ImageManipulator.Colorize(Resources.FitToWindow, Color.White),
				ImageAlign = ContentAlignment.MiddleCenter,
				Size = new Size(18, 18),
				Location = new Point(Width - 18, 0),
				Name = "useLetterBoxesButton",
				TabIndex = 0,
				TabStop = false,
				Visible = false
			};
			// The tooltip is set only on change. The constructor's switch of UseLetterBoxes from
			// false to true sets the first tooltip.
			useLetterBoxesButton.CheckedChanged += UseLetterBoxesButton_CheckedChanged;
			useLetterBoxesButton.MouseLeave += UseLetterBoxesButton_MouseLeave;

			Controls.Add(useLetterBoxesButton);
		}
	}
}
