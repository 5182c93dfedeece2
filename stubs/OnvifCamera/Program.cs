// Stand-in for an ONVIF camera: SOAP 1.2 over HTTP on 127.0.0.1, answers computed from the request
// and the settings file. Usage: mono OnvifCamera.exe [port] [settings file]
using System;
using System.IO;

namespace OnvifCamera
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : Camera.DefaultPort;
			string file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "camera-settings.xml");
			using (var camera = new Camera(port, CameraSettings.Load(file)))
			{
				camera.Log = Console.WriteLine;
				camera.Start();
				Console.WriteLine("ONVIF camera stand-in listening on " + camera.DeviceServiceUri);
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
		}
	}
}
