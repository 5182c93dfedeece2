/*
 * Asks the user for a .VNLog file through a save dialog and hands its opened stream to the log
 * service as the log destination.
 */
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.Logs;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Starts Logging into a file
    /// </summary>
    public class LoadDebuggingFileAction : TriggerAction<HyperlinkButton>
    {
        protected override void Invoke(object parameter)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "VNLog files (*.VNLog)|*.VNLog";
            // ShowDialog returns bool?, so only an explicit true opens the file; exceptions while
            // opening or attaching the stream are ignored.
            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    var fileStream = saveFileDialog.OpenFile();
                    LogService.SetStreamForLogs(fileStream);
                }
                catch
                {
                }
            }
        }
    }
}
