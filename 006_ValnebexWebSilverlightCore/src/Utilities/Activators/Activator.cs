using System;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;

namespace Valnebex.Web.Silverlight.Core.Utilities.Activators
{
    #region Activator

    /// <summary>
    /// Abstract base class for the activators
    /// </summary>
    
    public abstract class Activator 
    {
        /// <summary>
        /// Event delegate for the Activated event
        /// </summary>
        public delegate void ActivatedEventHandler(bool bResult);

        /// <summary>
        /// Called when the activation completes
        /// </summary>
        public event ActivatedEventHandler Activated;

        /// <summary>
        /// Starts the activation
        /// </summary>
        public abstract void Activate();

        /// <summary>
        /// Inheriting classes may call this when their activation now completes
        /// </summary>
        /// <param name="bResult"></param>
        protected void RaiseActivated(bool bResult)
        {
          // Subscribers run on the thread that completes the activation; ActivatorsManager reposts
          // to the UI thread itself.
          if (Activated != null)
            Activated(bResult);
        }

        /// <summary>
        /// Add a item in the "busy" list (i.e., will show with the busy animation)
        /// </summary>
        /// <param name="sDescription"></param>
        protected void AddOperation(string sDescription)
        {
          // Busy entries are keyed on this activator, so RemoveOperation removes the one it added.
          MasterViewModel currentModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
          if (currentModel != null)
            currentModel.AddOperation(this, sDescription);
        }

        /// <summary>
        /// Removes a item in the "busy" list (i.e., will show with the busy animation)
        /// </summary>
        protected void RemoveOperation()
        {
            MasterViewModel currentModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            if (currentModel != null)
                currentModel.RemoveOperation(this);
        }


        /// <summary>
        /// Add a item in the "error" list (i.e., will show in red)
        /// </summary>
        /// <param name="sDescription"></param>
        protected void AddError(string sDescription)
        {
            // Errors are only shown when a master view model exists; otherwise the message is
            // dropped.
            MasterViewModel currentModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            if (currentModel != null)
                currentModel.AddError(sDescription);
        }
    }
    #endregion
}
