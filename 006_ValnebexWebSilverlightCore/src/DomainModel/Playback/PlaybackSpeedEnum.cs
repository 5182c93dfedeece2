/*
 * Playback speeds stored as the rate times 100, so 25 means quarter speed and 10000 means a
 * hundredfold. The sign gives the direction.
 */
namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    public enum PlaybackSpeedEnum
    {
        Forward1_4 = 25, // 1/4
        Forward1_2 = 50, // 1/2
        Forward1 = 100, // 1
        Forward2 = 200, // 2
        Forward5 = 500, // 5
        Forward10 = 1000, // 10
        Forward50 = 5000, // 50
        Forward100 = 10000, // 100
        /// <summary>
        /// Backward values mirror the forward ones with a negative sign.
        /// </summary>
        Backward1_4 = -25, // 1/4
        Backward1_2 = -50, // 1/2
        Backward1 = -100, // 1
        Backward2 = -200, // 2
        Backward5 = -500, // 5
        Backward10 = -1000, // 10
        Backward50 = -5000, // 50
        Backward100 = -10000, // 100
    }
}
