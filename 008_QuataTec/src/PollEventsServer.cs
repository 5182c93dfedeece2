namespace QuataTec
{
    class PollEventsServer : BasePollRequest
    {
        /// <summary>
        /// Alarm polling; with no timeout the call blocks until the server answers.
        /// </summary>
        public PollEventsServer() : base("poll-valnebex-alarms")
        {
            // No timeout.
            m_Timeout = System.Threading.Timeout.Infinite;
        }

        // Use the base class for all functionality.
    }
}
