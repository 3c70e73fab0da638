/*
 * Reads a continuous HTTP response on a dedicated thread, where each frame is preceded by a text
 * header carrying Content-Length. For each frame it reads a fixed 256-byte block, finds the blank
 * line ending the header, and parses the length. It keeps the bytes after the header, reads the
 * rest of the body, decodes it into the shared image under a lock and raises OnNewImage. Stop
 * aborts the request; failures are classified and reported through OnError.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Telvonex.ApplicationTracking;
using Telvonex.LoggerRegistryConfig;

namespace Telvonex.RadarTrackingTrayApp.VideoStream
{
    internal sealed class JpegStreamService : IVideoStreamService
    {
        /// <summary>
        /// Guards lastImage, which the worker thread writes and Image reads from any thread.
        /// </summary>
        private readonly object imageLock = new object();
        private StreamState streamState;
        private Image lastImage;

        public JpegStreamService()
        {
        }

        public event EventHandler OnNewImage;

        public event VideoStreamErrorHandler OnError;

        public string Url { get; set; }

        public ICredentials Credentials { get; set; }

        public Image Image
        {
            get
            {
                lock (imageLock)
                {
                    return lastImage;
                }
            }
        }

        public void Start()
        {
            streamState = new StreamState();
            // The worker captures this local, so a later Start that replaces streamState does not
            // switch the running thread's state.
            var state = streamState;

            var request = (HttpWebRequest)WebRequest.Create(new Uri(Url));
            request.Credentials = Credentials;
            // The ten-second limit covers both getting the response and each later read on the
            // stream.
            request.Timeout = request.ReadWriteTimeout = 10000; // 10 seconds

            streamState.Request = request;

            // Loops until an exception ends it, including the one caused by Stop. OnNewImage and
            // OnError are raised on this worker thread, not the caller's.
            var thread = new Thread(() =>
            {
                try
                {
                    state.StreamResponse = ((HttpWebResponse)request.GetResponse()).GetResponseStream();

                    while (true)
                    {
                        if (ReadHeader(state))
                        {
                            ReadContent(state);
                        }
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            });
            thread.Start();
        }

        public void Stop()
        {
            // Does nothing before the first Start. Aborting makes the worker's blocked call throw;
            // a WebException with RequestCanceled status is dropped silently by HandleException.
            streamState?.Request.Abort();
        }

        private bool ReadHeader(StreamState state)
        {
            Stream responseStreamReader = state.StreamResponse;

            var size = 0;
            do
            {
                int bytesRead;
                try
                {
                    // Read may return fewer bytes than asked, so the loop continues until exactly
                    // MaxHeaderSize bytes are buffered.
                    bytesRead = responseStreamReader.Read(state.ReadBuffer, size, StreamState.MaxHeaderSize - size);
                }
                catch (IOException ex)
                {
                    // Converting to WebException with ConnectionClosed makes HandleException treat
                    // the failure as a network fault, not a configuration error.
                    throw new WebException(ex.Message, WebExceptionStatus.ConnectionClosed);
                }

                if (bytesRead == 0)
                {
                    throw new WebException("Connection closed", WebExceptionStatus.ConnectionClosed);
                }

                size += bytesRead;
            }
            while (size < StreamState.MaxHeaderSize);

            var headerText = Encoding.ASCII.GetString(state.ReadBuffer, 0, size);
            var headerEndIdx = headerText.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            // Without a blank line in the block, those 256 bytes are discarded, and the next call
            // reads a fresh block.
            if (headerEndIdx == -1)
            {
                return false;
            }

            // Steps past the blank line. If it starts at index 96, the header is bytes 0-99 and
            // the remaining 156 buffered bytes are the start of the image.
            headerEndIdx += 4;
            state.CurrentImageSize = ParseContentLength(headerText.Substring(0, headerEndIdx));

            var contentSize = size - headerEndIdx;

            // A new stream for each frame: the image decoded from the last one still reads it.
            state.DataBufferStream = new MemoryStream();
            state.DataBufferStream.Write(state.ReadBuffer, headerEndIdx, contentSize);

            return true;
        }

        private void ReadContent(StreamState state)
        {
            // Position equals the body bytes already buffered. With Content-Length 5000 and 156
            // buffered, 4844 remain. When the header block already held the whole frame, the
            // difference is zero or negative and nothing more is read.
            var bytesToRead = state.CurrentImageSize - (int)state.DataBufferStream.Position;
            while (bytesToRead > 0)
            {
                // Reads in chunks of at most 64 KiB and never beyond the current frame, so the
                // next header stays unread.
                var read = state.StreamResponse.Read(state.ReadBuffer, 0, Math.Min(bytesToRead, StreamState.MaxReadSize));
                if (read == 0)
                {
                    throw new WebException("Connection closed", WebExceptionStatus.ConnectionClosed);
                }

                state.DataBufferStream.Write(state.ReadBuffer, 0, read);
                bytesToRead -= read;
            }

            try
            {
                lock (imageLock)
                {
                    // The frame is decoded from its start. A failed decode only logs, and the
                    // previous image is kept.
                    state.DataBufferStream.Position = 0;
                    lastImage = Image.FromStream(state.DataBufferStream);
                }

                // Raised outside the lock, only after a successful decode.
                OnNewImage?.Invoke(this, EventArgs.Empty);
            }
            catch (ArgumentException) { Log.Warn("Failed to create image from stream"); }
        }

        private int ParseContentLength(string header)
        {
            // Multiline mode matches each "Name:value" line. The value keeps its leading space and
            // the trailing carriage return, which int.TryParse accepts as whitespace.
            var matches = Regex.Matches(header, "^([^\\:\\s]+)\\:(.+)$", RegexOptions.Multiline);
            var contentLength = 0;
            foreach (Match match in matches)
            {
                if (match.Groups[1].Value != "Content-Length")
                {
                    continue;
                }

                // The name match is case-sensitive and only the first Content-Length counts. If it
                // is missing or unparsable the result is 0, so no body bytes are read.
                int.TryParse(match.Groups[2].Value, out contentLength);
                break;
            }

            return contentLength;
        }

        private void HandleException(Exception ex)
        {
            bool isConfigurationError = false;
            bool isAccessDeniedError = false;
            switch (ex)
            {
                case WebException webEx:
                    {
                        if (webEx.Status == WebExceptionStatus.RequestCanceled)
                        {
                            return;
                        }

                        // Without subscribers the flag is not computed, since the event below
                        // would not be raised anyway.
                        if (OnError != null)
                        {
                            isConfigurationError = IsConfigurationError(webEx);
                        }

                        // ProtocolError covers every HTTP error status response, such as 401 or
                        // 404, and all of them are flagged as access denied.
                        if (webEx.Status == WebExceptionStatus.ProtocolError)
                        {
                            isAccessDeniedError = true;
                        }

                        break;
                    }

                // IOException raised outside ReadHeader, for example during ReadContent, lands
                // here and counts as a configuration error.
                case IOException _:
                    isConfigurationError = true;
                    break;

                default:
                    TrackerFactory.Instance.TrackError("JPEG stream exception", ex);
                    isConfigurationError = true;
                    break;
            }

            OnError?.Invoke(this, new VideoStreamErrorArgs(ex.Message, isConfigurationError, isAccessDeniedError));
        }

        private static bool IsConfigurationError(WebException ex)
        {
            // Timeouts, connection failures, closed connections, receive failures and HTTP errors
            // count as non-configuration problems. Any other status, such as NameResolutionFailure
            // or TrustFailure, is treated as a configuration error.
            return ex.Status != WebExceptionStatus.Timeout
                && ex.Status != WebExceptionStatus.ConnectFailure
                && ex.Status != WebExceptionStatus.PipelineFailure
                && ex.Status != WebExceptionStatus.ConnectionClosed
                && ex.Status != WebExceptionStatus.ReceiveFailure
                && ex.Status != WebExceptionStatus.ProtocolError;
        }
    }

    internal sealed class StreamState
    {
        public const int MaxHeaderSize = 256;
        public const int MaxReadSize = 65536;

        /// <summary>
        /// One 64 KiB buffer serves both the fixed header block and the body chunks.
        /// </summary>
        public byte[] ReadBuffer { get; } = new byte[MaxReadSize];

        public int CurrentImageSize { get; set; }

        public HttpWebRequest Request { get; set; }

        public Stream StreamResponse { get; set; }

        /// <summary>
        /// The initial stream is replaced by ReadHeader for every frame.
        /// </summary>
        public MemoryStream DataBufferStream { get; set; } = new MemoryStream();
    }
}
