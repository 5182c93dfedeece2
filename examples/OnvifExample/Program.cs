// Example of the ONVIF camera library: runs OnvifWcfLibTester's jobs against the cameras named in
// App.config (the camera stand-in on this machine) and prints what they log.
// Usage: mono OnvifExample.exe [device|media|pullpoint|events ...]   (no argument: all four)
using System;
using System.Diagnostics;
using System.Linq;
using OnvifWcfLib;

namespace OnvifExample
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Trace.Listeners.Add(new ConsoleTraceListener());
			string[] jobs = args.Length > 0 ? args : new[] { "device", "media", "pullpoint", "events" };
			foreach (string job in jobs.Select(j => j.ToLowerInvariant()))
			{
				Console.WriteLine("=== " + job);
				switch (job)
				{
					case "device": OnvifWcfLibTester.TestDeviceMgmt1(); break;
					case "media": OnvifWcfLibTester.TestMediaService(); break;
					case "pullpoint": OnvifWcfLibTester.TestPullPointService(); break;
					case "events": OnvifWcfLibTester.TestEventService1(); break;
					default: Console.WriteLine("unknown job: " + job); break;
				}
			}
		}
	}
}
