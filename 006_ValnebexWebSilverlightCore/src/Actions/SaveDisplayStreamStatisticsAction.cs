/*
 * Stores VideoSettings.DisplayStreamStatistics as "True" or "False" in the cookie that
 * LoadDisplayStreamStatisticsAction reads back.
 */
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Interactivity;
using System.Windows.Controls;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    public class SaveDisplayStreamStatisticsAction : TriggerAction<CheckBox>
    {
        protected override void Invoke(object parameter)
        {
            CookiesManager.SetCookie(VideoSettings.DisplayStreamStatisticsCookieName, VideoSettings.Intance.DisplayStreamStatistics.ToString());
        }
    }
}
