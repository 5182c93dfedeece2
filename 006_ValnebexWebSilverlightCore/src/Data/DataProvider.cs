/*
 * A bindable facade that gives markup the shared application model and localization manager. Each
 * getter returns the current singleton, so it holds no state of its own.
 */
using Valnebex.Web.Silverlight.Core.Localization;

namespace Valnebex.Web.Silverlight.Core.Data
{
    public sealed class DataProvider : System.ComponentModel.NotifyPropertyChangedBase
    {
        #region Public properties

        public object Data
        {
            get
            {
                return ApplicationDataManager.Instance.ApplicationModel;
            }
        }

        public LocalizationManager LocalizationManager
        {
            get
            {
                return LocalizationManager.Instance;
            }
        }

        #endregion
    }
}
