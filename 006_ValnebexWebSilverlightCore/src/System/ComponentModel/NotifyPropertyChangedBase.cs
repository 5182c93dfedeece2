/*
 * Minimal INotifyPropertyChanged base: subclasses pass a property name to OnPropertyChanged, which
 * raises PropertyChanged only when a handler is attached.
 */
using System.ComponentModel;

namespace System.ComponentModel
{
	public class NotifyPropertyChangedBase : INotifyPropertyChanged
	{
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		protected virtual void OnPropertyChanged(string property)
		{
			OnPropertyChanged(new PropertyChangedEventArgs(property));
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
