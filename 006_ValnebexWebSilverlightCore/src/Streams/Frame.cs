namespace Valnebex.Web.Silverlight.Core.Streams
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Abstract type for a frame
    /// </summary>
    public abstract class Frame
    {
        #region Properties

        /// <summary>
        ///  ID for the frame
        /// </summary>
        public uint ID
        {
            get { return m_ID; }
            private set { m_ID = value; }
        }

        /// <summary>
        /// Real Frame bytes
        /// </summary>
        public byte[] FrameBytes
        {
            get { return m_FrameBytes; }
            set { m_FrameBytes = value; }
        }

        /// <summary>
        /// Timestamp
        /// </summary>
        public ulong Timestamp
        {
            // The backing field is m_TimestampMS. Nothing here converts or checks the value.
            get { return m_TimestampMS; }
            set { m_TimestampMS = value; }
        }

        /// <summary>
        /// The time difference between this frame and last frame
        /// </summary>
        public long DiffFromLastTimestamp
        {
            get { return m_DiffFromLastTimestamp; }
            set { m_DiffFromLastTimestamp = value; }
        }

        /// <summary>
        /// Whether the Acknowledge message needs to be sent
        /// </summary>
        public bool IsAckNeeded
        {
            get { return m_IsAckNeeded; }
            set { m_IsAckNeeded = value; }
        }

        #endregion

        #region Non-Public Methods

        /// <summary>
        /// Construction Function, assigns a unique ID
        /// </summary>
        public Frame()
        {
            // This lock is shared by every Frame subclass, so concurrent constructors never
            // receive the same number. The first frame gets 1.
            lock (typeof(Frame))
            {
                // The counter is uint, so after 4294967295 frames it wraps to 0 and IDs start
                // repeating.
                _id++;
                this.ID = _id;
            }
        }

        #endregion

        #region Non-public member variables

        // ID, unique
        private uint m_ID;

        private byte[] m_FrameBytes;

        private ulong m_TimestampMS;

        private Int64 m_DiffFromLastTimestamp;

        private bool m_IsAckNeeded;

        private static uint _id = 0;

        #endregion
    }
}
