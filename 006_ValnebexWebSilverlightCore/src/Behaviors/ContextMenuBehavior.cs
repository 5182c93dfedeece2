/*
 * Opens a context menu built from the element's DataContext when the right mouse button is
 * released over the element. The menu comes from the MenuConverter value converter, and nothing
 * opens unless AllowMenu is true and a converter is set.
 */
using System;
using System.Text;
using Valnebex.Web.Silverlight.Core.Interactivity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;

namespace Valnebex.Web.Silverlight.Core.Behaviors
{
    public class ContextMenuBehavior : Behavior<FrameworkElement>
    {

        private static readonly Type s_ThisType = typeof(ContextMenuBehavior);


        public static readonly DependencyProperty MenuConverterProperty =
            DependencyProperty.Register("MenuConverter", typeof(IValueConverter), s_ThisType, new PropertyMetadata(null));

        public IValueConverter MenuConverter
        {
            get { return (IValueConverter)GetValue(MenuConverterProperty); }
            set { SetValue(MenuConverterProperty, value); }
        }


        public static readonly DependencyProperty AllowMenuProperty =
            DependencyProperty.Register("AllowMenu", typeof(bool), s_ThisType, new PropertyMetadata(false));

        public bool AllowMenu
        {
            get { return (bool)GetValue(AllowMenuProperty); }
            set { SetValue(AllowMenuProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Both handlers are needed: the down handler marks the event handled, which
            // Silverlight requires before it raises MouseRightButtonUp, and which also keeps the
            // plug-in's built-in menu from appearing.
            AssociatedObject.MouseRightButtonDown += OnAssociatedMouseRightButtonDown;
            AssociatedObject.MouseRightButtonUp += OnAssociatedMouseRightButtonUp;
            
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseRightButtonDown -= OnAssociatedMouseRightButtonDown;
            AssociatedObject.MouseRightButtonUp -= OnAssociatedMouseRightButtonUp;
            base.OnDetaching();
        }

        public void OnAssociatedMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the press handled even when AllowMenu is false, so the built-in menu is
            // suppressed on this element either way.
            e.Handled = true;
        }
        
        private void OnAssociatedMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!AllowMenu)
                return ;

            if(MenuConverter == null)
                return ;

            // The converter receives the DataContext with target type ContextMenu and a null
            // parameter and culture; a result that is not a ContextMenu becomes null through the
            // as cast.
            ContextMenu menu = MenuConverter.Convert(AssociatedObject.DataContext, typeof(ContextMenu), null, null) as ContextMenu;

            // The offsets are the pointer position relative to the application root, because
            // GetPosition is given null.
            menu.HorizontalOffset = e.GetPosition(null).X;
            menu.VerticalOffset = e.GetPosition(null).Y;
            menu.IsOpen = true;
        }

        private static void OnMenuChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnAllowMenuChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
        }

    }
}
