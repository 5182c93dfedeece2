/*
 * An observable list of alarms that keeps AknowledgedAlarmsCount equal to the number of alarms
 * whose IsAknowledged is false. OnCollectionChanged subscribes to each added alarm, unsubscribes
 * from each removed one and then recounts. The item handler recounts again whenever an alarm's
 * acknowledgement flag is set.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Alarms
{
    public class AlarmCollection : ObservableCollection<Alarm>
    {
        private int _aknowledgedAlarmsCount;

        public int AknowledgedAlarmsCount
        {
            get
            {
                return _aknowledgedAlarmsCount;
            }

            set
            {
                // Raises a notice on every recount, even when the number is unchanged.
                _aknowledgedAlarmsCount = value;
                OnPropertyChanged(new PropertyChangedEventArgs("AknowledgedAlarmsCount"));
            }
        }

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Listeners of the base event run before handlers are attached and before the recount,
            // so during that call they still read the previous count.
            base.OnCollectionChanged(e);

            // add event handler
            if (e.NewItems != null)
            {
                foreach (Alarm a in e.NewItems)
                {
                    a.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
                }
            }

            // remove event handler
            if (e.OldItems != null)
            {
                foreach (Alarm a in e.OldItems)
                {
                    a.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
                }
            }

            Calculate();
        }

        private void Calculate()
        {
            // Example: three alarms with one acknowledged give a count of 2.
            AknowledgedAlarmsCount = this.Where(a => !a.IsAknowledged).Count();
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsAknowledged")
            {
                Calculate();
            }
        }
    }
}
