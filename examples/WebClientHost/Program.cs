// Plays the browser's Silverlight plug-in for the web client: a page of 1280x800 with the plug-in's
// host element, the xap served by the web server at the given origin, Startup raised, and the UI
// thread's dispatcher pumped for some seconds. Usage: mono WebClientHost.exe [origin] [seconds]
using System;
using System.Windows;
using System.Windows.Browser;
using Valnebex.Web.Silverlight.Client;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Services;

namespace WebClientHost
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string origin = args.Length > 0 ? args[0].TrimEnd('/') : "http://127.0.0.1:8087";
			int seconds = args.Length > 1 ? int.Parse(args[1]) : 3;

			HtmlPage.Document.DocumentElement.SetProperty("clientWidth", 1280);
			HtmlPage.Document.DocumentElement.SetProperty("clientHeight", 800);
			HtmlElement host = HtmlPage.Document.CreateElement("object");
			host.Id = "silverlightControlHostObject";
			HtmlPage.Document.Body.AppendChild(host);

			Application.PluginHost.Source = new Uri(origin + "/ClientBin/VNWeb.Client.xap");
			var app = new App();
			app.RaiseStartup(null);
			Deployment.Current.Dispatcher.Run(() => false, TimeSpan.FromSeconds(seconds));

			Console.WriteLine("Server address: " + SourceHost.BasicUrl);
			Console.WriteLine("Root visual: " + app.RootVisual.GetType().FullName);
			Console.WriteLine("Host element: width " + host.GetAttribute("width") + ", height " + host.GetAttribute("height"));
			Console.WriteLine("Current view: " + (ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel?.GetType().Name ?? "none"));
			app.RaiseExit();
		}
	}
}
