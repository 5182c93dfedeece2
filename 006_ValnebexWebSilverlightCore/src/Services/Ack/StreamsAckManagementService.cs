/*
 * Runs one background thread that reports, for every registered video stream context, how many
 * frames were displayed since the last report and how many are pending, as a PUT of form data to
 * "{BasicUrl}session". Callers Register a context, call HandleNewDisplayedFrame once per shown
 * frame and Unregister when done; all of these and the sender thread share the stream list,
 * guarded by locking the list itself. The thread waits 500 ms between reports while any stream is
 * registered and 60 s otherwise, and Register wakes it at once. Failed replies add up their
 * elapsed time, and after more than 40 s the main view model is flagged as server down on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Services.Logs;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;
using Valnebex.Web.Silverlight.Core.AppModel;

namespace Valnebex.Web.Silverlight.Core.Services.Ack
{
    public class StreamsAckManagementService
    {
        /// <summary>
        /// Per-stream counters: DisplayedFrames counts frames since the last report and is zeroed
        /// when a report is built, TotalDisplayedFrames only grows, and PendingFrames holds the
        /// last value passed in.
        /// </summary>
        private class StreamAck
        {
            public UInt64 ContextID { get; set; }
            public UInt64 DisplayedFrames { get; set; }
            public UInt64 TotalDisplayedFrames { get; set; }
            public UInt64 PendingFrames { get; set; }
        }

        /// <summary>
        /// Wait spans in milliseconds; _nWaitSpan switches between them as streams are added or the
        /// list empties.
        /// </summary>
        private const int _waitSpanNoCameras = 60000;
        private const int _waitSpanWithCameras = 500;
        private bool _bRunning;
        private int _nWaitSpan;
        private Thread _ackThread = null;
        private AutoResetEvent _threadEvent = null;
        private List<StreamAck> _streamsToAck = null;
        /// <summary>
        /// Sum of the round-trip times of consecutive failed acks; an OK reply sets it back to
        /// zero.
        /// </summary>
        private TimeSpan _timeWithNoAckResponse = TimeSpan.FromMilliseconds(0);

        private static StreamsAckManagementService s_Instance = null;
        /// <summary>
        /// Construction starts the thread, so the first Instance access already begins sending
        /// reports, with numberofstreams=0 while nothing is registered.
        /// </summary>
        private StreamsAckManagementService()
        {
            _streamsToAck = new List<StreamAck>();
            _threadEvent = new AutoResetEvent(false);
            _nWaitSpan = _waitSpanNoCameras;
            _bRunning = true;
            _ackThread = new Thread(AckThreadProc);
            _ackThread.Start();
        }

        public static StreamsAckManagementService Instance
        {
            get
            {
                // Locking on the type makes creation and Destroy mutually exclusive, so at most
                // one instance and sender thread exist at a time.
                lock (typeof(StreamsAckManagementService))
                {
                    if (s_Instance == null)
                        s_Instance = new StreamsAckManagementService();
                    return s_Instance;
                }
            }
        }

        /// <summary>
        /// Clearing _bRunning and then signalling the event ends the loop after its current wait;
        /// Join is only attempted while the thread state reads exactly Running.
        /// </summary>
        private void Terminate()
        {
            lock (this)
            {
                _bRunning = false;
                _threadEvent.Set();

                if (_ackThread != null && _ackThread.ThreadState == ThreadState.Running)
                    _ackThread.Join();
            }
        }

        private void AckThreadProc()
        {
            string sHost;
            string sData;
            int nIndex;
            while (_bRunning)
            {
                lock (_streamsToAck)
                {
                    // The body is built under the list lock so Register, Unregister and frame
                    // counting cannot change the list mid-report.
                    sHost = string.Format("{0}session", SourceHost.BasicUrl);
                    // Entries are numbered from 1; with streams 7 (3 frames shown, 0 pending) and
                    // 9 the body starts
                    // "numberofstreams=2&stream1_context=7&stream1_parsed=3&stream1_pending=0&stream2_context=9...".
                    sData = string.Format("numberofstreams={0}", _streamsToAck.Count);
                    nIndex = 1;
                    foreach (StreamAck ack in _streamsToAck)
                    {
                        LogService.LogWarning(string.Format("Stream {0} has {1} total display: current disp={2} pending={3}",
                            _streamsToAck[nIndex - 1].ContextID, 
                            _streamsToAck[nIndex - 1].TotalDisplayedFrames,
                            _streamsToAck[nIndex - 1].DisplayedFrames,
                            _streamsToAck[nIndex - 1].PendingFrames));
                        sData += "&";
                        sData += string.Format("stream{0}_context={1}", nIndex, _streamsToAck[nIndex - 1].ContextID);
                        sData += "&";
                        sData += string.Format("stream{0}_parsed={1}", nIndex, _streamsToAck[nIndex - 1].DisplayedFrames);
                        sData += "&";
                        sData += string.Format("stream{0}_pending={1}", nIndex, _streamsToAck[nIndex - 1].PendingFrames);
                        // Zeroing here makes each report carry only frames shown since the
                        // previous one; the total keeps counting.
                        _streamsToAck[nIndex - 1].DisplayedFrames = 0;
                        nIndex++;
                    }
                }

                // Sent outside the lock; the current tick count rides along as state so the reply
                // handler can measure the round trip.
                HttpUtil.RequestGetWebResponse(sHost, HttpUtil.PUT, sData, null, OnReplySendAck, Environment.TickCount);

                // Returns early when Register, a failed reply or Terminate sets the event; Reset
                // then drops any signal that came in meanwhile so it does not cut the next wait
                // short.
                _threadEvent.WaitOne(_nWaitSpan);
                _threadEvent.Reset();
            }
        }

        private void OnReplySendAck(System.Net.WebResponse webResponse, Object state)
        {
            // Example: a request sent at tick 1000 that fails at tick 3500 adds 2.5 s to the
            // outage total.
            int nRequestStartTime = (int)state;
            if (!ResponseHelper.IsResponseOk(ResponseHelper.GetResponseFromWebResponse(webResponse)))
            {

                TimeSpan duration = TimeSpan.FromMilliseconds(Environment.TickCount - nRequestStartTime);
                _timeWithNoAckResponse += duration;
                // Waking the thread makes a failed ack get retried at once instead of after the
                // wait span.
                _threadEvent.Set();

                CheckServerStatus();
            }
            else
            {
                LogService.LogInfo("OnReplySendAck: Response is ok");
                _timeWithNoAckResponse = TimeSpan.FromMilliseconds(0);
            }
        }

        private void CheckServerStatus()
        {
            // Only an outage over 40 s of summed failed round trips raises the flag; the flag is
            // set through the UI thread because the reply arrives on another thread.
            if (_timeWithNoAckResponse.TotalSeconds>40)
            {
                var mainViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel as MainViewModel;
                if (mainViewModel != null)
                    Execute.Instance.PostToUiThread(param => { mainViewModel.IsServerDown = true; }, null);
            }
        }

        /// <summary>
        /// Stops the thread and drops the instance, so the next Instance access builds a new one
        /// with an empty stream list.
        /// </summary>
        public static void Destroy()
        {
            lock (typeof(StreamsAckManagementService))
            {
                if (s_Instance != null)
                {
                    s_Instance.Terminate();
                    s_Instance = null;
                }
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the context is already registered; otherwise it
        /// switches to the short wait span and wakes the thread so the new stream is reported right
        /// away.
        /// </summary>
        public bool Register(UInt64 nContextID)
        {
            StreamAck streamAck = null;
            lock (_streamsToAck)
            {
                foreach (StreamAck ack in _streamsToAck)
                {
                    if (ack.ContextID == nContextID)
                    {
                        return (false);
                    }
                }

                streamAck = new StreamAck();
                streamAck.ContextID = nContextID;
                _streamsToAck.Add(streamAck);

                _nWaitSpan = _waitSpanWithCameras;
                _threadEvent.Set();
            }

            return (true);
        }

        /// <summary>
        /// Returns false and logs when the context is not registered; a match gets both frame
        /// counters raised by one and its pending count replaced.
        /// </summary>
        public bool HandleNewDisplayedFrame(UInt64 nContextID, UInt64 nPending)
        {
            StreamAck streamAck = null;
            lock (_streamsToAck)
            {
                foreach (StreamAck ack in _streamsToAck)
                {
                    if (ack.ContextID == nContextID)
                    {
                        streamAck = ack;
                        break;
                    }
                }
                if (streamAck == null)
                {
                    LogService.LogError("HandleNewDisplayedFrame: Could nt find context - " + nContextID);
                    return (false);
                }

                streamAck.DisplayedFrames++;
                streamAck.TotalDisplayedFrames++;
                streamAck.PendingFrames = nPending;
            }

            return (true);
        }

        /// <summary>
        /// Removes the first matching entry, if any, then picks the wait span from what is left, so
        /// an unknown id still leaves the span consistent with the list.
        /// </summary>
        public void Unregister(UInt64 nContextID)
        {
            lock (_streamsToAck)
            {
                foreach (StreamAck ack in _streamsToAck)
                {
                    if (ack.ContextID == nContextID)
                    {
                        _streamsToAck.Remove(ack);
                        break;
                    }
                }
                if (_streamsToAck.Count == 0)
                    _nWaitSpan = _waitSpanNoCameras;
                else
                    _nWaitSpan = _waitSpanWithCameras;
            }
        }
    }
}
