using System.ComponentModel;
using Valnebex.Web.Silverlight.Core.AppModel;

namespace Valnebex.Web.Silverlight.Core.AppModel
{
	/// <summary>
	/// This class references all of the global objects shared by the UI
	/// </summary>
	public class ApplicationModel : NotifyPropertyChangedBase
	{
		private MasterViewModel _currentMasterViewModel = null;
		/// <summary>
		/// Raises a change on every set, even when the same instance is assigned again.
		/// </summary>
		public MasterViewModel CurrentMasterViewModel
		{
			get
			{
				return this._currentMasterViewModel;
			}
			set
			{
				this._currentMasterViewModel = value;
				this.OnPropertyChanged("CurrentMasterViewModel");
			}
		}
	}
}
