/*
 * Event arguments that pair a device, held as a plain object, with its CameraMasking; both are
 * fixed at construction, while Exception stays publicly settable.
 */
using System;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.Services.Settings
{
    public class RequestCameraMaskingAsyncEventArgs : EventArgs
    {
        private Exception _exception;
        private CameraMasking _masking;
        private object _device;

        public RequestCameraMaskingAsyncEventArgs(object device, CameraMasking masking)
        {
            Device = device;
            Masking = masking;
        }

        /// <summary>
        /// The constructor never assigns it, so it is null unless whoever builds or handles the
        /// arguments sets it.
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
            set { _exception = value; }
        }

        public CameraMasking Masking
        {
            get { return _masking; }
            private set { _masking = value; }
        }

        public object Device
        {
            get { return _device; }
            private set { _device = value; }
        }
    }
}
