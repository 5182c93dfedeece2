/*
 * Fetches alarms each time the action fires and puts them at the top of the main view model's
 * alarm list. It highlights an unchecked associated toggle button when alarms arrived. The handler
 * is removed when it runs and again in the finalizer.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.Alarms;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    public class PollAlarmServiceAction : TriggerAction<FrameworkElement>
    {
        public PollAlarmServiceAction()
        {
        }

        ~PollAlarmServiceAction()
        {
            AlarmService.RequestAlarmsCompleted -= OnRequestAlarmsCompleted;
        }

        protected override void Invoke(object parameter)
        {
            // Removing before adding keeps at most one subscription from this instance, so
            // repeated triggers before a reply do not attach the handler twice.
            AlarmService.RequestAlarmsCompleted -= OnRequestAlarmsCompleted;
            AlarmService.RequestAlarmsCompleted += OnRequestAlarmsCompleted;
            AlarmService.RequestAlarmsAsynchronous();
        }

        private void OnRequestAlarmsCompleted(object sender, RequestAlarmsAsyncEventArgs e)
        {
            AlarmService.RequestAlarmsCompleted -= OnRequestAlarmsCompleted;
            MainViewModel mainViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel as MainViewModel;

            Execute.Instance.PostToUiThread(ignore =>
                                                {
                                                    // Each alarm is inserted at index 0, so a batch A,
                                                    // B, C ends up as C, B, A above the existing
                                                    // entries.
                                                    foreach (var alarm in e.Alarms)
                                                        mainViewModel.Alarms.Insert(0, alarm);
                                                    ToggleButton button = AssociatedObject as ToggleButton;
                                                    if (button != null)
                                                    {
                                                        // The Highlighted visual state is entered only when
                                                        // the button is unchecked and the batch is
                                                        // non-empty; a checked button is left as it is.
                                                        if (!button.IsChecked.Value && e.Alarms.Count > 0)
                                                            VisualStateManager.GoToState(button, "Highlighted", true);
                                                    }
                                                }
            );
        }
    }
}
