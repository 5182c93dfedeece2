// Stand-in for Silverlight's System.Windows.Threading: the UI thread's dispatcher is a queue that the host
// (the browser plug-in; here a host program or a test) pumps with DoEvents/Run.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
	public class Dispatcher
	{
		private readonly Queue<Action> m_Queue = new Queue<Action>();
		private readonly AutoResetEvent m_Posted = new AutoResetEvent(false);
		private Thread m_Thread;

		internal Dispatcher()
		{
			m_Thread = Thread.CurrentThread;
		}

		/// <summary>True on the thread that pumps this dispatcher (the UI thread).</summary>
		public bool CheckAccess()
		{
			return Thread.CurrentThread == m_Thread;
		}

		public void BeginInvoke(Action a)
		{
			lock (m_Queue)
				m_Queue.Enqueue(a);
			m_Posted.Set();
		}

		public void BeginInvoke(Delegate d, params object[] args)
		{
			BeginInvoke(() => d.DynamicInvoke(args));
		}

		/// <summary>Host side: runs the queued work on the calling thread, which becomes the UI thread;
		/// returns the count run. An exception goes to Application.UnhandledException like in the plug-in.</summary>
		public int DoEvents()
		{
			m_Thread = Thread.CurrentThread;
			int count = 0;
			while (true)
			{
				Action a;
				lock (m_Queue)
				{
					if (m_Queue.Count == 0)
						return count;
					a = m_Queue.Dequeue();
				}
				count++;
				try
				{
					a();
				}
				catch (Exception ex)
				{
					Exception inner = ex is Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
					if (Application.Current == null || !Application.Current.RaiseUnhandledException(inner))
						throw;
				}
			}
		}

		/// <summary>Host side: pumps until the condition holds or the time is over; true if it held.</summary>
		public bool Run(Func<bool> until, TimeSpan timeout)
		{
			DateTime end = DateTime.UtcNow + timeout;
			while (true)
			{
				DoEvents();
				if (until())
					return true;
				TimeSpan left = end - DateTime.UtcNow;
				if (left <= TimeSpan.Zero)
					return false;
				m_Posted.WaitOne(left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
			}
		}
	}

	public abstract class DispatcherObject
	{
		public Dispatcher Dispatcher
		{
			get { return Deployment.Current.Dispatcher; }
		}
	}

	public class DispatcherSynchronizationContext : SynchronizationContext
	{
		private readonly Dispatcher m_Dispatcher;

		public DispatcherSynchronizationContext()
			: this(Deployment.Current.Dispatcher)
		{
		}

		public DispatcherSynchronizationContext(Dispatcher dispatcher)
		{
			m_Dispatcher = dispatcher;
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			m_Dispatcher.BeginInvoke(() => d(state));
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			if (m_Dispatcher.CheckAccess())
			{
				d(state);
				return;
			}
			using (var done = new ManualResetEvent(false))
			{
				Exception error = null;
				m_Dispatcher.BeginInvoke(() =>
				{
					try { d(state); }
					catch (Exception ex) { error = ex; }
					finally { done.Set(); }
				});
				done.WaitOne();
				if (error != null)
					throw new Reflection.TargetInvocationException(error);
			}
		}

		public override SynchronizationContext CreateCopy()
		{
			return new DispatcherSynchronizationContext(m_Dispatcher);
		}
	}

	/// <summary>Ticks on the dispatcher every Interval while enabled.</summary>
	public class DispatcherTimer
	{
		private Timer m_Timer;
		private bool m_TickQueued;

		public TimeSpan Interval { get; set; }

		public bool IsEnabled
		{
			get { return m_Timer != null; }
			set { if (value) Start(); else Stop(); }
		}

		public event EventHandler Tick;

		public void Start()
		{
			lock (this)
			{
				if (m_Timer != null)
					return;
				long ms = Math.Max(1, (long)Interval.TotalMilliseconds);
				m_Timer = new Timer(OnElapsed, null, ms, ms);
			}
		}

		public void Stop()
		{
			lock (this)
			{
				if (m_Timer != null)
					m_Timer.Dispose();
				m_Timer = null;
			}
		}

		private void OnElapsed(object state)
		{
			lock (this)
			{
				// One tick at a time in the queue, as the UI thread coalesces them.
				if (m_TickQueued)
					return;
				m_TickQueued = true;
			}
			Deployment.Current.Dispatcher.BeginInvoke(() =>
			{
				lock (this)
					m_TickQueued = false;
				if (IsEnabled && Tick != null)
					Tick(this, EventArgs.Empty);
			});
		}
	}
}
