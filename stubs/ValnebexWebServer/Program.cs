// Stand-in for the product's web server: HTTP on 127.0.0.1, answers computed from the request and
// the data file. Usage: mono ValnebexWebServer.exe [port] [data file]
using System;
using System.IO;

namespace ValnebexWebServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : WebServer.DefaultPort;
			string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webserver-data.xml");
			using (var server = new WebServer(port, data))
			{
				server.Start();
				Console.WriteLine("Web server stand-in listening on " + server.Prefix);
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
		}
	}
}
