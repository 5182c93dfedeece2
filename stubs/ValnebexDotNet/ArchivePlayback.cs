// Part of the recorder SDK stand-in (ValnebexDotNet): one playback of a CvnPlaybackGroup, a recorded device of
// the data file read frame by frame, and the window that its frames are drawn into.
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace ValnebexDotNet
{
	internal class ArchivePlayback : IPlaybackData
	{
		public enum State
		{
			Added,
			Active,
			Deactivated,
		}

		public uint ID;
		public ArchiveDevice Device;
		public State PlaybackState;
		public bool Playing;
		public ArchiveDevice.Position Position;
		public IntPtr Window;
		public MqsWinRect Rect;
		/// <summary>The digital zoom in percent (100 to 800).</summary>
		public int Zoom = 100;

		public MqsFrameDetails CurrentFrameDetails { get; private set; }
		public MqsDBPosition CurrentDBPosition { get; private set; }
		public DateTime InitTime { get; set; }
		public MqsDeviceAddress DeviceAddress { get; set; }
		public MqsSiteType DBSiteType { get; set; }
		public MqsSiteID DBSiteID { get; set; }
		public IPAddress DBSiteIP { get; set; }
		public MqsDBInformation DBInformation { get; set; }

		/// <summary>Puts the read position on a frame, with the status that it has there.</summary>
		public void SetPosition(ArchiveDevice.Position position, MqsDBPositionStatus status)
		{
			Position = position;
			CurrentFrameDetails = new MqsFrameDetails(Device.TimeOf(position), Device.FlagsOf(position));
			CurrentDBPosition = new MqsDBPosition(status);
		}

		public void SetStatus(MqsDBPositionStatus status)
		{
			CurrentDBPosition = new MqsDBPosition(status);
		}

		public bool IsOnLastFrame
		{
			get { return Device.Next(Position) == null; }
		}

		/// <summary>
		/// Draws the frame at the position: a plain picture with the device's name and the frame time, enlarged by
		/// the zoom. The renderer is not rebuilt. Must run on the window's thread; hidden windows are skipped.
		/// </summary>
		public void Draw()
		{
			Control control = Window == IntPtr.Zero ? null : Control.FromHandle(Window);
			if (control == null || control.IsDisposed || !control.Visible || CurrentFrameDetails == null || Rect == null)
				return;
			Rectangle rect = Rectangle.FromLTRB(Rect.left, Rect.top, Rect.right, Rect.bottom);
			using (Graphics g = control.CreateGraphics())
			using (Font font = new Font(FontFamily.GenericSansSerif, 10f * Zoom / 100, FontStyle.Bold))
			using (StringFormat format = new StringFormat())
			{
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				g.FillRectangle(Brushes.DarkSlateGray, rect);
				string text = string.Format("{0}\n{1:yyyy-MM-dd HH:mm:ss.fff}", Device.Name, CurrentFrameDetails.FrameTime);
				if (Zoom != 100)
					text += string.Format("\nzoom {0}%", Zoom);
				g.DrawString(text, font, Brushes.White, rect, format);
			}
		}
	}
}
