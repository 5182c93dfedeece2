using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// Runs work on the UI thread from any thread: Post queues it, Send waits for it (or runs it
    /// at once on the UI thread). Init must be called on the UI thread first.
    /// </summary>
    public class Execute
    {
        private static readonly Execute _instance = new Execute();
        private SynchronizationContext _uiContext;

        public static Execute Instance
        {
            get { return _instance; }
        }

        public static void Init()
        {
            _instance._uiContext = new DispatcherSynchronizationContext(Deployment.Current.Dispatcher);
        }

        private SynchronizationContext UiContext
        {
            get
            {
                if (_uiContext == null)
                    Init();
                return _uiContext;
            }
        }

        public void PostToUiThread(SendOrPostCallback callback, object state = null)
        {
            UiContext.Post(callback, state);
        }

        public void SendToUiThread(SendOrPostCallback callback, object state = null)
        {
            UiContext.Send(callback, state);
        }
    }
}
