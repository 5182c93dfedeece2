namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel
{
    /// <summary>
    /// Header.Result values known to the client; 0 is OK.
    /// </summary>
    public static class Result
    {
        /// <summary>
        /// Set by the client when a reply can not be had or read.
        /// </summary>
        public const int SOFTWARE_ERROR = 255;
    }
}
