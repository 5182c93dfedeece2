/*
 * Tracks pending busy operations and reported errors for the UI. AddOperation puts the newest
 * operation first and marks the model not ready. RemoveOperation drops one entry for a requester
 * and shows the next description, or a localized Done text and the ready state when none remain.
 * AddError pushes unique messages onto a stack, and RemoveError pops them while exposing the new
 * top. List and stack changes happen under a lock on the instance, while change notifications are
 * passed to Execute.Instance.PostToUiThread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows;

using Valnebex.Web.Silverlight.Core.Localization;

namespace Valnebex.Web.Silverlight.Core.AppModel
{
	/// <summary>
	/// This class references all of the global objects shared by the ICP interface
	/// </summary>
	public class MasterViewModel : NotifyPropertyChangedBase
	{
		private bool _bIsReady = true;
		public bool IsReady
		{
			get
			{
				return this._bIsReady;
			}
			private set
			{
				this._bIsReady = value;
				// The field is updated at once; the notification is raised by the posted callback,
				// not inside this setter.
				Execute.Instance.PostToUiThread(new global::System.Threading.SendOrPostCallback((param0) =>
				{
					this.OnPropertyChanged("IsReady");
				}), null);
			}
		}

		private bool _bHaveAnyErrors = false;
		private Stack<string> _errorsStack = new Stack<string>();
		private List<Operation> _opearationsList = new List<Operation>();

		private string _sCurrentOperation = string.Empty;
		public string CurrentOperation
		{
			get
			{
				return this._sCurrentOperation;
			}
			private set
			{
				this._sCurrentOperation = value;
				Execute.Instance.PostToUiThread(new global::System.Threading.SendOrPostCallback((param0) =>
				{
					this.OnPropertyChanged("CurrentOperation");
				}), null);
			}
		}

		private string _sCurrentErrorDescription = string.Empty;
		public string CurrentErrorDescription
		{
			get
			{
				return this._sCurrentErrorDescription;
			}
			set
			{
				this._sCurrentErrorDescription = value;
				Execute.Instance.PostToUiThread(new global::System.Threading.SendOrPostCallback((param0) =>
				{
					this.OnPropertyChanged("CurrentErrorDescription");
				}), null);
			}
		}


		public bool HaveAnyErrors
		{
			get
			{
				return this._bHaveAnyErrors;
			}
			set
			{
				this._bHaveAnyErrors = value;
				Execute.Instance.PostToUiThread(new global::System.Threading.SendOrPostCallback((param0) =>
				{
					this.OnPropertyChanged("HaveAnyErrors");
				}), null);
			}
		}

		public MasterViewModel()
		{
			// Runs before any setter can post through Execute.Instance.
			Execute.Init();
		}

		public void AddOperation(object requester, string sOperationDescription)
		{
			lock (this)
			{
				Operation op = new Operation()
				{
					Requester = requester,
					Description = sOperationDescription
				};
				// Inserting at index 0 keeps the newest operation first: adding A then B shows B,
				// and removing B shows A again.
				this._opearationsList.Insert(0, op);
				this.IsReady = false;
				this.CurrentOperation = sOperationDescription;
			}
		}

		public void RemoveOperation(object requester)
		{
			lock (this)
			{
				//Free up memory
				foreach (Operation op in this._opearationsList)
				{
					// Only the first entry for a requester is removed, so a requester that added
					// twice needs two removals; an unknown requester removes nothing but still
					// refreshes the state.
					if (op.Requester == requester)
					{
						this._opearationsList.Remove(op);
						break;
					}
				}

				if (this._opearationsList.Count == 0)
				{
					this.IsReady = true;
					this.CurrentOperation = LocalizationManager.Instance.LoadString("Done");
				}
				else
				{
					this.CurrentOperation = this._opearationsList[0].Description;
				}
			}
		}

		public void AddError(string sErrorDescription)
		{
			lock (this)
			{
				//If the error already exists, then do not proceed
				foreach (string sMsg in this._errorsStack)
				{
					// Duplicate messages are ignored, so the same text is never stacked twice.
					if (sMsg.Equals(sErrorDescription))
						return;
				}
				this._errorsStack.Push(sErrorDescription);
				this.CurrentErrorDescription = sErrorDescription;
				this.HaveAnyErrors = true;
			}
		}

		public void RemoveError()
		{
			string sPeek;

			lock (this)
			{
				sPeek = string.Empty;

				// With an empty stack this only clears the description and sets HaveAnyErrors to
				// false.
				if (this._errorsStack.Count > 0)
					this._errorsStack.Pop();

				if (this._errorsStack.Count > 0)
					sPeek = this._errorsStack.Peek();

				this.HaveAnyErrors = (this._errorsStack.Count > 0);
				this.CurrentErrorDescription = sPeek;
			}
		}

		private string _sessionValnebexId = "1";
		public string SessionValnebexId
		{
			get
			{
				return _sessionValnebexId;
			}
			set
			{
				this._sessionValnebexId = value;
				this.OnPropertyChanged("SessionValnebexId");
			}
		}


		private class Operation
		{
			private object _requester;
			public object Requester
			{
				get
				{
					return _requester;
				}
				set
				{
					_requester = value;
				}
			}

			private string _sDescription;
			public string Description
			{
				get
				{
					return _sDescription;
				}
				set
				{
					_sDescription = value;
				}
			}

		}
	}
}
