// Stand-in for the recorder SDK's playback group (ValnebexDotNet), as 001_ArchivePlayer uses it: playbacks of
// recorded devices of the data file (see ArchiveDevice), moved and played together. Replies: see ReplyPoster.
// The group's events, and the drawing of frames into the playbacks' windows, go to the synchronization
// context of the thread that made the group. Playing steps every playback by its step each tick: at 100 percent
// speed a tick is one frame's time, at 0 (fastest) 10 ms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace ValnebexDotNet
{
	public class CvnPlaybackGroup : IDisposable
	{
		public delegate void GroupPlaybackEventHandler(uint nPlaybackID);
		public delegate void GetPlaybackLimitsReplyCallback(uint nPlaybackID, MqsResult eResult, uint nRequestID, TimePair limits);

		/// <summary>A playing playback reached the end (or, backward, the start) of its data.</summary>
		public event GroupPlaybackEventHandler PlaybackPlayEofEvent;
		/// <summary>A playback has a new frame.</summary>
		public event GroupPlaybackEventHandler PlayFrameDirectEvent;

		protected readonly CvnRecorder2 m_Recorder;
		private readonly bool m_bOnCallerContext;
		private readonly SynchronizationContext m_Context;
		protected readonly object m_Lock = new object();
		private readonly SortedDictionary<uint, ArchivePlayback> m_Playbacks = new SortedDictionary<uint, ArchivePlayback>();
		private System.Threading.Timer m_PlayTimer;
		private int m_nPlayStep;
		private MqsPlaybackState m_eState = MqsPlaybackState.MQS_PLAYBACK_STOPPED;
		private bool m_bDisposed;

		public CvnPlaybackGroup(CvnRecorder2 recorder, bool bOnCallerContext)
		{
			m_Recorder = recorder;
			m_bOnCallerContext = bOnCallerContext;
			m_Context = SynchronizationContext.Current;
		}

		#region Playbacks

		public bool AddVideoPlayback(uint nID, IPAddress dbSiteIP, MqsSiteType dbSiteType, MqsSiteID dbSiteID,
		                             MqsDBInformation dbInfo, MqsDeviceAddress device, DateTime initTime,
		                             IntPtr hWnd, MqsWinRect rect)
		{
			return device != null && device.deviceType == MqsDeviceType.MqsDeviceCamera &&
			       Add(nID, dbSiteIP, dbSiteType, dbSiteID, dbInfo, device, initTime, hWnd, rect);
		}

		public bool AddAudioPlayback(uint nID, IPAddress dbSiteIP, MqsSiteType dbSiteType, MqsSiteID dbSiteID,
		                             MqsDBInformation dbInfo, MqsDeviceAddress device, DateTime initTime)
		{
			return device != null && device.deviceType == MqsDeviceType.MqsDeviceMicrophone &&
			       Add(nID, dbSiteIP, dbSiteType, dbSiteID, dbInfo, device, initTime, IntPtr.Zero, null);
		}

		/// <summary>Refused for a used ID, or a device that the database doesn't hold or that has no frames.</summary>
		private bool Add(uint nID, IPAddress dbSiteIP, MqsSiteType dbSiteType, MqsSiteID dbSiteID, MqsDBInformation dbInfo,
		                 MqsDeviceAddress device, DateTime initTime, IntPtr hWnd, MqsWinRect rect)
		{
			RecorderData data = m_Recorder.Data;
			if (m_bDisposed || data == null || dbSiteIP == null || !dbSiteIP.Equals(data.MySite.ipAddress))
				return false;
			ArchiveDevice archiveDevice = ArchiveDevice.Find(data, dbSiteType, dbSiteID, dbInfo, device);
			if (archiveDevice == null || !archiveDevice.HasFrames)
				return false;
			lock (m_Lock)
			{
				if (m_Playbacks.ContainsKey(nID))
					return false;
				ArchivePlayback playback = new ArchivePlayback();
				playback.ID = nID;
				playback.Device = archiveDevice;
				playback.PlaybackState = ArchivePlayback.State.Added;
				playback.InitTime = initTime;
				playback.DeviceAddress = device;
				playback.DBSiteIP = dbSiteIP;
				playback.DBSiteType = dbSiteType;
				playback.DBSiteID = dbSiteID;
				playback.DBInformation = dbInfo;
				playback.Window = hWnd;
				playback.Rect = rect;
				m_Playbacks.Add(nID, playback);
			}
			return true;
		}

		/// <summary>The IDs of every playback in the group, in ascending order.</summary>
		public List<uint> GetPlaybackIDs()
		{
			lock (m_Lock)
				return m_Playbacks.Keys.ToList();
		}

		public IPlaybackData GetPlaybackData(uint nID)
		{
			lock (m_Lock)
				return Find(nID);
		}

		internal ArchivePlayback Find(uint nID)
		{
			ArchivePlayback playback;
			return m_Playbacks.TryGetValue(nID, out playback) ? playback : null;
		}

		internal List<ArchivePlayback> Active
		{
			get { return m_Playbacks.Values.Where(p => p.PlaybackState == ArchivePlayback.State.Active).ToList(); }
		}

		/// <summary>Opens every added playback at its start time: the first frame at or after it.</summary>
		public bool RequestActivatePlaybacks(ReplyCbk<MqsResult> callback)
		{
			if (m_bDisposed || m_Recorder.Data == null)
				return false;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () =>
			{
				List<ArchivePlayback> activated;
				lock (m_Lock)
				{
					activated = m_Playbacks.Values.Where(p => p.PlaybackState == ArchivePlayback.State.Added).ToList();
					foreach (ArchivePlayback playback in activated)
					{
						playback.PlaybackState = ArchivePlayback.State.Active;
						playback.SetPosition(playback.InitTime == DateTime.MinValue ? playback.Device.First
							: playback.Device.AtOrAfter(playback.InitTime), MqsDBPositionStatus.MQS_DB_POSITION_STARTED);
					}
				}
				Notify(activated, null);
				callback(MqsResult.Success);
			});
			return true;
		}

		/// <summary>OK: a reply will come; COMPLETED_IMMEDIATELY: none of them was active, and no reply comes.</summary>
		public MqsResult RequestDeactivateGivenPlaybacks(List<uint> aIDs, ReplyCbk<MqsResult> callback)
		{
			bool bWasActive = false;
			lock (m_Lock)
			{
				if (m_bDisposed || aIDs.Any(id => Find(id) == null))
					return MqsResult.MQS_RESULT_FAILURE;
				foreach (uint nID in aIDs)
					bWasActive |= Deactivate(Find(nID));
			}
			if (!bWasActive)
				return MqsResult.MQS_RESULT_COMPLETED_IMMEDIATELY;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () => callback(MqsResult.Success));
			return MqsResult.MQS_RESULT_OK;
		}

		public bool RequestDeactivatePlaybacks(ReplyCbk<MqsResult> callback)
		{
			if (m_bDisposed)
				return false;
			lock (m_Lock)
			{
				StopTimer();
				foreach (ArchivePlayback playback in m_Playbacks.Values)
					Deactivate(playback);
			}
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () => callback(MqsResult.Success));
			return true;
		}

		private static bool Deactivate(ArchivePlayback playback)
		{
			bool bWasActive = playback.PlaybackState == ArchivePlayback.State.Active;
			playback.PlaybackState = ArchivePlayback.State.Deactivated;
			playback.Playing = false;
			playback.SetStatus(MqsDBPositionStatus.MQS_DB_POSITION_CLOSED);
			return bWasActive;
		}

		/// <summary>Drops the deactivated playbacks from the group.</summary>
		public void RemoveInactivePlaybacks()
		{
			lock (m_Lock)
			{
				foreach (ArchivePlayback playback in m_Playbacks.Values.ToList())
				{
					if (playback.PlaybackState == ArchivePlayback.State.Deactivated)
						m_Playbacks.Remove(playback.ID);
				}
			}
		}

		/// <summary>The times of the playback's first and last frames.</summary>
		public bool RequestGetPlaybackLimits(uint nID, uint nRequestID, GetPlaybackLimitsReplyCallback callback)
		{
			ArchivePlayback playback;
			lock (m_Lock)
				playback = m_bDisposed ? null : Find(nID);
			if (playback == null)
				return false;
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () =>
			{
				TimePair limits = new TimePair();
				limits.time1 = playback.Device.TimeOf(playback.Device.First);
				limits.time2 = playback.Device.TimeOf(playback.Device.Last);
				callback(nID, MqsResult.Success, nRequestID, limits);
			});
			return true;
		}

		#endregion

		#region Moving and playing

		/// <summary>Refused when no playback is active.</summary>
		public bool RequestMove(MqsMoveType eMoveType, ReplyCbk<MqsResult> callback)
		{
			lock (m_Lock)
			{
				if (m_bDisposed || Active.Count == 0)
					return false;
			}
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () => callback(Move(eMoveType)));
			return true;
		}

		/// <summary>
		/// Moves every active playback: Success when at least one has a frame to go to, Failure when all are at
		/// the end that the move goes to. A position on the last frame has the status PlayFinished.
		/// </summary>
		protected MqsResult Move(MqsMoveType eMoveType)
		{
			List<ArchivePlayback> moved = new List<ArchivePlayback>();
			lock (m_Lock)
			{
				foreach (ArchivePlayback playback in Active)
				{
					ArchiveDevice device = playback.Device;
					bool bStarted = playback.CurrentDBPosition.status == MqsDBPositionStatus.MQS_DB_POSITION_STARTED;
					ArchiveDevice.Position? target;
					switch (eMoveType)
					{
						case MqsMoveType.MQS_MOVE_FORWARD_1:
							target = bStarted ? playback.Position : device.Next(playback.Position);
							break;
						case MqsMoveType.MQS_MOVE_BACKWARD_1:
							target = bStarted ? playback.Position : device.Previous(playback.Position);
							break;
						case MqsMoveType.MQS_MOVE_FORWARD:
							target = device.Last;
							break;
						default:
							target = device.First;
							break;
					}
					if (target == null)
						continue;
					playback.Playing = false;
					SetStoppedPosition(playback, target.Value);
					moved.Add(playback);
				}
			}
			Notify(moved, null);
			return moved.Count > 0 ? MqsResult.Success : MqsResult.Failure;
		}

		private static void SetStoppedPosition(ArchivePlayback playback, ArchiveDevice.Position position)
		{
			playback.SetPosition(position, playback.Device.Next(position) == null
				? MqsDBPositionStatus.eCapMqsDBPositionStatusPlayFinished : MqsDBPositionStatus.MQS_DB_POSITION_PAUSED);
		}

		/// <summary>Every active playback goes to its first frame at or after the time (its last one when past it).</summary>
		public bool RequestMoveToTime(DateTime time, ReplyCbk<MqsResult> callback)
		{
			lock (m_Lock)
			{
				if (m_bDisposed || Active.Count == 0)
					return false;
			}
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () =>
			{
				List<ArchivePlayback> moved;
				lock (m_Lock)
				{
					moved = Active;
					foreach (ArchivePlayback playback in moved)
						SetStoppedPosition(playback, playback.Device.AtOrAfter(time));
				}
				Notify(moved, null);
				callback(MqsResult.Success);
			});
			return true;
		}

		/// <summary>nPlayStep: frames a tick, its sign the direction; nSpeedPercent: 0 fastest, else percent of real time.</summary>
		public bool RequestStartPlay(int nPlayStep, uint nSpeedPercent, bool bGetFrameData, bool bEpisodesOnly, ReplyCbk<MqsResult> callback)
		{
			lock (m_Lock)
			{
				List<ArchivePlayback> active = Active;
				if (m_bDisposed || active.Count == 0 || nPlayStep == 0)
					return false;
				StopTimer();
				foreach (ArchivePlayback playback in active)
					playback.Playing = true;
				m_nPlayStep = nPlayStep;
				m_eState = MqsPlaybackState.MQS_PLAYBACK_PLAYING;
				double frameMs = (active[0].Device.TimeOf(active[0].Device.Next(active[0].Device.First) ?? active[0].Device.First)
					- active[0].Device.TimeOf(active[0].Device.First)).TotalMilliseconds;
				int nPeriod = nSpeedPercent == 0 ? 10 : Math.Max(10, (int)(Math.Max(frameMs, 1) * 100 / nSpeedPercent));
				m_PlayTimer = new System.Threading.Timer(OnPlayTick, null, nPeriod, nPeriod);
			}
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () => callback(MqsResult.Success));
			return true;
		}

		public bool RequestStopPlay(ReplyCbk<MqsResult> callback)
		{
			lock (m_Lock)
			{
				if (m_bDisposed)
					return false;
				StopTimer();
				foreach (ArchivePlayback playback in Active.Where(p => p.Playing))
				{
					playback.Playing = false;
					playback.SetStatus(MqsDBPositionStatus.MQS_DB_POSITION_PAUSED);
				}
				m_eState = MqsPlaybackState.MQS_PLAYBACK_STOPPED;
			}
			ReplyPoster.Post(ReplyPoster.Capture(m_bOnCallerContext), () => callback(MqsResult.Success));
			return true;
		}

		private void OnPlayTick(object state)
		{
			List<ArchivePlayback> moved = new List<ArchivePlayback>();
			List<ArchivePlayback> ended = new List<ArchivePlayback>();
			lock (m_Lock)
			{
				if (m_PlayTimer == null)
					return;
				foreach (ArchivePlayback playback in Active.Where(p => p.Playing))
				{
					ArchiveDevice.Position? target = playback.Position;
					if (playback.CurrentDBPosition.status != MqsDBPositionStatus.MQS_DB_POSITION_STARTED)
					{
						for (int i = 0; i < Math.Abs(m_nPlayStep) && target != null; ++i)
							target = m_nPlayStep > 0 ? playback.Device.Next(target.Value) : playback.Device.Previous(target.Value);
					}
					if (target == null)
					{
						playback.Playing = false;
						playback.SetStatus(MqsDBPositionStatus.eCapMqsDBPositionStatusStopped);
						ended.Add(playback);
						continue;
					}
					playback.SetPosition(target.Value, MqsDBPositionStatus.MQS_DB_POSITION_PLAYING);
					moved.Add(playback);
				}
				if (!Active.Any(p => p.Playing))
				{
					StopTimer();
					m_eState = m_nPlayStep > 0 ? MqsPlaybackState.MQS_PLAYBACK_EOF : MqsPlaybackState.MQS_PLAYBACK_PAUSED;
				}
			}
			Notify(moved, ended);
		}

		private void StopTimer()
		{
			if (m_PlayTimer != null)
			{
				m_PlayTimer.Dispose();
				m_PlayTimer = null;
			}
		}

		public bool IsPlayingNow()
		{
			lock (m_Lock)
				return Active.Any(p => p.Playing);
		}

		public MqsPlaybackState GetCurrentGroupState()
		{
			lock (m_Lock)
				return m_eState;
		}

		#endregion

		#region Video output

		/// <summary>Draws the new frames, then raises the frame events and the end events, on the group's context.</summary>
		private void Notify(List<ArchivePlayback> moved, List<ArchivePlayback> ended)
		{
			if (moved.Count == 0 && (ended == null || ended.Count == 0))
				return;
			Post(() =>
			{
				foreach (ArchivePlayback playback in moved)
				{
					playback.Draw();
					GroupPlaybackEventHandler frame = PlayFrameDirectEvent;
					if (frame != null)
						frame(playback.ID);
				}
				foreach (ArchivePlayback playback in ended ?? new List<ArchivePlayback>())
				{
					GroupPlaybackEventHandler eof = PlaybackPlayEofEvent;
					if (eof != null)
						eof(playback.ID);
				}
			});
		}

		private void Post(Action action)
		{
			if (m_Context != null)
				m_Context.Post(state => action(), null);
			else
				action();
		}

		public void AskRefreshPlaybackVideoOutput(uint nID)
		{
			ArchivePlayback playback;
			lock (m_Lock)
				playback = Find(nID);
			if (playback != null && playback.PlaybackState == ArchivePlayback.State.Active)
				Post(playback.Draw);
		}

		public void AskRefreshVideoOutputs()
		{
			List<ArchivePlayback> active;
			lock (m_Lock)
				active = Active;
			foreach (ArchivePlayback playback in active)
				Post(playback.Draw);
		}

		public void AskResizePlaybackVideoOutput(uint nID, MqsWinRect rect)
		{
			lock (m_Lock)
			{
				ArchivePlayback playback = Find(nID);
				if (playback != null)
					playback.Rect = rect;
			}
		}

		/// <summary>Zooms the playback's picture by nStep percent (between 100 and 800).</summary>
		public void AskZoomDigitallyPlayback(uint nID, int x, int y, int nStep)
		{
			ArchivePlayback playback;
			lock (m_Lock)
			{
				playback = Find(nID);
				if (playback == null)
					return;
				playback.Zoom = Math.Max(100, Math.Min(800, playback.Zoom + nStep));
			}
			Post(playback.Draw);
		}

		#endregion

		public void Dispose()
		{
			lock (m_Lock)
			{
				m_bDisposed = true;
				StopTimer();
				m_Playbacks.Clear();
			}
		}
	}
}
