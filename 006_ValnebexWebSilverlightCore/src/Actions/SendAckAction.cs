/*
 * Sends an acknowledgement to the server through AckService each time the action's trigger fires
 * on the panel.
 */
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.Ack;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    public class SendAckAction : TriggerAction<Panel>
    {
        protected override void Invoke(object parameter)
        {
            AckService.SendAckToServer();
        }
    }
}
