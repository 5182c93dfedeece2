/*
 * Restores VideoSettings.DisplayStreamStatistics from the cookie that
 * SaveDisplayStreamStatisticsAction writes under the same name.
 */
using System;
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Interactivity;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    public class LoadDisplayStreamStatisticsAction : TriggerAction<Panel>
    {
        protected override void Invoke(object parameter)
        {
            bool displayStreamStatisticsValue = true;
            string displayStreamStatisticsCookie = CookiesManager.GetCookie(VideoSettings.DisplayStreamStatisticsCookieName);
            // A missing, empty or unparseable cookie leaves the setting untouched, since the
            // initial true is overwritten by TryParse. Parsing ignores case, so "False" from
            // bool.ToString reads back correctly.
            if (!String.IsNullOrEmpty(displayStreamStatisticsCookie))
            {
                if (Boolean.TryParse(displayStreamStatisticsCookie, out displayStreamStatisticsValue))
                    VideoSettings.Intance.DisplayStreamStatistics = displayStreamStatisticsValue;
            }
        }
    }
}
