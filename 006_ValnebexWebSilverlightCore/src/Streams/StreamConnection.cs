using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.Logs;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;

namespace Valnebex.Web.Silverlight.Core.Streams
{
    /// <summary>
    /// One stream request to the web server and the reading of its reply: the Stream-Context
    /// header, then parts of "--myboundary", "Content-Type" (image/jpeg, image/h264, audio/...,
    /// or EOF), an optional "Content-Timestamp" (ms since 1601 UTC), "Content-Length", a blank
    /// line and the bytes, lines ending in CRLF. What is read goes to the frame handler.
    /// </summary>
    public class StreamConnection
    {
        private const string BOUNDARY = "--myboundary";

        private readonly IFrameHandler _handler;
        private readonly string _url;
        private HttpWebRequest _request;
        private System.IO.Stream _responseStream;
        private volatile bool _bRunning;
        private ulong _nContextId;

        /// <param name="handler">receives frames and events</param>
        /// <param name="sRelativeUrl">the request below the server's base address, e.g. camera/{uri}/stream?...</param>
        public StreamConnection(IFrameHandler handler, string sRelativeUrl)
        {
            _handler = handler;
            _url = SourceHost.BasicUrl + sRelativeUrl;
        }

        /// <summary>
        /// The server's context of this stream (0 until the reply is in).
        /// </summary>
        public ulong ContextId
        {
            get { return _nContextId; }
        }

        /// <summary>
        /// True once the server ended the stream with an EOF part.
        /// </summary>
        public bool EndOfFile { get; private set; }

        /// <summary>
        /// Sample rate handed on with audio parts.
        /// </summary>
        public int AudioSampleRate { get; set; }

        /// <summary>
        /// Sends the request and waits for the reply header; false when the server refused or
        /// could not be reached.
        /// </summary>
        public bool Open()
        {
            string url = _url;
            MasterViewModel masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            if (masterViewModel != null)
                url += (url.Contains("?") ? "&" : "?") + "valnebex_id=" + masterViewModel.SessionValnebexId;

            try
            {
                _request = (HttpWebRequest)WebRequest.Create(url);
                _request.Method = HttpUtil.GET;
                _request.Timeout = Timeout.Infinite;
                _request.ReadWriteTimeout = Timeout.Infinite;
                // A stream holds its connection for its whole life; the other requests to the
                // server need connections beside it, as the browser's stack gives them.
                if (_request.ServicePoint.ConnectionLimit < 64)
                    _request.ServicePoint.ConnectionLimit = 64;
                if (!string.IsNullOrEmpty(HttpUtil.WebApiVersion))
                    _request.Accept = "application/vnd.valnebex.viconmobile-v" + HttpUtil.WebApiVersion;

                HttpWebResponse response = (HttpWebResponse)_request.GetResponse();
                ulong.TryParse(response.Headers["Stream-Context"], NumberStyles.Integer, CultureInfo.InvariantCulture, out _nContextId);
                _responseStream = new BufferedStream(response.GetResponseStream());
                _bRunning = true;
                return true;
            }
            catch (Exception ex)
            {
                LogService.LogError("StreamConnection::Open: " + url.Split('?')[0] + " failed - " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads parts until the server ends the stream or Close is called. An EOF part ends it
        /// as end of file; a connection that ends otherwise, not closed by us, as end of stream.
        /// </summary>
        public void Run()
        {
            bool bEndOfFile = false;
            try
            {
                while (_bRunning)
                {
                    string sLine = ReadLine();
                    if (sLine == null)
                        break;
                    if (!sLine.Contains(BOUNDARY))
                        continue;

                    string sContentType = ReadLine();
                    if (sContentType == null)
                        break;
                    if (sContentType.Contains("EOF"))
                    {
                        bEndOfFile = true;
                        break;
                    }
                    if (!sContentType.StartsWith("Content-Type: "))
                        continue;
                    sContentType = sContentType.Substring("Content-Type: ".Length).Trim();

                    ulong nTimeStamp = 0;
                    int nLength = -1;
                    // Headers up to the blank line: the timestamp is optional.
                    while ((sLine = ReadLine()) != null && sLine.Length > 0)
                    {
                        if (sLine.StartsWith("Content-Timestamp: "))
                            ulong.TryParse(sLine.Substring("Content-Timestamp: ".Length).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out nTimeStamp);
                        else if (sLine.StartsWith("Content-Length: "))
                            int.TryParse(sLine.Substring("Content-Length: ".Length).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out nLength);
                    }
                    if (sLine == null)
                        break;
                    if (nLength < 0)
                        continue;

                    byte[] aBytes = ReadBlock(nLength);
                    if (aBytes == null)
                        break;

                    HandlePart(sContentType, aBytes, nTimeStamp);
                }
            }
            catch (Exception ex)
            {
                if (_bRunning)
                    LogService.LogError("StreamConnection::Run: context " + _nContextId + " - " + ex.Message);
            }

            bool bClosedByUs = !_bRunning;
            Close(false);

            EndOfFile = bEndOfFile;
            if (bEndOfFile)
                _handler.OnEventEndOfFile(_nContextId);
            else if (!bClosedByUs)
                _handler.OnEventEndOfStream(_nContextId);
        }

        /// <summary>
        /// Ends the reading; with bStopOnServer the server is asked to stop the stream too.
        /// </summary>
        public void Close(bool bStopOnServer)
        {
            _bRunning = false;
            if (bStopOnServer && _nContextId != 0)
                HttpUtil.RequestGetWebResponse(string.Format("{0}stop-stream?streamcontext={1}", SourceHost.BasicUrl, _nContextId), null, OnReplyStopStream, null);

            HttpWebRequest request = _request;
            if (request != null)
            {
                try { request.Abort(); }
                catch (Exception) { }
            }
            System.IO.Stream responseStream = _responseStream;
            if (responseStream != null)
            {
                try { responseStream.Close(); }
                catch (Exception) { }
            }
        }

        private static void OnReplyStopStream(WebResponse webResponse, object state)
        {
            if (webResponse != null)
                webResponse.Close();
        }

        private void HandlePart(string sContentType, byte[] aBytes, ulong nTimeStamp)
        {
            switch (sContentType)
            {
                case "image/jpeg":
                    _handler.HandleNewVideoFrame(aBytes, VideoFormat.JPEG, nTimeStamp, 0, 0);
                    break;
                case "image/h264":
                    _handler.HandleNewVideoFrame(aBytes, VideoFormat.H264, nTimeStamp, 0, 0);
                    break;
                case "image/mpeg":
                    _handler.HandleNewVideoFrame(aBytes, VideoFormat.MPEG, nTimeStamp, 0, 0);
                    break;
                default:
                    if (sContentType.StartsWith("audio/"))
                        _handler.HandleNewAudioFrame(aBytes, AudioSampleRate, nTimeStamp);
                    else
                        _handler.OnEventUnsupportedFormat(_nContextId);
                    break;
            }
        }

        /// <summary>
        /// One line without its CR LF; null at the end of the stream.
        /// </summary>
        private string ReadLine()
        {
            List<byte> line = new List<byte>();
            while (true)
            {
                int b = _responseStream.ReadByte();
                if (b < 0)
                    return line.Count > 0 ? Encoding.UTF8.GetString(line.ToArray(), 0, line.Count) : null;
                if (b == 10)
                    break;
                if (b != 13)
                    line.Add((byte)b);
            }
            return Encoding.UTF8.GetString(line.ToArray(), 0, line.Count);
        }

        private byte[] ReadBlock(int nLength)
        {
            byte[] data = new byte[nLength];
            int nTotal = 0;
            while (nTotal < nLength)
            {
                int nRead = _responseStream.Read(data, nTotal, nLength - nTotal);
                if (nRead <= 0)
                    return null;
                nTotal += nRead;
            }
            return data;
        }
    }
}
