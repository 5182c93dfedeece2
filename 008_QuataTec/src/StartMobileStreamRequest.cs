/*
 * Starts a stream on the server and reads it on BasePollRequest's background thread. The
 * overridden ThreadProc sends one request with the session ID and hands the response to a
 * MobileStreamManager. It then blocks, inside a PictureBoxForm message loop when display is on,
 * otherwise on m_WaitEvent. StopProcess ends that block by closing the form or setting the event.
 * ThreadProc then asks the server to stop the stream named by its Stream-Context header,
 * terminates the manager and runs the end hook. DisplayStreamInForm and SaveStreamToFile read a
 * stream once on the caller's thread.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace QuataTec
{
  public abstract class StartMobileStreamRequest : BasePollRequest
  {
    /// <summary>
    /// Stays "0" until a Stream-Context header is read; if the header is missing it becomes null,
    /// and StopStream then sends nothing.
    /// </summary>
    protected string  m_strStreamContext = "0";
    protected string  m_strURI = "unknown";
    protected bool    m_bShouldDisplay = true;
    protected bool    m_bShouldLog = true;

    protected PictureBoxForm      m_picture = null;
    protected MobileStreamManager m_manager = null;

    protected StartMobileStreamRequest(string url)
      : base(url)
    {
      // Since in this request we don't depend on a timely response.
      m_Timeout = 10000;
    }

    /// <summary>
    /// Blocks the caller in a modal dialog until the user closes it. The response is non-null only
    /// when the manager initialized, and the form is disposed in every case.
    /// </summary>
    protected HttpWebResponse DisplayStreamInForm(HttpWebRequest request)
    {
      HttpWebResponse response = null;

      PictureBoxForm form = new PictureBoxForm();

      MobileStreamManager stream_manager = new MobileStreamManager(m_UrlFullRequest, request, form, true);
      if(stream_manager.Initialize() == true)
      {
        response = stream_manager.HttpResponse;

        m_strStreamContext = response.Headers.Get("Stream-Context");

        form.Text = m_UrlFullRequest;
        form.ShowDialog();

        // The server is told to stop the stream before the local manager is torn down.
        StopStream(m_strStreamContext);
        stream_manager.Terminate();
      }

      // If I do form.Close(), it still doesn't go and dispose the form!!
      // Hence I call Dispose() here.
      form.Dispose();

      return response;
    }

    /// <summary>
    /// Reads at most file_size bytes in 256-byte chunks into memory, then writes them to a new temp
    /// file.
    /// </summary>
    protected HttpWebResponse SaveStreamToFile(HttpWebRequest request, int file_size)
    {
      HttpWebResponse response = null;
      Stream inputStream = null;

      try 
      {
        string str;
        response = (HttpWebResponse) request.GetResponse();

        if(response.StatusCode != HttpStatusCode.OK)
        {
          str = String.Format("url request {0} failed. Received HTTP {1}", m_UrlFullRequest, response.StatusCode);
          TestConsole.Write(str, TestConsole.StringType.eError);
          throw new ApplicationException(str);
        }

        TestConsole.Write("Got response for <" + m_UrlFullRequest + "> :", TestConsole.StringType.eDefault);
        
        int total_bytes = file_size;
        // Caps the number of reads. For file_size 1024 this allows 12 reads, three times the four
        // full chunks needed. Below 86 bytes the cap is 0 and no read happens.
        int max_iterations = total_bytes * 3 / 256;
        m_strStreamContext = response.Headers.Get("Stream-Context");
        byte[] ReadData = new byte[total_bytes];
        int pending_count = total_bytes;
        int read_count = 0;

        str = String.Format("url request {0} started to return stream (context={1})", m_UrlFullRequest, m_strStreamContext);
        TestConsole.Write(str, TestConsole.StringType.eResponse);

        inputStream = response.GetResponseStream();
        // A read that stalls for more than a second throws and ends in one of the catch handlers.
        inputStream.ReadTimeout = 1000;
        int iter_count = 0;
        while (pending_count > 0 && read_count < total_bytes && iter_count < max_iterations)
        {
          int n = inputStream.Read(ReadData, read_count, Math.Min(pending_count, 256));
          read_count += n;
          pending_count -= n;
          iter_count++;
          // A read returning 0 means the stream has ended.
          if(n == 0 || pending_count <= 0)
            break;
        }

        if(read_count > 0) 
        {
          // GetTempFileName already creates an empty file, which is why FileMode.Open succeeds
          // here.
          String path = Path.GetTempFileName();
          using (FileStream fs = System.IO.File.Open(path, FileMode.Open, FileAccess.Write, FileShare.None))
          {
            fs.Write(ReadData, 0, read_count);                  
          }

          str = String.Format("stream (context={0}) (first {1} bytes) for url request {2} saved in file {3}", 
            m_strStreamContext, read_count, m_UrlFullRequest, path);

          // The server stream is stopped only when some data arrived.
          StopStream(m_strStreamContext);
        }
        else 
        {
          str = String.Format("url request {0} returned empty stream (context={1})", m_UrlFullRequest, m_strStreamContext);
        }
      }
      catch(System.Net.WebException wex) 
      {
        string str = String.Format("url request {0} failed due to <{1}> exception!", m_UrlFullRequest, wex.Message);
        TestConsole.Write(str, TestConsole.StringType.eError);

        // The ApplicationException thrown in the default case leaves this method directly; the
        // general catch below does not catch it again.
        switch(wex.Status)
        {
          case WebExceptionStatus.ConnectFailure:
          case WebExceptionStatus.Timeout:
            MessageBox.Show("Can't establish a connection with server!",
              "ValnebexNet WebServer Test application", MessageBoxButtons.OK,
              MessageBoxIcon.Exclamation);
            break;

          case WebExceptionStatus.RequestCanceled:
            // [RequestCanceled]
            TestConsole.Write("url request was aborted!", TestConsole.StringType.eError);
            break;

          case WebExceptionStatus.ProtocolError:
            // [BadRequest]
            BadRequestMessage(wex.Message);
            break;

          case WebExceptionStatus.TrustFailure:
            // [SSL/TLS connection failed]
            TestConsole.Write("A server certificate could not be validated! (self-signed certificate?)",
              TestConsole.StringType.eError);
            break;

          default:
            throw new ApplicationException(str);
        }
      }
      catch(Exception e) 
      {
        // Also catches the ApplicationException thrown for a non-OK status and wraps it once more.
        string str = String.Format("url request {0} failed due to {1} <{1}> exception!", m_UrlFullRequest, e.Message);
        TestConsole.Write(str, TestConsole.StringType.eError);
        throw new ApplicationException(str);
      }
      finally
      {
        // Runs on every path, so the response handed back is already closed and its body can't be
        // read.
        request.Abort();
        if(inputStream != null) inputStream.Close();
        if(response != null) response.Close();
      }

      return response;
    }

    /// <summary>
    /// Sends nothing and returns null when the context, the session or the session ID is missing.
    /// The one-second timeout keeps shutdown from waiting long on the stop call.
    /// </summary>
    protected HttpWebResponse StopStream(string stream_context)
    {
      if(stream_context == null)
        return null;

      if(GlobalSessionContext == null)
        return null;
      
      if(GlobalSessionContext.SessionID == null)
        return null;

      StopStreamRequest request = new StopStreamRequest();
      request.Timeout = 1000;

      return request.SendRequest(new string[] { stream_context }, GlobalSessionContext.SessionID);
    }
    
    /// <summary>
    /// Unlike the base class, this runs one request and holds it open until stopped; it does not
    /// poll.
    /// </summary>
    protected override void ThreadProc()
    {
      if(m_bRunning)
        return;
      if(m_MaxIters == 0)
        return;

      m_bRunning = true;
      HttpWebResponse response = null;

      // The first parameter is kept as the stream's URI for the URI property and the window title.
      m_strURI = m_UrlParams[0];

      if(GlobalSessionContext != null && GlobalSessionContext.SessionID != null)
      {
        // The request goes into m_RunningRequest so that StopProcess can abort it while the
        // response is still pending.
        if((response = SendRequest(m_UrlParams, GlobalSessionContext.SessionID,
                                   out m_RunningRequest, false)) != null)
        {
          m_picture = m_bShouldDisplay ? new PictureBoxForm() : null;
          m_manager = new MobileStreamManager(m_UrlFullRequest, m_RunningRequest, response, 
                                              m_picture, m_bShouldLog);
          if(m_manager.Initialize() == true)
          {
            m_strStreamContext = response.Headers.Get("Stream-Context");

            string str = String.Format("url request {0} started to return stream (context={1})",
                                       m_UrlFullRequest, m_strStreamContext);
            TestConsole.Write(str, TestConsole.StringType.eResponse);

            // The form is created and run on this background thread, so CloseDialog from
            // StopProcess has to Invoke onto this thread.
            if(m_picture != null)
            {
              m_picture.Text = "Camera: " + m_strURI;
              Application.Run(m_picture);    // not ShowDialog: under Mono a dialog disables the panel too
            }
            else
            {
              // Waits with no timeout until StopProcess sets the event.
              m_WaitEvent.WaitOne(-1);
            }

            StopStream(m_strStreamContext);
            m_manager.Terminate();
          }

          // Makes a StopProcess call that arrives during cleanup return early; it is cleared again
          // at the end.
          m_bStop = true;
          if(m_picture != null && m_picture.Disposing == false) m_picture.Dispose();
          // Clearing the manager makes FPS and KBPS report 0 from now on.
          m_manager = null;
          m_picture = null;
        }
      }

      // Runs on every exit past the first checks, whether the stream ran, failed to start or had
      // no session.
      if (m_delgEndOfProcessHook != null)
        m_delgEndOfProcessHook(this);

      m_RunningRequest = null;
      m_bStop = false;
      m_bRunning = false;
    }

    /// <summary>
    /// Closing the viewer ends its message loop in ThreadProc; the event is only for the headless case.
    /// </summary>
    public override void StopProcess() 
    {
      if(m_bRunning == false && (m_Thread == null || m_Thread.IsAlive == false))
        return;
      // Repeated calls while a stop is already under way do nothing.
      if(m_bStop == true)
        return;

      m_bStop = true;

      // Only a request still waiting for its response is aborted; once the response has arrived,
      // closing the form or setting the event ends the stream.
      if(m_RunningRequest != null && m_RunningRequest.HaveResponse == false)
        m_RunningRequest.Abort();

      if(m_picture != null)
      {
        m_picture.CloseDialog();
      }
      else
      {
        // AutoResetEvent stays set until a wait uses it, so a stop that comes before ThreadProc
        // reaches WaitOne still ends that wait.
        m_WaitEvent.Set();    // This releases "WaitOne()" immediately.
      }

    }

    public bool ShouldDisplay
    {
      get { return m_bShouldDisplay; }
      set { m_bShouldDisplay = value; }
    }

    public bool ShouldLog
    {
      get { return m_bShouldLog; }
      set { m_bShouldLog = value; }
    }

    public ulong FPS
    {
      // Reads 0 whenever no manager exists, both before the stream starts and after cleanup.
      get { return (ulong)(m_manager == null ? 0 : (long)m_manager.FPS); }
    }

    public ulong KBPS
    {
      get { return (ulong)(m_manager == null ? 0 : (long)m_manager.KBPS); }
    }

    public string URI
    {
      // "unknown" until ThreadProc has read the first URL parameter.
      get { return m_strURI; }
    }

    public string CONTEXT
    {
      // Holds "0" until a stream starts, and null if the server sent no Stream-Context header.
      get { return m_strStreamContext; }
    }

  }  // StartMobileStreamRequest class
}
