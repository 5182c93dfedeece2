namespace QuataTec
{
    class ReadStreamOfDataRequest : BaseRequest
    {
        /// <summary>
        /// Takes no URL parameters; the template has no placeholders.
        /// </summary>
        public ReadStreamOfDataRequest() : base("read-stream-of-data") {}

        // Use the base class for all functionality.
    }
}
