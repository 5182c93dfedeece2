// Stand-in for the recorder's own store: reads the data file the stand-in answers from.
//
// Where the data file is: the environment variable VALNEBEX_DATA names it; without it, the file
// valnebex-data.xml beside ValnebexDotNet.dll is read. It is read anew by every recorder object at its
// initialization (so a test may point VALNEBEX_DATA at a file of its own). Relative folders in it are
// relative to the data file's folder.
//
// Layout (XML; elements that a part doesn't use are skipped by it):
//   <recorder nucleusIP=".." transferBytesPerSecond="..">
//     <users><user name=".." password=".." /></users>
//     <site type=".." id1=".." id2=".." ip=".." name="..">           the own site
//       <drives><drive path="E:\" label=".." type="MQS_DT_.." freeBytes=".." folder=".." /></drives>
//       <databases>
//         <database name="AVDB" fullPath=".." isArchive="false">
//           <transmitter type=".." id1=".." id2=".." name="..">
//             <device id=".." type="video|audio" name=".." bytesPerHour="..">
//               <recorded from="yyyy-MM-ddTHH:mm:ss" to="yyyy-MM-ddTHH:mm:ss" />
//   001's additions: a user's viewArchive="false" (CvnRecorder2), <bookmarkSettings> and <cameraMasking> of the
//   site (CvnSettings), archive databases' fullPath relative to the file's folder (CvnSite), and a device's
//   framesPerSecond, range flags, <frame> and <bookmark> elements (ArchiveDevice).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	internal class RecorderData
	{
		public const string EnvironmentVariable = "VALNEBEX_DATA";

		public string FilePath;
		public XElement Root;
		public IPAddress NucleusIP;
		public long TransferBytesPerSecond;
		public XElement Site;
		public MqsMySiteInfo MySite;

		public static string DataFilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable(EnvironmentVariable);
				if (String.IsNullOrEmpty(path))
					path = Path.Combine(Path.GetDirectoryName(typeof(RecorderData).Assembly.Location), "valnebex-data.xml");
				return path;
			}
		}

		/// <summary>Reads the data file; null when it is missing or unreadable.</summary>
		public static RecorderData Load()
		{
			string path = DataFilePath;
			if (!File.Exists(path))
				return null;
			try
			{
				var data = new RecorderData();
				data.FilePath = Path.GetFullPath(path);
				data.Root = XDocument.Load(path).Root;
				data.NucleusIP = IPAddress.Parse((string)data.Root.Attribute("nucleusIP") ?? "127.0.0.1");
				data.TransferBytesPerSecond = (long?)data.Root.Attribute("transferBytesPerSecond") ?? 0;
				data.Site = data.Root.Element("site");
				data.MySite = new MqsMySiteInfo(SiteType(data.Site), SiteID(data.Site),
					IPAddress.Parse((string)data.Site.Attribute("ip") ?? "127.0.0.1"));
				return data;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static MqsSiteType SiteType(XElement e)
		{
			return new MqsSiteType((uint)e.Attribute("type"));
		}

		public static MqsSiteID SiteID(XElement e)
		{
			return new MqsSiteID((uint)e.Attribute("id1"), (uint)e.Attribute("id2"));
		}

		public static bool IsSite(XElement e, MqsSiteType type, MqsSiteID id)
		{
			return SiteType(e) == type && SiteID(e) == id;
		}

		public static MqsDeviceType DeviceType(XElement device)
		{
			return (string)device.Attribute("type") == "audio" ? MqsDeviceType.MqsDeviceMicrophone : MqsDeviceType.MqsDeviceCamera;
		}

		/// <summary>A folder named in the data file, relative to the data file's folder.</summary>
		public string ResolvePath(string folder)
		{
			return Path.Combine(Path.GetDirectoryName(FilePath), folder);
		}

		/// <summary>Success with the user's element for a known user and the right password, else UnknownUser or InvalidPassword.</summary>
		public MqsResult CheckLogin(string name, string password, out XElement user)
		{
			user = Root.Elements("users").Elements("user").FirstOrDefault(u => (string)u.Attribute("name") == name);
			if (user == null)
				return MqsResult.UnknownUser;
			return ((string)user.Attribute("password") ?? "") == (password ?? "") ? MqsResult.Success : MqsResult.InvalidPassword;
		}

		public IEnumerable<XElement> Drives
		{
			get { return Site.Elements("drives").Elements("drive"); }
		}

		public XElement FindDatabase(string name)
		{
			return Site.Elements("databases").Elements("database").FirstOrDefault(d => (string)d.Attribute("name") == name);
		}

		public static XElement FindTransmitter(XElement database, MqsSiteType type, MqsSiteID id)
		{
			return database.Elements("transmitter").FirstOrDefault(t => IsSite(t, type, id));
		}

		/// <summary>The transmitters of a database.</summary>
		public static SiteIdentity[] Transmitters(XElement database)
		{
			return database.Elements("transmitter").Select(t => new SiteIdentity(SiteType(t), SiteID(t), (string)t.Attribute("name"))).ToArray();
		}

		/// <summary>The devices of a transmitter of a database; null when the database has no such transmitter.</summary>
		public static DeviceIdentity[] Devices(XElement database, MqsSiteType txType, MqsSiteID txID)
		{
			XElement tx = FindTransmitter(database, txType, txID);
			return tx == null ? null : tx.Elements("device").Select(d => new DeviceIdentity(
				new MqsDeviceAddress((uint)d.Attribute("id"), DeviceType(d), txType, txID), (string)d.Attribute("name"))).ToArray();
		}

		/// <summary>The element of a device of a database, or null.</summary>
		public static XElement FindDevice(XElement database, MqsDeviceAddress device)
		{
			XElement tx = FindTransmitter(database, device.siteType, device.siteID);
			return tx == null ? null : tx.Elements("device")
				.FirstOrDefault(d => (uint)d.Attribute("id") == device.deviceID && DeviceType(d) == device.deviceType);
		}

		/// <summary>The recorded bytes of a device within [start, end]: its recorded time in the window times its rate.</summary>
		public static long RecordedBytes(XElement device, DateTime start, DateTime end)
		{
			long bytesPerHour = (long?)device.Attribute("bytesPerHour") ?? 0;
			double seconds = 0;
			foreach (XElement r in device.Elements("recorded"))
			{
				DateTime from = ArchiveDevice.Time(r, "from");
				DateTime to = ArchiveDevice.Time(r, "to");
				DateTime a = from > start ? from : start;
				DateTime b = to < end ? to : end;
				if (b > a)
					seconds += (b - a).TotalSeconds;
			}
			return (long)(seconds * bytesPerHour / 3600);
		}
	}
}
