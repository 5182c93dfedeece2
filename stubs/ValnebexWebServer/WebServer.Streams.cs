// Stand-in for the product's web server, its streams and alarms: live and playback streams of the
// data file's devices (frames the stand-in draws itself: a small JPEG with the camera's name and
// the time; microphones send a tone), each with a stream context, stop-stream, EOF at the end of
// a recording, and the alarms long poll. Web client (006) and server test tool (008) alike.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace ValnebexWebServer
{
	public partial class WebServer
	{
		/// <summary>How long the alarms poll is held when there is no new alarm.</summary>
		public TimeSpan AlarmPollTimeout { get; set; } = TimeSpan.FromSeconds(20);

		private static readonly byte[] s_CrLf = Encoding.ASCII.GetBytes("\r\n");
		private long m_LastStreamContext = 1000;

		/// <summary>Stream context -> running stream.</summary>
		public ConcurrentDictionary<long, RunningStream> Streams { get; } = new ConcurrentDictionary<long, RunningStream>();

		/// <summary>Alarms poller (session id or cookie) -> its state.</summary>
		private readonly ConcurrentDictionary<string, AlarmPoller> m_AlarmPollers = new ConcurrentDictionary<string, AlarmPoller>();

		/// <summary>A stream being sent: where it is and how it goes on.</summary>
		public class RunningStream
		{
			public long Context;
			public string DeviceUri;
			public bool IsPlayback;
			public volatile bool Stopped;
			public bool Paused;
			/// <summary>Recording time per real time; negative plays backwards.</summary>
			public double Rate = 1;
			/// <summary>Recording time of the next frame (playback).</summary>
			public DateTime Position;
			public int FramesSent;
		}

		private class AlarmPoller
		{
			public DateTime FirstPoll = DateTime.UtcNow;
			public int Delivered;
		}

		partial void AddStreamRoutes()
		{
			On("GET", @"camera/(.+)/stream", (ctx, m) => ServeStream(ctx, m.Groups[1].Value, false));
			On("GET", @"playback/(.+)/stream", (ctx, m) => ServeStream(ctx, m.Groups[1].Value, true));
			On("GET", @"stop-stream", StopStream);
			On("GET", @"poll-valnebex-alarms", PollAlarms);
		}

		/// <summary>A stream or alarm client is one with a session: a known valnebex_id, or any
		/// session cookie (the server test tool's).</summary>
		private bool FindClient(HttpListenerRequest request, out string client)
		{
			client = request.QueryString["valnebex_id"];
			if (!string.IsNullOrEmpty(client) && Sessions.ContainsKey(client))
				return true;
			client = request.Headers["Cookie"];
			return !string.IsNullOrEmpty(client);
		}

		/// <summary>The data file's element of a device (any element with that Uri); a PTZ camera's
		/// uri matches in either form, with $Ptz$ or with $Camera$.</summary>
		private XElement FindDevice(string uri)
		{
			Func<string, string> plain = u => u == null ? null : u.Replace("$Ptz$", "$Camera$");
			return Data.Descendants().FirstOrDefault(e => plain((string)e.Attribute("Uri")) == plain(uri) && e.Attribute("Name") != null);
		}

		/// <summary>Applies a playback command of PUT stream/{context} (state=Play with step, speed
		/// and starttime, or state=Pause) to a running stream; false when no stream has that context.</summary>
		public bool ControlStream(long context, IDictionary<string, string> fields)
		{
			RunningStream stream;
			if (!Streams.TryGetValue(context, out stream))
				return false;
			string state;
			fields.TryGetValue("state", out state);
			lock (stream)
			{
				if (state == "Pause")
				{
					stream.Paused = true;
					return true;
				}
				int step;
				uint speed;
				ulong startTime;
				if (fields.ContainsKey("step") && int.TryParse(fields["step"], out step))
				{
					uint.TryParse(fields.ContainsKey("speed") ? fields["speed"] : "100", out speed);
					stream.Rate = Math.Sign(step) * StepToRate(Math.Abs(step)) * (speed == 0 ? 100 : speed) / 100.0;
				}
				if (fields.ContainsKey("starttime") && ulong.TryParse(fields["starttime"], out startTime) && startTime > 0)
					stream.Position = DateTime.FromFileTimeUtc((long)startTime * 10000);
				stream.Paused = false;
			}
			return true;
		}

		/// <summary>The step of a play command as times real speed: 1, 2, 21 (x5), 25 (x10), 50, 100.</summary>
		private static double StepToRate(int step)
		{
			switch (step)
			{
				case 21: return 5;
				case 25: return 10;
				default: return step;
			}
		}

		private void ServeStream(HttpListenerContext ctx, string uri, bool playback)
		{
			string client;
			if (!FindClient(ctx.Request, out client))
			{
				ctx.Response.StatusCode = 401;
				return;
			}
			XElement device = FindDevice(uri);
			if (device == null)
			{
				ctx.Response.StatusCode = 404;
				return;
			}

			var stream = new RunningStream
			{
				Context = Interlocked.Increment(ref m_LastStreamContext),
				DeviceUri = uri,
				IsPlayback = playback
			};
			XElement recording = null;
			if (playback)
			{
				ulong startTime;
				ulong.TryParse(ctx.Request.QueryString["starttime"], out startTime);
				stream.Position = startTime > 0 ? DateTime.FromFileTimeUtc((long)startTime * 10000) : DateTime.UtcNow;
				recording = FindRecording((string)device.Attribute("Uri"), stream.Position);
			}
			else
			{
				int fps;
				int.TryParse(ctx.Request.QueryString["fps"], out fps);
				stream.Rate = Math.Max(1, Math.Min(fps <= 0 ? 10 : fps, 25));
			}
			Streams[stream.Context] = stream;

			HttpListenerResponse response = ctx.Response;
			response.StatusCode = 200;
			response.ContentType = "multipart/x-mixed-replace; boundary=myboundary";
			response.Headers["Stream-Context"] = stream.Context.ToString(CultureInfo.InvariantCulture);
			response.SendChunked = true;
			Stream output = response.OutputStream;
			try
			{
				// The reply's head goes out at once (a preamble line before the first part), also
				// for a stream that has no frame yet.
				output.Write(s_CrLf, 0, s_CrLf.Length);
				output.Flush();
				if (playback)
					SendPlayback(output, stream, device, recording);
				else
					SendLive(output, stream, device);
			}
			catch (Exception ex) when (ex is IOException || ex is HttpListenerException || ex is ObjectDisposedException)
			{
				// The client went away.
			}
			finally
			{
				RunningStream removed;
				Streams.TryRemove(stream.Context, out removed);
			}
		}

		private void SendLive(Stream output, RunningStream stream, XElement device)
		{
			bool microphone = device.Name.LocalName == "Microphone";
			// A disconnected camera sends nothing: the stream stays open without frames.
			bool disconnected = (string)device.Attribute("ConnectionState") == "Disconnected";
			int interval = microphone ? 100 : (int)(1000 / stream.Rate);
			int sampleRate = microphone ? SampleRateOf(device) : 0;
			while (!stream.Stopped)
			{
				if (!disconnected)
				{
					DateTime now = DateTime.UtcNow;
					if (microphone)
						WritePart(output, "audio/pcm", now, Tone(sampleRate, interval));
					else
						WritePart(output, "image/jpeg", now, DrawFrame((string)device.Attribute("Name"), now));
					stream.FramesSent++;
				}
				Thread.Sleep(interval);
			}
		}

		private void SendPlayback(Stream output, RunningStream stream, XElement device, XElement recording)
		{
			const int interval = 100;
			bool microphone = device.Name.LocalName == "Microphone";
			int sampleRate = microphone ? SampleRateOf(device) : 0;
			while (!stream.Stopped)
			{
				DateTime position;
				bool paused;
				lock (stream)
				{
					position = stream.Position;
					paused = stream.Paused;
				}
				if (recording == null || !Covers(recording, position))
				{
					WriteEndOfFile(output);
					return;
				}
				if (!paused)
				{
					if (microphone)
						WritePart(output, "audio/pcm", position, Tone(sampleRate, interval));
					else
						WritePart(output, "image/jpeg", position, DrawFrame((string)device.Attribute("Name"), position));
					stream.FramesSent++;
					lock (stream)
					{
						if (stream.Position == position)
							stream.Position = position.AddMilliseconds(interval * stream.Rate);
					}
				}
				Thread.Sleep(interval);
			}
		}

		/// <summary>The recording of the device that holds the time, or the one the time is
		/// nearest to when none does (its stream ends at once).</summary>
		private XElement FindRecording(string uri, DateTime time)
		{
			XElement[] recordings = (Data.Element("Recordings")?.Elements("Recording") ?? Enumerable.Empty<XElement>())
				.Where(r => (string)r.Attribute("DeviceUri") == uri).ToArray();
			return recordings.FirstOrDefault(r => Covers(r, time)) ?? recordings.FirstOrDefault();
		}

		/// <summary>A recording runs from Start to End (UTC); without End it goes on up to now.</summary>
		private static bool Covers(XElement recording, DateTime time)
		{
			DateTime start = ParseUtc((string)recording.Attribute("Start"));
			string end = (string)recording.Attribute("End");
			DateTime stop = end != null ? ParseUtc(end) : DateTime.UtcNow;
			return time >= start && time < stop;
		}

		private static DateTime ParseUtc(string text)
		{
			return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
		}

		private static int SampleRateOf(XElement device)
		{
			int rate;
			return int.TryParse((string)device.Attribute("SampleRate"), out rate) && rate > 0 ? rate : 8000;
		}

		/// <summary>One part: boundary, type, timestamp (ms since 1601 UTC), length, blank line,
		/// bytes, each line ending in CRLF.</summary>
		private static void WritePart(Stream output, string contentType, DateTime time, byte[] bytes)
		{
			string header = "--myboundary\r\n" +
				"Content-Type: " + contentType + "\r\n" +
				"Content-Timestamp: " + (time.ToFileTimeUtc() / 10000).ToString(CultureInfo.InvariantCulture) + "\r\n" +
				"Content-Length: " + bytes.Length.ToString(CultureInfo.InvariantCulture) + "\r\n\r\n";
			byte[] head = Encoding.ASCII.GetBytes(header);
			output.Write(head, 0, head.Length);
			output.Write(bytes, 0, bytes.Length);
			output.Write(s_CrLf, 0, s_CrLf.Length);
			output.Flush();
		}

		private static void WriteEndOfFile(Stream output)
		{
			byte[] eof = Encoding.ASCII.GetBytes("--myboundary\r\nContent-Type: EOF\r\n\r\n");
			output.Write(eof, 0, eof.Length);
			output.Flush();
		}

		/// <summary>Mono's GDI+ (libgdiplus) draws text on one thread at a time: concurrent DrawString calls crash the process.</summary>
		private static readonly object m_DrawingLock = new object();

		/// <summary>A 160x120 JPEG with the camera's name and the frame's time.</summary>
		private static byte[] DrawFrame(string cameraName, DateTime time)
		{
			lock (m_DrawingLock)
			using (var bitmap = new Bitmap(160, 120))
			using (var graphics = Graphics.FromImage(bitmap))
			using (var font = new Font(FontFamily.GenericSansSerif, 9))
			using (var memory = new MemoryStream())
			{
				graphics.Clear(Color.DimGray);
				graphics.DrawString(cameraName ?? "", font, Brushes.White, 4, 40);
				graphics.DrawString(time.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.f", CultureInfo.InvariantCulture), font, Brushes.White, 4, 60);
				bitmap.Save(memory, ImageFormat.Jpeg);
				return memory.ToArray();
			}
		}

		/// <summary>16-bit mono PCM of a 440 Hz tone lasting the given milliseconds.</summary>
		private static byte[] Tone(int sampleRate, int milliseconds)
		{
			int samples = sampleRate * milliseconds / 1000;
			var bytes = new byte[samples * 2];
			for (int i = 0; i < samples; i++)
			{
				short value = (short)(8000 * Math.Sin(2 * Math.PI * 440 * i / sampleRate));
				bytes[2 * i] = (byte)value;
				bytes[2 * i + 1] = (byte)(value >> 8);
			}
			return bytes;
		}

		private void StopStream(HttpListenerContext ctx, Match match)
		{
			string client;
			if (!FindClient(ctx.Request, out client))
			{
				ctx.Response.StatusCode = 401;
				return;
			}
			long context;
			RunningStream stream;
			if (!long.TryParse(ctx.Request.QueryString["streamcontext"], out context) || !Streams.TryGetValue(context, out stream))
			{
				Reply(ctx, 1, "Unknown stream context", 0, null);
				return;
			}
			stream.Stopped = true;
			Reply(ctx, 0, "OK", context, null);
		}

		/// <summary>The alarms long poll: held until one of the data file's alarms falls due for
		/// this client (Delay seconds after its first poll), then all that are due and not yet
		/// sent; empty after AlarmPollTimeout.</summary>
		private void PollAlarms(HttpListenerContext ctx, Match match)
		{
			string client;
			if (!FindClient(ctx.Request, out client))
			{
				ctx.Response.StatusCode = 401;
				return;
			}
			AlarmPoller poller = m_AlarmPollers.GetOrAdd(client, key => new AlarmPoller());
			XElement[] alarms = (Data.Element("Alarms")?.Elements("Alarm") ?? Enumerable.Empty<XElement>()).ToArray();
			DateTime end = DateTime.UtcNow + AlarmPollTimeout;
			var due = new XElement("Alarms");
			while (true)
			{
				lock (poller)
				{
					while (poller.Delivered < alarms.Length)
					{
						DateTime time = poller.FirstPoll.AddSeconds((double?)alarms[poller.Delivered].Attribute("Delay") ?? 0);
						if (time > DateTime.UtcNow)
							break;
						var alarm = new XElement(alarms[poller.Delivered]);
						alarm.SetAttributeValue("Delay", null);
						alarm.SetAttributeValue("LocalTime", time.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
						alarm.SetAttributeValue("RemoteTime", time.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
						due.Add(alarm);
						poller.Delivered++;
					}
				}
				if (due.HasElements || DateTime.UtcNow >= end || !m_Listener.IsListening)
					break;
				Thread.Sleep(100);
			}
			Reply(ctx, 0, "OK", 0, new XElement("Data", due));
		}
	}
}
