/*
 * Writes MaintainAspectRatio to its cookie as "True" or "False", the text LoadVideoSettingsAction
 * parses back with Boolean.TryParse.
 */
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Interactivity;
using System.Windows.Controls;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    public class SaveVideoSettingsAction : TriggerAction<CheckBox>
    {
        protected override void Invoke(object parameter)
        {
            CookiesManager.SetCookie(VideoSettings.MaintainAspectRatioCookieName, VideoSettings.Intance.MaintainAspectRatio.ToString());
        }
    }
}
