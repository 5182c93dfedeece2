// Part of the recorder SDK stand-in (ValnebexDotNet): how 001's asynchronous Request* calls answer. A request
// that is accepted returns true at once; its reply is posted to the synchronization context of the calling
// thread (a window's message loop), or to the thread pool when the caller has none, and so always comes later,
// never inside the call.
using System;
using System.Threading;

namespace ValnebexDotNet
{
	internal static class ReplyPoster
	{
		/// <summary>The context that replies of a request made now go to; null for the thread pool.</summary>
		public static SynchronizationContext Capture(bool bOnCallerContext)
		{
			return bOnCallerContext ? SynchronizationContext.Current : null;
		}

		public static void Post(SynchronizationContext context, Action reply)
		{
			if (context != null)
				context.Post(state => reply(), null);
			else
				ThreadPool.QueueUserWorkItem(state => reply());
		}
	}
}
