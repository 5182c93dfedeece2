// Stand-in for the recorder SDK's synchronous archiver (ValnebexDotNet). It estimates the recorded bytes of
// the chosen devices in a time window from the data file, and StartArchiving writes an archive file of that
// size into the drive's folder from a worker thread: Transferring (each device's recorded bytes, at the data
// file's transferBytesPerSecond), Indexing (an index of the devices), then Writing (the finished file under
// its name), each reported through ArchivingProgressEvent. After CancelArchiving no progress is reported and
// the partial file is removed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace ValnebexDotNet
{
	public class CvnSyncArchiver : CvnArchiver, IDisposable
	{
		public class EstimatedSizeReplyData
		{
			public MqsResult result;
			public UInt64 sizeInBytes;

			public EstimatedSizeReplyData(MqsResult result, UInt64 sizeInBytes)
			{
				this.result = result;
				this.sizeInBytes = sizeInBytes;
			}
		}

		class ArchivedDevice
		{
			public string SiteName;
			public string DeviceName;
			public XElement Device;
			public long Bytes;
		}

		const int ChunkSize = 16384;

		readonly CvnRecorderRequester m_Recorder;
		List<DBDeviceDescriptor> m_Devices;
		Thread m_Worker;
		readonly object m_Lock = new object();
		bool m_bCancelled;

		public CvnSyncArchiver(CvnRecorderRequester recorder)
		{
			m_Recorder = recorder;
		}

		public MqsResult Activate(List<DBDeviceDescriptor> devices, MqsSiteAddress site)
		{
			RecorderData data = m_Recorder.Data;
			if (data == null || m_Recorder.UserName == null || !RecorderData.IsSite(data.Site, site.siteType, site.siteID))
				return MqsResult.Failure;
			m_Devices = new List<DBDeviceDescriptor>(devices);
			return MqsResult.Success;
		}

		List<ArchivedDevice> Collect(DateTime start, DateTime end)
		{
			RecorderData data = m_Recorder.Data;
			var list = new List<ArchivedDevice>();
			foreach (DBDeviceDescriptor dd in m_Devices)
			{
				XElement db = data.FindDatabase(dd.Database.dbInformation.name);
				XElement dev = db == null ? null : RecorderData.FindDevice(db, dd.Device);
				if (dev == null)
					continue;
				list.Add(new ArchivedDevice { SiteName = (string)dev.Parent.Attribute("name"), DeviceName = (string)dev.Attribute("name"),
					Device = dev, Bytes = RecorderData.RecordedBytes(dev, start, end) });
			}
			return list;
		}

		public EstimatedSizeReplyData GetEstimatedSize(DateTime start, DateTime end)
		{
			if (m_Devices == null || m_Recorder.Data == null)
				return new EstimatedSizeReplyData(MqsResult.Failure, 0);
			return new EstimatedSizeReplyData(MqsResult.Success, (ulong)Collect(start, end).Sum(d => d.Bytes));
		}

		public MqsResult StartArchiving(DateTime start, DateTime end, MqsDriveInformation drive, string fileName, bool reserved)
		{
			RecorderData data = m_Recorder.Data;
			if (m_Devices == null || data == null || m_Worker != null)
				return MqsResult.Failure;
			List<ArchivedDevice> devices = Collect(start, end);
			long total = devices.Sum(d => d.Bytes);
			if (total == 0)
				return MqsResult.NoData;
			XElement d0 = data.Drives.FirstOrDefault(d => (string)d.Attribute("path") == drive.drivePath);
			if (d0 == null || d0.Attribute("folder") == null || total > ((long?)d0.Attribute("freeBytes") ?? 0))
				return MqsResult.Failure;
			string folder = data.ResolvePath((string)d0.Attribute("folder"));
			string target = Path.Combine(folder, fileName);
			long rate = data.TransferBytesPerSecond;
			m_bCancelled = false;
			m_Worker = new Thread(() => Archive(devices, total, start, end, folder, target, rate));
			m_Worker.IsBackground = true;
			m_Worker.Start();
			return MqsResult.Success;
		}

		void Archive(List<ArchivedDevice> devices, long total, DateTime start, DateTime end, string folder, string target, long rate)
		{
			string part = target + ".part";
			ArchivedDevice current = devices[0];
			try
			{
				Directory.CreateDirectory(folder);
				var index = new StringBuilder();
				using (var file = new FileStream(part, FileMode.Create, FileAccess.Write))
				{
					byte[] header = Encoding.UTF8.GetBytes(String.Format("ARCHIVE {0:u} {1:u}\n", start, end));
					file.Write(header, 0, header.Length);
					long done = 0;
					byte[] chunk = new byte[ChunkSize];
					DateTime began = DateTime.UtcNow;
					// Transferring: the recorded bytes of each device, at the recorder's transfer rate.
					foreach (ArchivedDevice dev in devices)
					{
						current = dev;
						index.AppendFormat("{0}\t{1}\t{2}\t{3}\n", dev.SiteName, dev.DeviceName, file.Position, dev.Bytes);
						for (long left = dev.Bytes; left > 0; )
						{
							int n = (int)Math.Min(left, ChunkSize);
							file.Write(chunk, 0, n);
							left -= n;
							done += n;
							if (rate > 0)
							{
								double due = done * 1000.0 / rate - (DateTime.UtcNow - began).TotalMilliseconds;
								if (due > 0)
									Thread.Sleep((int)due);
							}
							if (!Report(dev, MqsArchivingStage.Transferring, done * 80.0 / total))
								return;
						}
					}
					// Indexing: where each device's data stands in the file.
					byte[] idx = Encoding.UTF8.GetBytes("INDEX\n" + index);
					file.Write(idx, 0, idx.Length);
					if (!Report(current, MqsArchivingStage.Indexing, 90))
						return;
				}
				// Writing: the finished archive under its name.
				if (File.Exists(target))
					File.Delete(target);
				File.Move(part, target);
				m_Recorder.Notify(new MqsUserNotification(MqsFileEvents.FileCreated, target));
				Report(current, MqsArchivingStage.Writing, 100);
			}
			catch (Exception)
			{
				lock (m_Lock)
				{
					if (!m_bCancelled)
						RaiseProgress(new ArchivingProgressData(current.SiteName, current.DeviceName, MqsArchivingStage.Writing, 0), MqsResult.Failure);
				}
			}
			finally
			{
				if (File.Exists(part))
					File.Delete(part);
			}
		}

		/// <summary>Reports progress unless cancelled; false once cancelled.</summary>
		bool Report(ArchivedDevice dev, MqsArchivingStage stage, double percent)
		{
			lock (m_Lock)
			{
				if (m_bCancelled)
					return false;
				RaiseProgress(new ArchivingProgressData(dev.SiteName, dev.DeviceName, stage, percent), MqsResult.Success);
				return true;
			}
		}

		public void CancelArchiving()
		{
			lock (m_Lock)
			{
				m_bCancelled = true;
			}
			EndArchiving();
		}

		/// <summary>Waits for the worker to finish.</summary>
		public void EndArchiving()
		{
			Thread worker = m_Worker;
			if (worker != null && worker != Thread.CurrentThread)
				worker.Join();
			m_Worker = null;
		}

		public void Deactivate()
		{
			if (m_Worker != null)
				CancelArchiving();
			m_Devices = null;
		}

		public void Dispose()
		{
			Deactivate();
		}
	}
}
