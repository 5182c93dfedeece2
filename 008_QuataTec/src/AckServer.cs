namespace QuataTec
{
    class AckServer : BasePollRequest
    {
        /// <summary>
        /// Takes no parameters; the second argument is the help text.
        /// </summary>
        public AckServer() : base ("ack", "Sends periodic acknowledegement.\nParameters: none.") {}

        // Use the base class for all functionality.
    }
}
