namespace Valnebex.Web.Silverlight.Core.Streams.Audio
{
    /// <summary>
    /// Audio Frame
    /// </summary>
    public class AudioFrame : Frame
    {
        #region Properties

        /// <summary>
        /// The sample rate
        /// </summary>
        public int SampleRate
        {
            // Stored as given without any check. It stays 0 until a producer sets it.
            get { return m_SampleRate; }
            set { m_SampleRate = value; }
        }
        #endregion

        #region Fields

        private int m_SampleRate;
        #endregion
    }
}
