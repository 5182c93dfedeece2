using System.Windows.Controls;

namespace Valnebex.Web.Silverlight.Core.Interactivity.Core
{
    /// <summary>
    /// Conditional Trigger. This one makes possibles to have a list of success 
    /// and failures actions
    /// 
    /// The developer just need to inherits from this class and only needs to 
    /// implement the Execute method. Depending on the 
    /// result of the Execute method, this class will play the right list of actions
    /// </summary>
    public abstract class ConditionalTriggerAction<T> : CustomTriggerActionBase<T>
        where T : Control
    {
        /// <summary>
        /// It returns Success Actions to play
        /// </summary>
        public TriggerActionCollection SuccessActions => _successActions;

        /// <summary>
        /// Created once and never replaced, so neither list is ever null.
        /// </summary>
        private readonly TriggerActionCollection _successActions = new TriggerActionCollection();

        /// <summary>
        /// on Failure it Play
        /// </summary>
        public TriggerActionCollection FailureActions => _failureActions;

        private readonly TriggerActionCollection _failureActions = new TriggerActionCollection();

        /// <summary>
        /// Sealed so subclasses supply only Execute.
        /// </summary>
        protected sealed override void InvokeInternal(object parameter)
        {
            // The condition runs once per invocation and its result picks exactly one list.
            TriggerActionCollection listToPlay = Execute(parameter) ? SuccessActions : FailureActions;
            if (listToPlay != null)
            {
                // Actions run in collection order with the same parameter.
                foreach (var action in listToPlay)
                    action.CallInvoke(parameter);
            }
        }

        /// <summary>
        /// Execute condition
        /// </summary>
        protected abstract bool Execute(object parameter);
    }
}
