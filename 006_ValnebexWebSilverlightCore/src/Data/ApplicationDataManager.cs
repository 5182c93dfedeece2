/*
 * Lazily creates one process-wide holder of the application model. The first read of Instance
 * builds the manager under a lock and runs Initialize, which creates the model and makes a
 * LoginViewModel its current master view model. Later reads return the same object, and the
 * private constructor leaves Instance as the only way to obtain one.
 */
using Valnebex.Web.Silverlight.Core.AppModel;

namespace Valnebex.Web.Silverlight.Core.Data
{
    public class ApplicationDataManager
    {
        #region Public properties

        public static ApplicationDataManager Instance
        {
            get
            {
                // Checked outside the lock so later reads skip locking, and checked again inside
                // it so two threads racing on first access create a single manager.
                if (s_instance == null)
                    lock (typeof(ApplicationDataManager))
                        if (s_instance == null)
                        {
                            s_instance = new ApplicationDataManager();
                            s_instance.Initialize();
                        }

                return s_instance;
            }
        }

        public ApplicationModel ApplicationModel
        {
            get
            {
                return _applicationModel;
            }
        }

        #endregion

        #region Private members

        private void Initialize()
        {
            InitializeApplicationModel();
        }

        private void InitializeApplicationModel()
        {
            _applicationModel = new ApplicationModel();
                       
            _applicationModel.CurrentMasterViewModel = new LoginViewModel();
            
        }


        #endregion

        #region Private members

        private ApplicationDataManager()
        {
        }

        private static ApplicationDataManager s_instance = null;
        private ApplicationModel _applicationModel = null;

        #endregion
    }
}
