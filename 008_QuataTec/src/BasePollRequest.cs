/*
 * Runs one request over and over on a background thread until it is stopped, hits its iteration
 * limit or a send fails. StartProcess stores the parameters, clears the stop flag and the wait
 * event, and starts ThreadProc. ThreadProc sends the request, then waits the polling interval on
 * m_WaitEvent before the next round. StopProcess aborts any request still waiting for its
 * response, sets m_bStop and signals the event so the wait ends at once. The end-of-process hook
 * runs only when a send fails or no session exists.
 */
using System.Threading;
using System.Net;

namespace QuataTec
{
  public abstract class BasePollRequest : BaseRequest
  {
    /// <summary>
    /// Kept between rounds and passed unchanged to every SendRequest call.
    /// </summary>
    protected string[] m_UrlParams;

    protected Thread m_Thread;
    protected bool   m_bStop = false;
    protected bool   m_bRunning = false;
    protected AutoResetEvent m_WaitEvent = new AutoResetEvent(false);

    /// <summary>
    /// Milliseconds passed to WaitOne between rounds; 0 means the next round starts without delay.
    /// </summary>
    protected int    m_PollingInvertal = 0;
    /// <summary>
    /// uint.MaxValue means no limit.
    /// </summary>
    protected uint   m_MaxIters = uint.MaxValue;

    protected EndOfProcessHookDelegate m_delgEndOfProcessHook = null;

    // Reference to the HttpWebRequest of the running/executed request.
    protected HttpWebRequest m_RunningRequest = null;

    // Custom ctor(s)...
    protected BasePollRequest(string url)
      : base(url)
    { }
    protected BasePollRequest(string url, string help)
      : base(url, help)
    { }
    protected BasePollRequest(string url, RequestType request_type) 
      : base(url, true, request_type) 
    { }
    protected BasePollRequest(string url, RequestType request_type, string help) 
      : base(url, true, request_type, help) 
    { }

    public bool IsRunning { get { return m_bRunning;} }

    public void StartProcess(string[] url_params, int polling_interval, uint max_iters,
                             EndOfProcessHookDelegate delgEndOfProcessHook) 
    {
      // A second call while running is ignored, and the new parameters are dropped with it.
      if(m_bRunning)
        return;

      m_UrlParams = url_params;
      m_PollingInvertal = polling_interval;
      m_MaxIters = max_iters;
      m_delgEndOfProcessHook = delgEndOfProcessHook;
      m_RunningRequest = null;
      m_bStop = false;
      m_WaitEvent.Reset();

      // start the thread for asynchronous GET/POST write
      m_Thread = new Thread(new ThreadStart(ThreadProc));
      m_Thread.Name = GetType().Name + "ThreadProc";
      m_Thread.Start();
    }
    public void StartProcess(string[] url_params, int polling_interval, uint max_iters) 
    {
      StartProcess(url_params, polling_interval, max_iters, null);
    }

    public virtual void StopProcess() 
    {
      // Nothing to stop: no loop is running and no thread is alive.
      if(m_bRunning == false && (m_Thread == null || m_Thread.IsAlive == false))
        return;

      if(m_RunningRequest != null && m_RunningRequest.HaveResponse == false)
        m_RunningRequest.Abort();

      m_bStop = true;
      m_WaitEvent.Set();    // This releases "WaitOne()" immediately.
    }
    
    protected virtual void ThreadProc()
    {
      if(m_bRunning)
        return;
      // A limit of 0 sends nothing, and m_bRunning is never set.
      if(m_MaxIters == 0)
        return;

      uint iter_num = 0;

      m_bRunning = true;

      // With max_iters 3, requests go out at iter_num 0, 1 and 2, and the loop exits when iter_num
      // reaches 3.
      while(m_bStop == false && (iter_num < m_MaxIters || m_MaxIters == uint.MaxValue))
      {
        {
          bool sent_ok = true;
          // A missing session or session ID counts as a failed send, so the hook runs and polling
          // ends.
          if(GlobalSessionContext != null && GlobalSessionContext.SessionID != null)
          {
            if(SendRequest(m_UrlParams, null, out m_RunningRequest) == null)
              sent_ok = false;            
          }
          else
          {
            sent_ok = false;
          }

          if(sent_ok == false)
          {
            if(m_delgEndOfProcessHook != null)
              m_delgEndOfProcessHook(this);
            break;
          }
          
          // [Reset 'm_RunningRequest'...]
          m_RunningRequest = null;
        }

        m_WaitEvent.WaitOne(m_PollingInvertal);

        ++iter_num;
      }

      // Both flags are cleared on every exit from the loop, so StartProcess can start a new thread
      // afterwards.
      m_bStop = false;
      m_bRunning = false;
    }

  }  // BasePollRequest class

}
