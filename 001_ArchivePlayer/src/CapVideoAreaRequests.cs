using System;
using System.Collections.Generic;
using ValnebexDotNet;

namespace ArchivePlayer
{
	/// <summary>The base class for all playback requests. Provides the request type
	/// that the other classes act on.</summary>
	public abstract class CapVideoAreaRequest
	{
		/// <summary>
		/// Fixed at construction; there is no setter, so a request's type never changes after the
		/// subclass passes it to the base constructor.
		/// </summary>
		private VideoAreaRequestType m_eRequestType;
			
		/// <summary>Constructor</summary>
		/// <param name="eRequestType">The type of the request made.</param>
		protected CapVideoAreaRequest(VideoAreaRequestType eRequestType)
		{
			// Each subclass passes a constant here, so the type identifies the concrete class and
			// callers can switch on it before casting.
			m_eRequestType = eRequestType;
		}
		/// <summary>The type of the current request.</summary>
		public VideoAreaRequestType RequestType
		{
			get { return m_eRequestType; }
		}
	}

	/// <summary>The base class for all requests that can specify which Bookmark record set displayed in the player is to be manipulated.</summary>
	public abstract class CapVideoAreaRectRequest : CapVideoAreaRequest
	{
		/// <summary>
		/// Defaults to 0 until Rect is set; nothing here checks that the value names an existing
		/// record set.
		/// </summary>
		private int m_nRectangle;
		
		/// <summary>Constructor.</summary>
		/// <param name="eRequestType">The type of the request made.</param>
		protected CapVideoAreaRectRequest(VideoAreaRequestType eRequestType)
			: base(eRequestType)
		{
		}
      
        /// <summary>The ID of the record set on which the action must take place.</summary>
		public int Rect
		{
			get { return m_nRectangle; }
			// Unlike the other request fields this one is settable after construction, so the
			// target record set can be filled in once the request exists.
			set { m_nRectangle = value; }
		}
	}
	
	/// <summary>The playback request for activating playbacks.</summary>
	public class CapVideoAreaRequestActivatePlaybacks : CapVideoAreaRequest
	{
		/// <summary>Constructor.</summary>
		public CapVideoAreaRequestActivatePlaybacks()
			: base(VideoAreaRequestType.ActivatePlaybacks)
		{
		}	
	}

	/// <summary>The playback request for deactivating playbacks.</summary>
	public class CapVideoAreaRequestDeactivatePlaybacks : CapVideoAreaRequest
	{
		/// <summary>Constructor.</summary>
		public CapVideoAreaRequestDeactivatePlaybacks()
			: base(VideoAreaRequestType.DeactivatePlaybacks)
		{
		}	
	}

	/// <summary>Removes the currently active playbacks that are passed as parameters.</summary>
	public class CapVideoAreaRequestRemoveActivePlaybacks : CapVideoAreaRequest
	{
		private List<uint> m_aPlaybacksToRemove;

		/// <summary>Constructor.</summary>
		/// <param name="aActivePlaybacksToRemove">The playbacks to remove.</param>
		public CapVideoAreaRequestRemoveActivePlaybacks(List<uint> aActivePlaybacksToRemove)
			: base(VideoAreaRequestType.RemoveActivePlaybacks)
		{
			// The caller's list is stored as given, not copied, so later changes to that list are
			// seen through PlaybacksToRemove; a null list is accepted and returned as null.
			m_aPlaybacksToRemove = aActivePlaybacksToRemove;
		}
		/// <summary>List of playbacks to remove.</summary>
		public List<uint> PlaybacksToRemove
		{
			get { return m_aPlaybacksToRemove; }
		}
	}

	/// <summary>The playback request for moving the currently selected playback.</summary>
	public class CapVideoAreaRequestMovePlaybacks : CapVideoAreaRequest
	{
		private MqsMoveType m_eMoveType;

		/// <summary>Constructor.</summary>
		/// <param name="eMoveType">The direction of the move.</param>
		public CapVideoAreaRequestMovePlaybacks(MqsMoveType eMoveType)
			: base(VideoAreaRequestType.MovePlaybacks)
		{
			// Only the enum value is kept; the request carries no distance or count, so the amount
			// of each move is decided by whoever handles MovePlaybacks.
			m_eMoveType = eMoveType;
		}

		/// <summary>The direction of the move.</summary>
		public MqsMoveType MoveType
		{
			get { return m_eMoveType; }
		}
	}

	/// <summary>The playback request for stepping to a specific date and time.</summary>
	public class CapVideoAreaRequestMovePlaybacksToTime : CapVideoAreaRequest
	{
		private DateTime m_dtMoveTime;

		/// <summary>Constructor</summary>
		/// <param name="dtMoveTime">The date and time to step to.</param>
		public CapVideoAreaRequestMovePlaybacksToTime(DateTime dtMoveTime)
			: base(VideoAreaRequestType.MovePlaybacksToTime)
		{
			// Stored unchanged, including its Kind; no conversion between local and UTC happens
			// here.
			m_dtMoveTime = dtMoveTime;
		}

		/// <summary>The date and time to step to.</summary>
		public DateTime MoveTime
		{
			get { return m_dtMoveTime; }
		}
	}

	/// <summary>The playback request for starting play.</summary>
	public class CapVideoAreaRequestStartPlay : CapVideoAreaRequest
	{
		private uint m_nSpeedPercent;
		/// <summary>
		/// Signed so its sign gives the direction; the window's speed icon treats magnitudes above
		/// 1 as fast play and 0 as pause.
		/// </summary>
		private int m_nPlayStep;
		private bool m_bGetFrameData;
		private bool m_bEpisodesOnly;

		/// <summary>Constructor.</summary>
		/// <param name="nPlayStep">1 or -1 for forwards or backwards.</param>
		/// <param name="nSpeedPercent">The play speed in percent.</param>
		/// <param name="bGetFrameData">Whether frame data is requested.</param>
		/// <param name="bEpisodesOnly">Whether only time segments with Episodes are requested.</param>
		public CapVideoAreaRequestStartPlay(int nPlayStep, uint nSpeedPercent, bool bGetFrameData, bool bEpisodesOnly)
			: base(VideoAreaRequestType.StartPlay)
		{
			// No range checks are made: any step or speed value, including 0, is passed on as
			// given.
			m_nPlayStep = nPlayStep;
			// Given in percent, so 100 is normal speed and 200 double; the window draws a fast
			// icon for anything above 100.
			m_nSpeedPercent = nSpeedPercent;
			m_bGetFrameData = bGetFrameData;
			m_bEpisodesOnly = bEpisodesOnly;
		}
		
		/// <summary>Identifies which way we are to play. 1 or -1 for forwards or backwards.</summary>
		public int PlayStep
		{
			get { return m_nPlayStep; }
		}

		/// <summary>The play speed in percent.</summary>
		public uint SpeedPercent
		{
			get { return m_nSpeedPercent; }
		}

		/// <summary>Whether frame data is requested.</summary>
		public bool GetFrameData
		{
			get { return m_bGetFrameData; }
		}

		/// <summary>If True, will only get Archive info for time segments
		/// containing Episode records.  If False, will return archive info
		/// for all time segments, whether or not they contain Episodes.</summary>
		public bool EpisodesOnly
		{
			get { return m_bEpisodesOnly; }
		}
	}

	/// <summary>The playback request for stopping playbacks.</summary> 
	public class CapVideoAreaRequestStopPlay : CapVideoAreaRequest
	{
		/// <summary>Constructor.</summary>
		public CapVideoAreaRequestStopPlay()
			: base(VideoAreaRequestType.StopPlay)
		{
		}	
	}

	/// <summary>The playback request for getting the limits of a playback.</summary>
	public class CapVideoAreaRequestGetPlaybackLimits : CapVideoAreaRequest
	{
		private uint m_nPlaybackID;
		/// <summary>
		/// Kept separate from the playback ID so that a reply can be matched to the request that
		/// asked for it.
		/// </summary>
		private uint m_nRequestID;

		/// <summary>Constructor.</summary>
		/// <param name="nPlaybackID">The ID of the playback device.</param>
		/// <param name="nRequestID">The ID of the request.</param>
		public CapVideoAreaRequestGetPlaybackLimits(uint nPlaybackID, uint nRequestID)
			: base(VideoAreaRequestType.GetPlaybackLimits)
		{
			m_nPlaybackID = nPlaybackID;
			m_nRequestID = nRequestID;
		}

		/// <summary>The ID of the playback devices for which the request was made.</summary>
		public uint PlaybackID
		{
			get { return m_nPlaybackID; }
		}

		/// <summary>The ID of the request.</summary>
		public uint RequestID
		{
			get { return m_nRequestID; }
		}
	}

	/// <summary>The playback request for displaying the Bookmarks in the player area.</summary>
	public class CapVideoAreaRequestActivateBookmarksRecordSet : CapVideoAreaRectRequest
	{
        /// <summary>Constructor.</summary>
		public CapVideoAreaRequestActivateBookmarksRecordSet()
			: base(VideoAreaRequestType.ActivateBookmarksRecordSet)
		{
		}	
	}

	/// <summary>The playback request for hiding the Bookmarks in the player area.</summary>
	public class CapVideoAreaRequestDeactivateBookmarksRecordSet : CapVideoAreaRectRequest
	{
        /// <summary>Constructor.</summary>
        public CapVideoAreaRequestDeactivateBookmarksRecordSet()
			: base(VideoAreaRequestType.DeactivateBookmarksRecordSet)
		{
		}	
	}
}
