/*
 * A templated control that shows a spinning or an idle look through visual states chosen by its
 * IsSpinning dependency property. The change callback switches states with a transition as the
 * value changes. OnApplyTemplate sets the matching state without a transition when the template
 * arrives.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    public class WaitAnimation : Control
    {
        #region Public properties

        public bool IsSpinning
        {
            get { return (bool)GetValue(IsSpinningProperty); }

            set { SetValue(IsSpinningProperty, value); }
        }

        #endregion

        #region Private members

        private static void IsSpinningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WaitAnimation control = d as WaitAnimation;

            // A value set before the template loads is shown by OnApplyTemplate once it does.
            if (control.IsSpinning)
                VisualStateManager.GoToState(control, "Spinning", true);
            else
                VisualStateManager.GoToState(control, "Normal", true);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Passing false makes the initial state appear at once instead of animating from the
            // template's default look.
            VisualStateManager.GoToState(this, IsSpinning ? "Spinning" : "Normal", false);
        }

        #endregion

        #region Dependency properties

        private static Type s_thisType = typeof(WaitAnimation);

        /// <summary>
        /// Defaults to false, so a new control starts in "Normal".
        /// </summary>
        public static readonly DependencyProperty IsSpinningProperty = DependencyProperty.Register(
            "IsSpinning",
            typeof(bool),
            s_thisType,
            new PropertyMetadata(false, new PropertyChangedCallback(IsSpinningChanged)));

        #endregion
    }
}
