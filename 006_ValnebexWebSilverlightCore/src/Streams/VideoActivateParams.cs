namespace Valnebex.Web.Silverlight.Core.Streams
{
    /// <summary>
    /// Base of the parameters a stream is activated with.
    /// </summary>
    public abstract class VideoActivateParams
    {
    }
}
