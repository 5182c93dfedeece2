namespace QuataTec
{
    class AddEventsServer : BasePollRequest
    {
        /// <summary>
        /// Adds an alarm on the server each interval; the alarms come back through the alarm poll.
        /// </summary>
        public AddEventsServer() : base("add-valnebex-alarm", "Adds an alarm periodically.\nParameters: none.") {}

        // Use the base class for all functionality.
    }
}
