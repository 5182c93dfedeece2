/*
 * Restores VideoSettings.MaintainAspectRatio from the cookie that SaveVideoSettingsAction stores
 * under the same name.
 */
using System;
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Interactivity;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    public class LoadVideoSettingsAction : TriggerAction<Panel>
    {
        protected override void Invoke(object parameter)
        {
            bool maintainAspectRatioValue = true;
            string maintainAspectRatioCookie = CookiesManager.GetCookie(VideoSettings.MaintainAspectRatioCookieName);
            // Missing, empty or non-boolean cookie text keeps the current setting; the true
            // assigned above is never applied on its own, because TryParse overwrites it.
            if (!String.IsNullOrEmpty(maintainAspectRatioCookie))
            {
                if (Boolean.TryParse(maintainAspectRatioCookie, out maintainAspectRatioValue))
                    VideoSettings.Intance.MaintainAspectRatio = maintainAspectRatioValue;
            }
        }
    }
}
