namespace Valnebex.Web.Silverlight.Core.Streams.Events
{
    using System;

    /// <summary>
    /// A frame indicating the end of a file or a context
    /// </summary>
    public sealed class EndOfFileFrame : Frame
    {
        #region properties

        /// <summary>
        /// The ContextID
        /// </summary>
        public UInt64 ContextID
        {
            // Backed by m_TimestampUS, which is separate from the inherited Timestamp property.
            get { return m_TimestampUS; }
            set { m_TimestampUS = value; }
        }

        #endregion


        private UInt64 m_TimestampUS;
    }
}
