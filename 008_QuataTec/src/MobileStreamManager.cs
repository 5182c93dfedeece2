/*
 * Receives a camera stream over an HTTP response in which each part is a boundary line, a
 * Content-Type line, an optional Content-Timestamp line, a Content-Length line, a blank line and
 * then that many frame bytes. JPEG frames are shown in a PictureBoxForm along with a frame-rate
 * caption. Callers construct the manager and call Initialize, which obtains the response if none
 * was given and starts a background thread running ThreadProc. Later they call Terminate, which
 * stops that thread and writes the optional frame-time log to a file. The reader thread pulls
 * bytes through ConsumeMoreBytes into a shared buffer, line and block reads take data from it, and
 * a running error count shared by these methods decides when reading gives up.
 */
using System;
using System.Net;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using System.Drawing;

namespace QuataTec
{
    /// <summary>
    /// Holds one stream session; the buffer, error count and statistics fields are used by the
    /// reader thread that GetStreamOfData starts, while Terminate acts on the same fields from the
    /// caller's thread.
    /// </summary>
    public class MobileStreamManager
    {
        /// <summary>
        /// Session lifecycle: Initialize moves Deactivated to Activating, GetStreamOfData moves it
        /// to Activated, and the end of the reader thread or a failed start returns it to
        /// Deactivated.
        /// </summary>
        public enum ActionState
        {
            Deactivated = 0,
            Deactivating = 1,
            Activating = 2,
            Activated = 3
        }

        /// <summary>
        /// Frame encodings mapped from the Content-Type text by ContentTypeToVideoFormat; only JPEG
        /// frames are decoded and shown.
        /// </summary>
        public enum VideoFormat
        {
            JPEG = 0,
            MPEG = 1,
            H264 = 2,
            Unknown = 3
        }


        /// <summary>
        /// Running count of read failures shared by the reader methods. Failed reads, zero-byte
        /// reads and a bad content-type line raise it, and a full-length read in ConsumeMoreBytes
        /// sets it back to 0. ThreadProc resets the statistics while it equals 1 and leaves its
        /// loop at MAX_ERRORS_TO_BREAK; the buffered reads throw once it exceeds that limit.
        /// </summary>
        private int _nReadErrors = 0;

        private Thread      _eventsThread           = null;
        private HttpWebResponse  _httpWebResponse    = null;
        private HttpWebRequest _currentHttpRequest   = null;
        private string      _url                    = null;
        /// <summary>
        /// Bytes taken from the response stream but not yet consumed. Line and block reads take
        /// from its front and ConsumeMoreBytes appends at its end, so bytes read past one frame
        /// stay here for the next header line.
        /// </summary>
        private List<byte>  _currentBuffer          = new List<byte>();
        /// <summary>
        /// Set by GetStreamOfData before the thread starts and cleared by Terminate; the read loops
        /// check it between reads so the reader stops.
        /// </summary>
        private bool        _bRunning               = false;
        private bool        _bLogToFile             = false;

        // statistics
        private const int FPS_UPDATE_WINDOW = 1000; // in milliseconds
        /// <summary>
        /// Number of one-window samples in the moving average behind FPS and KBPS.
        /// </summary>
        private const int MOVING_WINDOW_LENGTH = 5; // = 5 secs
        /// <summary>
        /// Bytes requested per refill while searching the buffer for a line end.
        /// </summary>
        private const int DATA_PER_LINE = 1024; // Max bytes per line
        /// <summary>
        /// ThreadProc leaves its loop once the error count reaches this value, and buffered reads
        /// throw once the count is above it.
        /// </summary>
        private const int MAX_ERRORS_TO_BREAK = 50;
        /// <summary>
        /// Read timeout, in milliseconds, applied to the response stream in ThreadProc.
        /// </summary>
        private const int READ_TIMEOUT = 1000;
        /// <summary>
        /// Initial capacity of the in-memory frame-time log; the MemoryStream grows past it when
        /// needed.
        /// </summary>
        private const int LOG_STREAM_INITIAL_BYTES = 1000000; // 1 MB in bytes

        /// <summary>
        /// Frame and byte counts at the last rate calculation, subtracted from the current counts
        /// to get the amounts for the latest window.
        /// </summary>
        private ulong  _uPreviousFrameCount     = 0;
        private ulong  _uPreviousByteCount      = 0;
        private ulong  _uCurrentFrameCount      = 0;
        private ulong  _uCurrentByteCount       = 0;
        /// <summary>
        /// _uFps and _uKBps hold the rates of the latest window; _uAvgFps and _uAvgKBps hold their
        /// moving averages, which FPS and KBPS return.
        /// </summary>
        private ulong  _uFps                    = 0;
        private ulong  _uKBps                   = 0;
        private ulong  _uAvgFps                 = 0;
        private ulong  _uAvgKBps                = 0;
        /// <summary>
        /// Sums of the samples now held in the moving-window queues; _uStatCount counts the samples
        /// taken since the last reset.
        /// </summary>
        private ulong  _uMovingSumFps           = 0;
        private ulong  _uMovingSumKBps          = 0;
        private ulong  _uStatCount              = 0;

        /// <summary>
        /// Response body stream, assigned in ThreadProc and also closed by Terminate from the
        /// caller's thread.
        /// </summary>
        private Stream _responseStream          = null;

        private ActionState    _state           = ActionState.Deactivated;

        /// <summary>
        /// Display target; when null, frames are still parsed and counted but not decoded.
        /// </summary>
        private PictureBoxForm _picture         = null;

        // debug
        private MemoryStream _streamFrameTime   = null;
        /// <summary>
        /// Writer over _streamFrameTime for frame and statistics times; both are created only when
        /// file logging was requested, and Terminate writes them out.
        /// </summary>
        private StreamWriter _writerFrameTime   = null;

        /// <summary>
        /// Value of the response's Stream-Context header, used in messages and in the log file
        /// name; it stays null when no response existed at Initialize.
        /// </summary>
        private string _stream_context          = null;

        /// <summary>
        /// Time of the last rate calculation, or of the first frame after a reset.
        /// </summary>
        private DateTime _dtLastUpdate          = DateTime.Now;
        /// <summary>
        /// Hold the last MOVING_WINDOW_LENGTH samples and are created in Initialize; ResetFps and
        /// UpdateFps dereference them, so both need Initialize to have run.
        /// </summary>
        Queue<ulong> _qFpsMovingWin             = null;
        Queue<ulong> _qKBpsMovingWin            = null;
 
        //----------------------------------------------------------------------------
        // Purpose: thread entry
        //----------------------------------------------------------------------------
        private void ThreadProc(Object obj)
        {
            Byte[] data = null;
            String sLine = null;
            String sContentType = null;

            string sOut = string.Format("MobileStreamManager({0})::::ThreadProc: Thread started", _stream_context);
            TestConsole.Write(sOut, TestConsole.StringType.eDefault);

            // GetStreamOfData passes the response as the thread argument.
            HttpWebResponse webResponse = obj as HttpWebResponse;

            // The using block disposes the response stream when the loop ends, whatever the
            // reason.
            using (_responseStream = webResponse.GetResponseStream())
            {
                _responseStream.ReadTimeout = READ_TIMEOUT;

                // Each pass reads one part: a boundary line, a content-type line and, through
                // ReadFrame, the rest of the frame. Any line that does not match what is expected
                // restarts the pass, so the loop resyncs by skipping lines until the next
                // boundary.
                while (_bRunning)
                {
                    // Reset the FPS counting in case of error or Pause
                    if (_nReadErrors == 1)
                    {
                        // While the error count is exactly 1 the statistics are cleared, so FPS
                        // shows 0; this repeats on every pass for as long as the count stays at 1.
                        ResetFps();
                    }
                    else
                    {
                        // At this many errors the thread stops, and the state becomes Deactivated
                        // below.
                        if (_nReadErrors >= MAX_ERRORS_TO_BREAK)
                        {
                            break;
                        }
                    }

                    // Expect --myboundary
                    try
                    {
                        // A stop request also lands here: with _bRunning false the buffered read
                        // throws, the error is counted, and the loop condition then ends the
                        // thread.
                        data = ReadLineFromStream();
                    }
                    catch (Exception e)
                    {
                        Exception inner = e.InnerException;
                        sOut = string.Format("MobileStreamManager({0})::ThreadProc: ReadLineFromStream threw - {1}", _stream_context, e.Message);
                        TestConsole.Write(sOut, TestConsole.StringType.eError);
                        _nReadErrors++;
                        continue;
                    }
                    sLine = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
                    // Anything other than a boundary line is dropped one line at a time. This
                    // includes frame bytes left unread after an unknown content type.
                    if (true == string.IsNullOrEmpty(sLine) || (sLine.Contains("--myboundary") == false))
                    {
                        Thread.Sleep(1);
                        continue;
                    }

                    // Expect Content-Type: image/jpeg or EOF
                    try
                    {
                        data = ReadLineFromStream();
                    }
                    catch (Exception e)
                    {
                        Exception inner = e.InnerException;
                        sOut = string.Format("MobileStreamManager({0})::ThreadProc: ReadLineFromStream threw - {1}", _stream_context, e.Message);
                        TestConsole.Write(sOut, TestConsole.StringType.eError);
                        _nReadErrors++;
                        continue;
                    }
                    sLine = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
										// An EOF line in place of the content type ends the stream
										// without counting an error.
										if (false == string.IsNullOrEmpty(sLine) && sLine.Contains("EOF") == true)
                    {
                        sOut = string.Format("MobileStreamManager({0})::ThreadProc: Recieved EOF.Ending the thread!!!", _stream_context);
                        TestConsole.Write(sOut, TestConsole.StringType.eError);
                        _state = ActionState.Deactivated;
                        break;
                    }
                    // A wrong line here counts as an error, unlike a wrong boundary line.
                    if (true == string.IsNullOrEmpty(sLine) || (sLine.Contains("Content-Type: ") == false))
                    {
                        sOut = string.Format("MobileStreamManager({0})::ThreadProc: Receieved {1} instead of ContentType", _stream_context, sLine);
                        TestConsole.Write(sOut, TestConsole.StringType.eError);
                        Thread.Sleep(1);
                        // Increse the Thread error flag
										    _nReadErrors++;
                        continue;
                    }
                    // Example: "Content-Type: image/jpeg" leaves "image/jpeg", which must match a
                    // case below exactly.
                    sContentType = sLine.Replace("Content-Type: ", "");
                    // For types other than these two, the remaining headers and data stay in the
                    // buffer, and the next pass skips them while searching for a boundary.
                    switch (sContentType)
                    {
                        case "image/jpeg":
                        case "image/h264":
                            {
                                // if content type is image/jpeg or image/h264 then always use the attached timestamp
                                ReadFrame(sContentType);
                                break;                            
                            }
                        default:
                            {
                                sOut = string.Format("MobileStreamManager({0})::ThreadProc: Unknown video content type - {1}",
                                                        _stream_context, sContentType);
                                TestConsole.Write(sOut, TestConsole.StringType.eError);
                                break;
                            }
                    }
                }
            }
            sOut = string.Format("MobileStreamManager({0})::::ThreadProc: Thread ended", _stream_context);
            TestConsole.Write(sOut, TestConsole.StringType.eDefault);

            lock (this)
            {
                // Whatever ended the loop, the state returns to Deactivated, which is the state
                // Initialize requires.
                _state = ActionState.Deactivated;
            }
        }

        //----------------------------------------------------------------------------
        // Purpose: Process a received video frame
        //----------------------------------------------------------------------------
        private void ReadFrame(string sContentType)
        {
            // Reads the rest of one part after the content type: an optional "Content-Timestamp:
            // <ulong>" line, a "Content-Length: <int>" line, a blank line and the frame bytes,
            // then passes the frame on. Parse failures return without raising the error count,
            // which leaves ThreadProc to resync on the next boundary; read exceptions do raise it.
            ulong   iTimeStamp  = 0;
            Byte[]  data        = null;
            Byte[]  aFrameBytes = null;
            int     nLength     = 0;
            String  sLine       = null;
            String  sTime       = null;
            String  sLength     = null;
            bool    bTimePresent = false;
            string sOut;

            // first comes timestamp or Length
            try
            {
                data = ReadLineFromStream();
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException;
                sOut = string.Format("MobileStreamManager({0})::ReadFrame: ReadLineFromStream threw - {1}", _stream_context, e.Message);
                TestConsole.Write(sOut, TestConsole.StringType.eError);
                _nReadErrors++;
                return;
            }
            sLine = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
            if (true == string.IsNullOrEmpty(sLine))
            {
                sOut = string.Format("MobileStreamManager({0})::ReadFrame: Receieved {1} instead of TimeStamp", _stream_context, sLine);
                TestConsole.Write(sOut, TestConsole.StringType.eError);
                Thread.Sleep(1);
                return;
            }

            // When the first line is not a timestamp it is treated as the length line, and
            // iTimeStamp stays 0, which HandleNewVideoFrame reads as having no camera time.
            if (sLine.Contains("Content-Timestamp: ") == true) //Time stamp present
            {
                sTime = sLine.Replace("Content-Timestamp: ", "");

                if (ulong.TryParse(sTime, out iTimeStamp) == false)
                {
                    sOut = string.Format("MobileStreamManager({0})::ReadFrame: Failed to parse timestamp - {1}", _stream_context, sTime);
                    TestConsole.Write(sOut, TestConsole.StringType.eError);
                    Thread.Sleep(1);
                    return;
                }
                else
                {
                    bTimePresent = true;
                }
            }
            else
            {
                // no timestamp hence reset the timestamp flag to false
                bTimePresent = false;
            }
                        
            // A further line is read for the length only when a timestamp line was consumed.
            if (bTimePresent == true)
            {
                // second comes Length
                try
                {
                    data = ReadLineFromStream();
                }
                catch (Exception e)
                {
                    Exception inner = e.InnerException;
                    sOut = string.Format("MobileStreamManager({0})::ReadFrame: ReadLineFromStream threw - {1}", _stream_context, e.Message);
                    TestConsole.Write(sOut, TestConsole.StringType.eError);
                    _nReadErrors++;
                    return;
                }
                sLine = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
            }

            if (true == string.IsNullOrEmpty(sLine) || (sLine.Contains("Content-Length: ") == false))
            {
                sOut = string.Format("MobileStreamManager({0})::ReadFrame: Receieved {1} instead of Length", _stream_context, sLine);
                TestConsole.Write(sOut, TestConsole.StringType.eError);
                Thread.Sleep(1);
                return;
            }
            sLength = sLine.Replace("Content-Length: ", "");

            // Example: "Content-Length: 4096" gives nLength 4096, the number of frame bytes read
            // below.
            if (int.TryParse(sLength, out nLength) == false)
            {
                sOut = string.Format("MobileStreamManager({0})::ReadFrame: Failed to parse length - {1}", _stream_context, sLength);
                TestConsole.Write(sOut, TestConsole.StringType.eError);
                Thread.Sleep(1);
                return;
            }

            // Read a blank line
            try
            {
                // Separator between the headers and the data; its content is ignored.
                ReadLineFromStream();
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException;
                sOut = string.Format("MobileStreamManager({0})::ReadFrame: ReadLineFromStream threw - {1}", _stream_context, e.Message);
                TestConsole.Write(sOut, TestConsole.StringType.eError);
                _nReadErrors++;
                return;
            }

            // read frame data
            try
            {
                // A length of 0 returns null, which HandleNewVideoFrame treats as an empty frame.
                aFrameBytes = ReadBlockFromStream(nLength);
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException;
                sOut = string.Format("MobileStreamManager({0})::ReadFrame: ReadBlockFromStream threw - {1}", _stream_context, e.Message);
                TestConsole.Write(sOut, TestConsole.StringType.eError);
                _nReadErrors++;
                return;
            }

            // H.264 frames are passed on as well; HandleNewVideoFrame filters them out by format.
            HandleNewVideoFrame(aFrameBytes, ContentTypeToVideoFormat(sContentType), iTimeStamp, 0, 0);
        }

        /// <summary>
        /// Counts and shows one frame. Only JPEG frames get past the first switch, so other formats
        /// are neither counted in the rates nor shown. The frame rate is updated before the empty
        /// check, so empty frames count as frames but add no bytes. A frame's bytes are added after
        /// UpdateFps runs, so they fall into whichever window is calculated next.
        /// </summary>
        private void HandleNewVideoFrame(Byte[] aFrameBytes, VideoFormat format, ulong timeStamp, int width, int height)
        {
            switch (format)
            {
                case VideoFormat.JPEG:
                    break;
                default:
                    return;
            }

            DateTime dtNow = DateTime.Now;

            UpdateFps(dtNow);

            bool bEmpty = ((aFrameBytes == null) || (aFrameBytes.Length == 0));
            string sIsFrameStr = bEmpty ? "Empty" : "Frame";
            
            // A nonzero timestamp is taken as milliseconds on the Windows file-time scale:
            // multiplying by 10000 gives 100-nanosecond ticks, and FromFileTime converts those to
            // local time. Example: 1500 becomes 15,000,000 ticks, 1.5 seconds after the file-time
            // epoch.
            if (timeStamp != 0)
            {
                // display camera time in the image using the frame meta data received
                long longTime = (long) timeStamp * 10000;
                DateTime camTime = DateTime.FromFileTime(longTime);
                string frameTimeString = camTime.ToString("dd/MM/yyyy HH:mm:ss.fff");
                frameTimeString += "    FPS=";
                // FPS is the moving average, not the rate of the latest window.
                frameTimeString += FPS;

                if (_picture != null)
                    _picture.SetInfo(frameTimeString);
                
                if (_writerFrameTime != null)
                    _writerFrameTime.WriteLine("{0} for {1} @ {2}", sIsFrameStr, frameTimeString, dtNow.ToString("dd-MM-yyyy HH:mm:ss.fff"));   
            }
            else
            {
                // display machine time in the image using the frame current time
                string frameTimeString = "    FPS=" + FPS;
                if (_picture != null)
                    _picture.SetInfo(frameTimeString);

                if (_writerFrameTime != null)
                    _writerFrameTime.WriteLine("{0} @ {1}", sIsFrameStr, dtNow.ToString("dd-MM-yyyy HH:mm:ss.fff"));   
            }



            if (true == bEmpty) return;

            // Only non-empty frames add to the byte count behind KBPS.
            _uCurrentByteCount += (uint)aFrameBytes.Length;

            // Decoding or display failures drop the frame silently and do not raise the error
            // count.
            try
            {
                if (_picture != null)
                {
                    Image image = null;
                    // The decoded image is copied into a new Bitmap because an Image from
                    // Image.FromStream needs its stream kept open, and this memory stream is
                    // disposed when the using block ends.
                    using (MemoryStream memStreamF = new MemoryStream(aFrameBytes))
                    {
                        if (null != memStreamF)
                            using (Image decoded = Image.FromStream(memStreamF))
                                image = new Bitmap(decoded);
                    }
                    aFrameBytes = null;
                    if (null != image)
                        _picture.SetPicture(image);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Matches the content-type text exactly; any other string, including different casing,
        /// gives Unknown.
        /// </summary>
        private VideoFormat ContentTypeToVideoFormat(string sContentType)
        {
            switch (sContentType)
            {
                case "image/jpeg":
                    return VideoFormat.JPEG;
                case "image/h264":
                    return VideoFormat.H264;
                default:
                    return VideoFormat.Unknown;
            }
        }


        //----------------------------------------------------------------------------
        // Purpose: return a line from the stream
        //----------------------------------------------------------------------------
        private Byte[] ReadLineFromStream(Stream stream)
        {
            // Unbuffered line reader: it pulls one byte at a time from the given stream, skips CR
            // and stops at LF, which is left out of the result. A Read result of 0 or -1 is
            // treated as a timeout and retried after 1 ms; if _bRunning turns false, the bytes
            // collected so far are returned.
            int nRead;
            Byte[] data = new Byte[1];
            List<byte> newLine = new List<byte>();

            while (_bRunning?true:false)
            {
                // Get a byte
                nRead = stream.Read(data, 0, 1);
                if ((nRead == 0) || (nRead == -1)) // Timeout or some sort of error
                {
                    Thread.Sleep(1);
                    continue;
                }

                // Check for CR, which we will swallow
                if (data[0] == 13) continue;

                // Check for LF and break out if we find it
                if (data[0] == 10) break;

                // Otherwise stash the byte and continue
                newLine.Add(data[0]);
            }

            return newLine.ToArray();
        }


        //----------------------------------------------------------------------------
        // Purpose: return a line from the buffered stream
        //----------------------------------------------------------------------------
        private Byte[] ReadLineFromStream()
        {
            // Returns the next line from _currentBuffer without its line end, refilling the buffer
            // as needed and rescanning it from the start after each refill. It throws when
            // stopping or when errors exceed MAX_ERRORS_TO_BREAK, and ThreadProc and ReadFrame
            // count that throw as an error.
            Byte[] data = null;
            int nLineEnd = -1;
            int nDataLength = 0;
            int nRead;

            // Keep reading until we consume a line whilst running
            while (nLineEnd == -1)
            {
                // An empty buffer is refilled before scanning. A failed refill only raises the
                // error count, so the loop keeps trying until a stop or the limit check throws.
                if (_currentBuffer.Count == 0) ConsumeMoreBytes(DATA_PER_LINE);
                if (false == _bRunning) throw new Exception("Got request to stop running");
                if (_nReadErrors > MAX_ERRORS_TO_BREAK) throw new Exception("Reached MAX_ERRORS_TO_BREAK");

                // Track progress until we reach CR/LF
                nDataLength = 0;
                // nDataLength counts the non-CR bytes before the first LF. Example:
                // "Content-Length: 42" followed by CR LF gives nDataLength 18, with the LF at
                // index 19.
                for (nRead = 0; nRead < _currentBuffer.Count; ++nRead)
                {
                    // Swallow CR
                    if (_currentBuffer[nRead] == 13) continue;

                    // Capture LF and break
                    if (_currentBuffer[nRead] == 10)
                    {
                        nLineEnd = nRead;
                        break;
                    }

                    // Increment
                    nDataLength++;
                }

                if (false == _bRunning) throw new Exception("Got request to stop running");

                // If no line termination found then attempt to consume more bytes on next upper-level try
                if (nLineEnd == -1) ConsumeMoreBytes(DATA_PER_LINE);
            }

            // Copy to a new data array
            data = new Byte[nDataLength];
            // The first nDataLength bytes are copied, then nDataLength + 2 bytes are removed to
            // drop the CR and LF; in the example that is 20 bytes. This matches the line only when
            // a single CR sits right before the LF.
            for (nRead = 0; nRead < nDataLength; ++nRead) data[nRead] = _currentBuffer[nRead];

            // Remove from the buffer
            _currentBuffer.RemoveRange(0, nDataLength + 2);
            return data;
        }

        //----------------------------------------------------------------------------
        // Purpose: return a block from the stream
        //----------------------------------------------------------------------------
        private Byte[] ReadBlockFromStream(Stream stream, int nBytesToRead)
        {
            // Unbuffered block reader: it fills an array of nBytesToRead, each read asking only
            // for the still-missing count at the current offset. When _bRunning turns false, the
            // array is returned with its unread tail left as zeros.
            int nRead;
            int nTotalRead;
            int nExpected;
            Byte[] data = new Byte[nBytesToRead];

            nExpected = nBytesToRead;
            nTotalRead = 0;
            // Wait until we have it all or stop running
            while ((nExpected > 0) && (_bRunning?true:false))
            {
                // Get a block
                nRead = stream.Read(data, nTotalRead, nExpected);

                if ((nRead == 0) || (nRead == -1)) // A timeout or other error
                {
                    Thread.Sleep(1);
                }

                nExpected -= nRead;
                nTotalRead += nRead;
            }

            return data;
        }

        //----------------------------------------------------------------------------
        // Purpose: return a block from the buffered stream
        //----------------------------------------------------------------------------
        private Byte[] ReadBlockFromStream(int nBytesToRead)
        {
            // A zero-length frame returns null rather than an empty array.
            if (nBytesToRead == 0) return null;
            Byte[] data = new Byte[nBytesToRead];

            // Refills until the buffer holds the whole block. Each refill asks for the full block
            // size, so bytes beyond the block can be buffered, and they are left for the next line
            // read.
            while (_currentBuffer.Count < nBytesToRead)
            {
                ConsumeMoreBytes(nBytesToRead);
                if (_nReadErrors > MAX_ERRORS_TO_BREAK) throw new Exception("Reached MAX_ERRORS_TO_BREAK");
            }

            for (int nRead = 0; nRead < nBytesToRead; ++nRead) data[nRead] = _currentBuffer[nRead];

            // Remove from the buffer
            _currentBuffer.RemoveRange(0, nBytesToRead);
            return data;
        }

        //----------------------------------------------------------------------------
        // Purpose: read more bytes from the response stream into the buffer
        //----------------------------------------------------------------------------
        private void ConsumeMoreBytes(int nBytesNeeded)
        {
            // Try to read the expected length
            int nRead = 0;
            // Does one read of up to nBytesNeeded bytes and appends what arrived. A result of 0
            // counts as an error and adds nothing, and a full-size read sets the error count back
            // to 0. A short read, such as 300 of 1024 bytes, appends those 300 and leaves the
            // count unchanged. Exceptions from Read are not caught here and reach the caller's
            // catch.
            Byte[] readData = null;
            Byte[] data = new Byte[nBytesNeeded];
            nRead = _responseStream.Read(data, 0, nBytesNeeded);

            if (nRead == 0) // A timeout or other error
            {
                string sOut = string.Format("MobileStreamManager({0})::ConsumeMoreBytes: Got 0 as read result - end of stream.", _stream_context);
                TestConsole.Write(sOut, TestConsole.StringType.eError);
                _nReadErrors++;
                return;
            }

            // If we were short then trim to read amount
            if (nRead != nBytesNeeded)
            {
                readData = new Byte[nRead];
                Array.Copy(data, 0, readData, 0, nRead);
			}
			else 
			{
				readData = data;
				_nReadErrors = 0;
			}

            // Save the read data
            _currentBuffer.AddRange(readData);
        }

        //----------------------------------------------------------------------------
        // Purpose: get a stream of results from the web server
        //----------------------------------------------------------------------------
        private bool GetStreamOfData()
        {
            // When no response came through the constructor, the request is sent here. A non-OK
            // status is thrown and caught below, as is any exception from GetResponse; either
            // leaves the state Deactivated, the request cleared and the result false.
            try
            {
                // Do the web request
                if (null == _httpWebResponse)
                {
                    // Make the request
                    _httpWebResponse = (HttpWebResponse)_currentHttpRequest.GetResponse();
                    if (_httpWebResponse.StatusCode != HttpStatusCode.OK)
                    {
                        string sError = string.Format("url request {0} failed. Received HTTP {1}", _url, _httpWebResponse.StatusCode);
                        TestConsole.Write(sError, TestConsole.StringType.eError);
                        throw new ApplicationException(sError);
                    }
                }

                // The state becomes Activated and _bRunning is set before the thread starts, so
                // the thread's loop does not exit at once.
                _state = ActionState.Activated;

                // Spin-off thread to read all the events from the stream
                _bRunning = true;
                _eventsThread = new Thread(new ParameterizedThreadStart(ThreadProc));
                _eventsThread.Name = "StreamManagerThreadProc";
                _eventsThread.Start(_httpWebResponse);

                return (true);
            }
            catch // handle exception
            {
                _currentHttpRequest = null;
                _state = ActionState.Deactivated;
                return false;
            }
        }

        // RESET
        //
        private void ResetFps()
        {
            // Clears every counter and both moving windows, so the next frame restarts timing
            // through UpdateFps's first-frame branch.
            _uPreviousFrameCount    = 0;
            _uPreviousByteCount     = 0;
            _uCurrentFrameCount     = 0;
            _uCurrentByteCount      = 0;
            _uFps                   = 0;
            _uKBps                  = 0;
            _uAvgFps                = 0;
            _uAvgKBps               = 0;
            _uMovingSumFps          = 0;
            _uMovingSumKBps         = 0;
            _uStatCount             = 0;
            
            // The queues are created in Initialize, so this must not run before it.
            _qFpsMovingWin.Clear();
            _qKBpsMovingWin.Clear();

            if (_writerFrameTime != null)
                _writerFrameTime.WriteLine("Statistics @ {0}  FPS: {1}  KBPS: {2}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.fff"), _uFps, _uKBps);

            // Puts FPS=0 on the display straight away.
            string frameTimeString = "    FPS=" + FPS;
            if (_picture != null)
                _picture.SetInfo(frameTimeString);
        }

        private void UpdateFps(DateTime dtNow)
        {
            // Called once per JPEG frame. The first frame after a reset only starts the clock.
            // Later frames recalculate the rates once at least FPS_UPDATE_WINDOW milliseconds have
            // passed since the last calculation, using the elapsed time rounded up to whole
            // milliseconds.
            bool    bCalculateNow   = false;

            _uCurrentFrameCount++;
            if (_uCurrentFrameCount == 1)
            {
                _dtLastUpdate = dtNow;
                return;
            }

            ulong   uTimeDiff = (ulong)(Math.Ceiling(dtNow.Subtract(_dtLastUpdate).TotalMilliseconds));
            bCalculateNow = (uTimeDiff >= FPS_UPDATE_WINDOW);

            if (bCalculateNow == true) // After a specific amount of time e.g. 1 second or so ...
            {
                _dtLastUpdate = dtNow;

                // Example: with _uPreviousFrameCount 0, _uCurrentFrameCount 30 and 1000 ms
                // elapsed, (1 + 30 - 0) * 1000 / 1000 gives 31.
                _uFps = (1 + _uCurrentFrameCount - _uPreviousFrameCount) * 1000 / uTimeDiff;
                _uPreviousFrameCount = _uCurrentFrameCount;

                // Example: 512,000 new bytes over 1000 ms gives 512,000 * 1000 / 1000 / 1024 =
                // 500.
                _uKBps = (ulong)((_uCurrentByteCount - _uPreviousByteCount) * 1000) / uTimeDiff / 1024;
                _uPreviousByteCount = _uCurrentByteCount;

                _uStatCount++;

                _uMovingSumFps += _uFps;
                _uMovingSumKBps += _uKBps;

                // Until five samples exist, the average divides by the number taken. After that,
                // the oldest sample leaves its queue and the sum, so the average covers the last
                // five. Example: samples 10, 20 and 30 average to 60 / 3 = 20.
                if (_uStatCount > MOVING_WINDOW_LENGTH)
                {
                    _uMovingSumFps -= _qFpsMovingWin.Dequeue();
                    _uMovingSumKBps -= _qKBpsMovingWin.Dequeue();
                    _qFpsMovingWin.Enqueue(_uFps);
                    _qKBpsMovingWin.Enqueue(_uKBps);
                    _uAvgFps = _uMovingSumFps / MOVING_WINDOW_LENGTH;
                    _uAvgKBps = _uMovingSumKBps / MOVING_WINDOW_LENGTH;
                }
                else
                {
                    _qFpsMovingWin.Enqueue(_uFps);
                    _qKBpsMovingWin.Enqueue(_uKBps);
                    _uAvgFps = _uMovingSumFps / _uStatCount;
                    _uAvgKBps = _uMovingSumKBps / _uStatCount;
                }

                if (_writerFrameTime != null)
                    _writerFrameTime.WriteLine("Statistics @ {0}  FPS: {1}  KBPS: {2}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.fff"), _uFps, _uKBps);
            }
        }


        /// <summary>
        /// Leaves the response null, so GetStreamOfData sends the request and _stream_context stays
        /// null.
        /// </summary>
        public MobileStreamManager(string url, HttpWebRequest request, PictureBoxForm pic, bool bLogToFile)
        {
            _url = url;
            _currentHttpRequest = request;
            _httpWebResponse = null;
            _picture = pic;
            _bLogToFile = bLogToFile;
        }

        /// <summary>
        /// Takes a response that has already been received; GetStreamOfData then skips GetResponse,
        /// and this response's Stream-Context header names the log.
        /// </summary>
        public MobileStreamManager(string url, HttpWebRequest request, HttpWebResponse response, PictureBoxForm pic, bool bLogToFile)
        {
            _url = url;
            _currentHttpRequest = request;
            _httpWebResponse    = response;
            _picture            = pic;
            _bLogToFile         = bLogToFile;
        }

        /// <summary>
        /// Prepares logging and statistics, then starts streaming and returns GetStreamOfData's
        /// result. It returns false without doing anything unless the state is Deactivated.
        /// </summary>
        public bool Initialize()
        {
            if (ActionState.Deactivated != _state)
            {
                string sOut = string.Format("MobileStreamManager({0})::Initialize: Status is not deactivated - {1}", _stream_context, _state.ToString());
                TestConsole.Write(sOut, TestConsole.StringType.eError);
                return false;
            }

            // Read before logging starts, so the header text appears in the log's first line.
            _stream_context = (_httpWebResponse != null) ? _httpWebResponse.Headers.Get("Stream-Context") : null;
            if (_bLogToFile)
            {
                _streamFrameTime = new MemoryStream(LOG_STREAM_INITIAL_BYTES);
                _writerFrameTime = new StreamWriter(_streamFrameTime);
            }
            
            TestConsole.Write("Got response for <" + _url + "> :", TestConsole.StringType.eDefault);

            if (_writerFrameTime != null)
            {
                _writerFrameTime.WriteLine("File contains contents of stream context {0} received {1}", _stream_context, DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.fff"));
                _writerFrameTime.WriteLine("As response to request: {0}", _url);
            }

            // Created fresh on each Initialize, so a restarted session starts with empty windows.
            _qFpsMovingWin  = new Queue<ulong>(MOVING_WINDOW_LENGTH);
            _qKBpsMovingWin = new Queue<ulong>(MOVING_WINDOW_LENGTH);

            _state = ActionState.Activating;
            return GetStreamOfData();
        }

        /// <summary>
        /// Stops the reader. Clearing _bRunning makes the next buffered-read check throw and ends
        /// the loop, and the thread gets up to 2 seconds to finish. The request is then aborted and
        /// the stream closed, with failures from either ignored.
        /// </summary>
        public void Terminate()
        {
            _bRunning = false;

            bool bRes = false;
            if (null != _eventsThread)
            {
                // wait for 2 seconds for the thread to end
                bRes = _eventsThread.Join(2000);
            }

            if (null != _currentHttpRequest)
            {
                try
                {
                    _currentHttpRequest.Abort();
                }
                catch { }
                finally
                {

                }
            }

            if (null != _responseStream)
            {
                try
                {
                    _responseStream.Close();
                }
                catch { }
                finally
                {

                }
            }
            
            if (_writerFrameTime != null)
            {
                // The log goes to FrameTime_<context>.txt in the current directory, overwriting
                // any existing file; with a null context the name is FrameTime_.txt.
                FileStream fileStream = new FileStream("FrameTime_" + ToFileNamePart(_stream_context) + ".txt", FileMode.Create);
                _writerFrameTime.Flush();
                _streamFrameTime.WriteTo(fileStream);
                fileStream.Close();
                _writerFrameTime.Close();
                _streamFrameTime.Close();
                _writerFrameTime = null;
            }
        }

        /// <summary>
        /// Replaces each character listed by Path.GetInvalidFileNameChars with '_', so "cam/1"
        /// becomes "cam_1"; null or empty input is returned unchanged.
        /// </summary>
        private static string ToFileNamePart(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            char[] invalid = Path.GetInvalidFileNameChars();
            char[] chars = value.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0) chars[i] = '_';
            }
            return new string(chars);
        }

        public HttpWebResponse HttpResponse
        {
            get { return _httpWebResponse; }
        }

        public ActionState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Returns the moving average over up to five windows, not the latest window's rate.
        /// </summary>
        public ulong FPS
        {
            get
            {
                return _uAvgFps;
            }
        }
            
        /// <summary>
        /// Moving average of kilobytes per second, counting only non-empty JPEG frames.
        /// </summary>
        public ulong KBPS
        {
            get { return _uAvgKBps; }
        }
    }
}
