using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ArchivePlayer
{
    /// <summary>
    /// The small busy window that CapWindowBase shows over its owner while a request is pending.
    /// It has no frame and takes no input; its owner locks input itself.
    /// </summary>
    public class CapWaitAnimation : Window
    {
        public CapWaitAnimation()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Width = 220;
            Height = 60;
            Background = Brushes.Black;

            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(10);

            TextBlock text = new TextBlock();
            text.Text = "Please wait...";
            text.Foreground = Brushes.Yellow;
            text.HorizontalAlignment = HorizontalAlignment.Center;
            panel.Children.Add(text);

            ProgressBar bar = new ProgressBar();
            bar.IsIndeterminate = true;
            bar.Height = 12;
            bar.Margin = new Thickness(0, 6, 0, 0);
            panel.Children.Add(bar);

            Content = panel;
        }
    }
}
