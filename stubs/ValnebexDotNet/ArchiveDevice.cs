// Part of the recorder SDK stand-in (ValnebexDotNet): a recorded device of the data file as 001's playbacks
// read it. Its frames are framesPerSecond (default 1) frames a second through each <recorded> range; a frame's
// flags are the range's "flags", or those of a <frame time=".." flags=".."/> of the device at that time; flags
// are names of MqsFrameFlags or MqsFrameFlag, separated by spaces. Its bookmarks are
// <bookmark time=".." x=".." y="..">text</bookmark> (x and y in percent of the picture).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	internal class ArchiveDevice
	{
		private class Range
		{
			public DateTime From;
			public long Count;
			public MqsFrameFlags Flags;
		}

		private readonly List<Range> m_Ranges = new List<Range>();
		private readonly Dictionary<DateTime, MqsFrameFlags> m_FrameFlags = new Dictionary<DateTime, MqsFrameFlags>();
		private readonly TimeSpan m_Interval;

		public readonly XElement Element;
		public readonly string Name;

		/// <summary>A frame: which range, and which frame of it.</summary>
		public struct Position
		{
			public int Range;
			public long Frame;
		}

		public ArchiveDevice(XElement device)
		{
			Element = device;
			Name = (string)device.Attribute("name");
			double fps = (double?)device.Attribute("framesPerSecond") ?? 1;
			m_Interval = TimeSpan.FromTicks((long)(TimeSpan.TicksPerSecond / fps));
			foreach (XElement r in device.Elements("recorded").OrderBy(r => Time(r, "from")))
			{
				Range range = new Range();
				range.From = Time(r, "from");
				range.Count = (Time(r, "to") - range.From).Ticks / m_Interval.Ticks + 1;
				range.Flags = Flags((string)r.Attribute("flags"));
				m_Ranges.Add(range);
			}
			foreach (XElement f in device.Elements("frame"))
				m_FrameFlags[Time(f, "time")] = Flags((string)f.Attribute("flags"));
		}

		/// <summary>The device of a database of the data file, or null.</summary>
		public static ArchiveDevice Find(RecorderData data, MqsSiteType dbSiteType, MqsSiteID dbSiteID,
		                                 MqsDBInformation dbInfo, MqsDeviceAddress device)
		{
			if (data == null || dbInfo == null || device == null || !RecorderData.IsSite(data.Site, dbSiteType, dbSiteID))
				return null;
			XElement database = data.FindDatabase(dbInfo.name);
			if (database == null)
				return null;
			XElement element = RecorderData.FindDevice(database, device);
			return element == null ? null : new ArchiveDevice(element);
		}

		public static DateTime Time(XElement e, string name)
		{
			return DateTime.Parse((string)e.Attribute(name), CultureInfo.InvariantCulture);
		}

		private static MqsFrameFlags Flags(string names)
		{
			int flags = 0;
			foreach (string name in (names ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (Enum.IsDefined(typeof(MqsFrameFlags), name))
					flags |= (int)Enum.Parse(typeof(MqsFrameFlags), name);
				else
					flags |= (int)Enum.Parse(typeof(MqsFrameFlag), name);
			}
			return (MqsFrameFlags)flags;
		}

		public bool HasFrames
		{
			get { return m_Ranges.Count > 0; }
		}

		public Position First
		{
			get { return new Position { Range = 0, Frame = 0 }; }
		}

		public Position Last
		{
			get { return new Position { Range = m_Ranges.Count - 1, Frame = m_Ranges[m_Ranges.Count - 1].Count - 1 }; }
		}

		public DateTime TimeOf(Position p)
		{
			return m_Ranges[p.Range].From + TimeSpan.FromTicks(m_Interval.Ticks * p.Frame);
		}

		public MqsFrameFlags FlagsOf(Position p)
		{
			MqsFrameFlags flags;
			return m_FrameFlags.TryGetValue(TimeOf(p), out flags) ? flags : m_Ranges[p.Range].Flags;
		}

		/// <summary>The frame after p, or null at the last one.</summary>
		public Position? Next(Position p)
		{
			if (p.Frame + 1 < m_Ranges[p.Range].Count)
				return new Position { Range = p.Range, Frame = p.Frame + 1 };
			if (p.Range + 1 < m_Ranges.Count)
				return new Position { Range = p.Range + 1, Frame = 0 };
			return null;
		}

		/// <summary>The frame before p, or null at the first one.</summary>
		public Position? Previous(Position p)
		{
			if (p.Frame > 0)
				return new Position { Range = p.Range, Frame = p.Frame - 1 };
			if (p.Range > 0)
				return new Position { Range = p.Range - 1, Frame = m_Ranges[p.Range - 1].Count - 1 };
			return null;
		}

		/// <summary>The first frame at or after the time; the last frame when the time is past the data.</summary>
		public Position AtOrAfter(DateTime time)
		{
			for (int r = 0; r < m_Ranges.Count; ++r)
			{
				long ticks = (time - m_Ranges[r].From).Ticks;
				long frame = ticks <= 0 ? 0 : (ticks + m_Interval.Ticks - 1) / m_Interval.Ticks;
				if (frame < m_Ranges[r].Count)
					return new Position { Range = r, Frame = frame };
			}
			return Last;
		}

		/// <summary>The bookmarks of the device in time order.</summary>
		public IEnumerable<XElement> Bookmarks
		{
			get { return Element.Elements("bookmark").OrderBy(b => Time(b, "time")); }
		}
	}
}
