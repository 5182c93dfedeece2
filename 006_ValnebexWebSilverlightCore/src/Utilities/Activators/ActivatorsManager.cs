using System;
using System.Windows.Threading;
using System.Collections.Generic;

namespace Valnebex.Web.Silverlight.Core.Utilities.Activators
{
    /// <summary>
    /// This class is used to manage the activators inside the application. Synchronous activators (like LiveTreeActivator) need to be 
    /// initialized sequentially. If several tries are done at the time to access the live tree, this will result in weird results. To prevent this,
    /// all the synchronous activations must be added inside this activator manager who will take care to call the activators sequentially.
    /// </summary>
    public sealed class ActivatorsManager
    {
        /// <summary>
        /// Activators wait here until the pending one reports completion; only one runs at a time.
        /// </summary>
        private Queue<Activator> _activatorsQueue;
        private static ActivatorsManager s_Instance;

        /// <summary>
        /// Private constructor for the singleton instance
        /// </summary>
        private ActivatorsManager()
        {
            _activatorsQueue = new Queue<Activator>();
        }

        /// <summary>
        /// Instance of the singleton
        /// </summary>
        public static ActivatorsManager Instance
        {
            get
            {
                lock (typeof(ActivatorsManager))
                {
                    if (s_Instance == null)
                        s_Instance = new ActivatorsManager();

                    return s_Instance;
                }
            }
        }

        /// <summary>
        /// Method to add sequentially an activator
        /// </summary>
        /// <param name="activator"></param>
        public void AddActivator(Activator activator)
        {
           // The handler is attached before starting, so an activator that completes synchronously
           // inside Activate is still seen.
           lock(this)
           {  
            _activatorsQueue.Enqueue(activator);

            activator.Activated += OnActivatorActivated;

            // While another activator is pending, this one just waits in the queue.
            if (_pendingActivator != null)
                return;

            _pendingActivator = _activatorsQueue.Dequeue();
            _pendingActivator.Activate();
           }
        }

        /// <summary>
        /// Called when the pending activator is activated
        /// </summary>
        /// <param name="bResult"></param>
        private void OnActivatorActivated(bool bResult)
        {
            // Moving to the UI thread also means the next activator is started from a fresh call,
            // not nested inside the previous one's completion.
            Execute.Instance.PostToUiThread(OnPostActivatorActivated, bResult);
        }

        /// <summary>
        /// Called on the UI thread when an activator is activated
        /// </summary>
        /// <param name="obj"></param>
        private void OnPostActivatorActivated(object obj)
        {
           // Results are ignored; a failed activator still lets the queue advance.
           lock(this)
           {
            _pendingActivator = null;

            // When the queue empties, _pendingActivator stays null so the next AddActivator starts
            // immediately.
            if (_activatorsQueue.Count > 0)
            {
                _pendingActivator = _activatorsQueue.Dequeue();
                _pendingActivator.Activate();
            }
          }
        }

        private Activator _pendingActivator = null;
    
    }
}
