/*
 * A selectable content control whose IsSelected dependency property drives its visual state. A
 * change runs OnIsSelectedPropertyChanged, which calls SetSelectedState to enter "Selected" or
 * "Normal". OnApplyTemplate calls the same method, so a value set before the template existed is
 * shown once it is applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    public class VideoMatrixItem : ContentControl
    {
        #region Constructor

        public VideoMatrixItem()
        {
            // Makes the control pick up the default style keyed by its own type.
            DefaultStyleKey = typeof(VideoMatrixItem);
        }

        #endregion

        #region Dependency properties

        private static Type s_ThisType = typeof(VideoMatrixItem);

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected",
            typeof(bool),
            s_ThisType,
            new PropertyMetadata(false, new PropertyChangedCallback(OnIsSelectedPropertyChanged)));

        #endregion

        #region Private members

        private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VideoMatrixItem item = (VideoMatrixItem)d;

            item.SetSelectedState();
        }

        private void SetSelectedState()
        {
            if (IsSelected)
                VisualStateManager.GoToState(this, "Selected", true);
            else
                VisualStateManager.GoToState(this, "Normal", true);
        }

        #endregion

        #region Public properties

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }

            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// A plain CLR property over a field, not a dependency property: it cannot be a binding
        /// target, raises no change notice and does not affect the visual state.
        /// </summary>
        public bool IsSuspended
        {
            get
            {
                return _bIsSuspended;
            }

            set
            {
                _bIsSuspended = value;
            }
        }

        private bool _bIsSuspended = false;
        #endregion

        #region Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // GoToState has no template parts to act on before a template is applied, so the
            // current selection is applied again here.
            SetSelectedState();
        }

        #endregion
    }
}
