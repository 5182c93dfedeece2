/*
 * Holds a PTZ preset number that raises a change notification when set, and builds a display name
 * from a localized string and that number.
 */
using System.ComponentModel;
using Valnebex.Web.Silverlight.Core.Localization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.PTZ
{
	public class Preset : NotifyPropertyChangedBase
	{
		private ulong _nPresetNumber;
		
		public ulong PresetNumber
		{
			get { return _nPresetNumber; }
			set
			{
				_nPresetNumber = value;
				OnPropertyChanged("PresetNumber");
			}
		}

        /// <value>The name of the preset.</value>
        public string PresetName
        {
            get
            {
                // For number 3, this gives the localized "Preset" text, a space, then 3.
                return string.Format("{0} {1}", LocalizationManager.Instance.LoadString("Preset"), PresetNumber);
            }
        }
	}
}
