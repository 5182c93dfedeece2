/*
 * Base content control that holds the currently selected device in the SelectedDevice dependency
 * property, typed as object. Subclasses such as PtzController read that property to find the
 * camera their commands go to. The change callback is empty, so assigning a device does nothing in
 * this class.
 */
using System;
using System.Windows.Controls;
using System.Windows;

using Valnebex.Web.Silverlight.Core.Services.PTZ;
using Valnebex.Web.Silverlight.Core.Services.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.Services.PlaybackTree;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.Utilities;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    public class DeviceController : ContentControl
    {
        /// <summary>
        /// Used as the owner type in Register. It is declared above SelectedDeviceProperty because
        /// static field initializers run in textual order, and it would otherwise still be null at
        /// registration.
        /// </summary>
        static Type s_thisType = typeof(DeviceController);

        public static readonly DependencyProperty SelectedDeviceProperty =
            DependencyProperty.Register("SelectedDevice",
                typeof(object), s_thisType,
                new PropertyMetadata(new PropertyChangedCallback(SelectedDeviceChanged)));

        public object SelectedDevice
        {
            get { return GetValue(SelectedDeviceProperty); }
            set { SetValue(SelectedDeviceProperty, value); }
        }

        private static void SelectedDeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
		}


    }
}
